/*
 * Runs the weapon-shop tutorial step. It switches the player to fists, teleports them, closes the
 * grandpa gate and deactivates the trigger zones under the A_GRANDPA and W_GRANDPA objects.
 * Entering m_TriggerZone enters the W_GRANDPA weapon shop and starts its tutorial. Buying a
 * submachine gun sets the flag that Condition_BuyWeapon returns. On completion the A_GRANDPA zone
 * is reactivated and the gate opened, while the W_GRANDPA zone stays off here.
 */
using UnityEngine;
using PrilaVan;
using Doors;

namespace Tutorial
{
  public class GameScene6 : IMission
  {
    [SerializeField]
    private TriggerZone m_TriggerZone;
    [SerializeField]
    private Transform m_PlayerPosition;
    [SerializeField]
    private Transform m_ForLookAtCam;
    private GameObject m_AidmatGrandpa;
    private bool buyWeapon;
    private DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
    private void Start()
    {
      InitScene();
    }

    void InitScene()
    {
      MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
      MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.Fists);
      m_TriggerZone.Enter += OnEnterTrigger;
      ShopWeapon.BuyEvent += OnBuyWeapon;
      OnCompleteMission += EndMission;

      GameObject magObj = SpecialObjectsStorage.GetObject("A_GRANDPA");
      if (magObj != null)
      {
        // Passing true lets the search find the TriggerZone even when it is inactive.
        m_AidmatGrandpa = magObj.GetComponentInChildren<TriggerZone>(true).gameObject;
        if (m_AidmatGrandpa != null)
          m_AidmatGrandpa.SetActive(false);
      }
      magObj = SpecialObjectsStorage.GetObject("W_GRANDPA");
      if (magObj != null)
      {
        GameObject go = magObj.GetComponentInChildren<TriggerZone>(true).gameObject;
        if (go != null)
        {
          go.SetActive(false);
        }
      }
      PlayerHelper.Teleport(m_PlayerPosition, true, true, 20f);
      WorldDoorController.CloseDoor("GrandpaGate", true);

      StartCoroutine(FrameDelay());

      StartMission();
    }
    
    System.Collections.IEnumerator FrameDelay()
    {
      yield return null;
      // The camera is aimed on the next frame, after the teleport in InitScene.
      FreeLookCam.I.LookAt(m_ForLookAtCam);
    }

    private void OnDisable()
    {
      m_TriggerZone.Enter -= OnEnterTrigger;
    }

    private void OnDestroy()
    {
      // BuyEvent is reached through the class name, so the handler is removed on destroy rather
      // than on disable, and OnBuyWeapon may already have removed it.
      ShopWeapon.BuyEvent -= OnBuyWeapon;
    }

    public bool Condition_BuyWeapon()
    {
      return buyWeapon;
    }

    private void EndMission(bool state)
    {
      if (m_AidmatGrandpa != null)
      {
        m_AidmatGrandpa.SetActive(true);
      }
      WorldDoorController.OpenDoor("GrandpaGate", true);
    }

    private void OnBuyWeapon(WeaponsSubTypes _wst)
    {
      // Other weapon purchases leave both the subscription and the flag unchanged.
      if (_wst != WeaponsSubTypes.SUBMACHINE)
        return;

      ShopWeapon.BuyEvent -= OnBuyWeapon;
      buyWeapon = true;
    }

    private void OnEnterTrigger()
    {
      MonoSingleton<ControllerEnterToBuilding>.I.EnterToInteractiveImmediate(ObjectType.WEAPON_SHOP, 0, "W_GRANDPA");
      MonoSingleton<WeaponShopTutorialInstance>.I.StartTutorial();
    }

    public void OnActivation_PlayerTrigger()
    {
    }

    private void Update()
    {
      if (IsMissionEnd)
        return;
      if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
      {
        SimpleWaypoint current = GetCurrentTarget();
        if (current != null)
          current.Check(dest.Set(MonoSingleton<PlayerController>.I.PlayerTarget.TF.position));
      }
    }
  }
}
