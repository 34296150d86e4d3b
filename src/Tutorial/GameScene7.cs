/*
 * Sets up the monster-hunting tutorial step. It shows the health and armor bars, equips the
 * submachine gun, teleports the player, stops the music and turns the monsters under
 * m_MonstersParent into passive walkers. It also reactivates the W_GRANDPA trigger zone that
 * GameScene6 left off. The mission ends through CallEnd(true) the first time the player enters
 * m_TriggerZone, and Update ticks the current waypoint with no destination data.
 */
using UnityEngine;
using PrilaVan;

namespace Tutorial
{
  public class GameScene7 : IMission
  {
    [SerializeField]
    private TriggerZone m_TriggerZone;
    [SerializeField]
    private Transform m_MonstersParent;
    [SerializeField]
    private Transform m_ForLookAtCam;
    [SerializeField]
    private Transform m_PlayerPosition;

    private bool goToZone;

    private void Start()
    {
      GlobalRegisteredEvents.ChangeParameter("HealthAndArmorBarsActivity", 1);
      InitScene();
    }

    void InitScene()
    {
      MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
      Player.Info.Inventory.Weapons.SetCurrentWeapon(WeaponsSubTypes.SUBMACHINE);
      m_TriggerZone.Enter += EnterInTrigger;
      InitMonsters();
      PlayerHelper.Teleport(m_PlayerPosition, true, true, 20f);

      StartCoroutine(FrameDelay());


      GameObject magObj = SpecialObjectsStorage.GetObject("W_GRANDPA");
      if (magObj != null)
      {
        GameObject go = magObj.GetComponentInChildren<TriggerZone>(true).gameObject;
        if (go != null)
        {
          go.SetActive(true);
        }
      }

      MusicController.Stop(true);

      StartMission();
    }

    System.Collections.IEnumerator FrameDelay()
    {
      yield return null;
      FreeLookCam.I.LookAt(m_ForLookAtCam);
    }

    void MissionFailed()
    {
    }

    private void OnDisable()
    {
    }

    private void InitMonsters()
    {
      // One slot per direct child; each child's first child is expected to carry McLifeMover and
      // McLifeInfo.
      McLifeMover[] mcLifeMover = new McLifeMover[m_MonstersParent.childCount];
      for (int i = 0; i < mcLifeMover.Length; ++i)
      {
        Transform mons = m_MonstersParent.GetChild(i);
        if (mons == null)
          continue;
        mons = mons.GetChild(0);
        if (mons == null)
          continue;

        mcLifeMover[i] = mons.GetComponent<McLifeMover>();
        // A child without McLifeMover, or without McLifeInfo, is skipped and keeps its default
        // behaviour, though a missing McLifeInfo still leaves AgrOnPlayer set to false.
        if (mcLifeMover[i] == null)
          continue;
        mcLifeMover[i].AgrOnPlayer = false;

        McLifeInfo info = mcLifeMover[i].GetComponent<McLifeInfo>();
        if (info == null)
          continue;

        info.farmlifeform = true;
        mcLifeMover[i].OrderFarmLifeFreeWalk();
        mcLifeMover[i].SetMcLifeMove(McLifeMove.Move);
      }
    }

    public bool ConditionGoToZone()
    {
      return goToZone;
    }

    private void EnterInTrigger()
    {
      // Unsubscribing first means later entries cannot call CallEnd again.
      m_TriggerZone.Enter -= EnterInTrigger;
      CallEnd(true);
    }

    void Update()
    {
      if (IsMissionEnd)
        return;
      if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
      {
        SimpleWaypoint current = GetCurrentTarget();
        if (current != null)
          current.Check(null);
      }
    }
  }
}
