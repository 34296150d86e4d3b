/*
 * Drives the first cop cutscene. OnStart places the player, arms the cops one by one, caches the
 * first cop's transform and makes the listed zombies immortal. The DialogN methods, invoked in
 * turn from outside, show localized lines and turn the cop toward the player or the next zombie.
 * Dialog5 activates that zombie with its waypoint and sets the flag Speaking1 reports.
 * StopCopShooting ends the fight by making m_Zombie mortal and killing it.
 */
using PrilaVan;
using UnityEngine;
using System.Collections;
using UnityEngine.Serialization;

namespace Tutorial
{
  public class Scene2 : AbstractCutscene
  {
    [SerializeField]
    private Transform PlayerPosition;
    [SerializeField]
    private IObjectForWaypoint[] m_Cop;
    [SerializeField]
    private IObjectForWaypoint m_Zombie;
    [SerializeField]
    private IObjectForWaypoint m_NextZombie;
    [SerializeField]
    private SimpleWaypoint m_NextZombieWaypoint;
    [SerializeField]
    private IObjectForWaypoint[] m_ImmortalZombie;
    private bool IsStopCopShooting;
    private bool IsStopSpeaking1;
    private bool IsDialog2;
    private bool IsZombieDialog;
    private bool IsFireZombieNext;

    private Transform CopTF;

    [SerializeField]
    private AnimationInfo Scratch;

    public void StopCopShooting()
    {
      IsStopCopShooting = true;

      // Both protection flags are cleared before Kill is called.
      IDamageReceiver zombie = m_Zombie.Get().GetComponent<IDamageReceiver>();
      zombie.Invulnerable = false;
      zombie.Immortal = false;
      zombie.Kill(null, false);
    }

    public bool Speaking1()
    {
      return IsStopSpeaking1;
    }

    public bool FireAgain()
    {
      return IsFireZombieNext;
    }

    public void Dialog1(string bubblename)
    {
      ShowDialog(StaticData.RUL ? "кхм кхм" : "Ahem", 3f, bubblename);
    }

    public void Dialog2(string bubblename)
    {
      IsDialog2 = true;
      ShowDialog(StaticData.RUL ?
        "ты кто такой? чего надо?" : "Who are you? What do you want?", 3f, bubblename);

      // Relies on CopTF, which OnStart sets from m_Cop[0], so m_Cop must be non-empty and OnStart
      // must have run.
      CharacterInfo copInfo = CopTF.GetComponent<CharacterInfo>();
      copInfo.AI.SetRotateTarget(MonoSingleton<PlayerController>.I.PlayerTarget.TF);
      copInfo.MoveControl.Parameters.SmoothRot = true;
    }

    public void Dialog3()
    {
      IsDialog2 = false;
      CharacterHelper.PlayAnim(m_Cop[0].Get().GetComponent<AnimatorWrapper>(), Scratch);
    }

    public void Dialog4(string bubblename)
    {
      ShowDialog(StaticData.RUL ?
        "неважно, помоги отбиться от зомби!!" : "Whatever. Help us to fight off zombies!", 3f, bubblename);
    }

    public void Dialog5(string bubblename)
    {
      m_NextZombie.gameObject.SetActive(true);
      m_NextZombieWaypoint.gameObject.SetActive(true);

      IsZombieDialog = true;
      CharacterInfo copInfo = CopTF.GetComponent<CharacterInfo>();
      copInfo.AI.SetRotateTarget(m_NextZombie.transform);
      copInfo.MoveControl.Parameters.SmoothRot = true;

      ShowDialog(StaticData.RUL ? "ну ок" : "Okay", 3f, bubblename);

      IsStopSpeaking1 = true;
    }

    public void EndScene2()
    {
      
    }

    IEnumerator GiveWeaponThem()
    {
      yield return null;

      // After one frame, cop i gets its G_17 after 1.4 × (i + 1) seconds of scaled time; with
      // three cops that is 1.4, 2.8 and 4.2 seconds.
      for (int i = 0; i < m_Cop.Length; ++i)
      {
        yield return new WaitForSeconds(1.4f);
        CharacterHelper.GiveCharacterWeapon(m_Cop[i].Get(), WeaponsKinds.G_17, true);
      }
    }

    IEnumerator TeleportPlayerAfterHimStopping()
    {
      Vector3 prevPos = TransUtil.V2One;
      Vector3 nowPos = Player.CurrentObjectPlayerControl.position;

      // Samples the controlled object's position each frame and stops once two samples match or 30
      // frames pass, then snaps Player.Info to PlayerPosition; if the player settles on the fifth
      // sample, the loop exits there.
      int counter = 30;

      yield return null;

      while (prevPos != nowPos && counter > 0)
      {
        prevPos = nowPos;
        nowPos = Player.CurrentObjectPlayerControl.position;
        --counter;
        yield return null;
      }

      Player.Info.TF.position = PlayerPosition.position;
    }

    protected override void OnStart()
    {
      // The cutscene teleport happens at once, and the coroutine repeats the placement after
      // movement stops.
      PlayerHelper.TeleportForCutscene(PlayerPosition, true, 20.0f);
      StartCoroutine(TeleportPlayerAfterHimStopping());

      StartCoroutine(GiveWeaponThem());

      CopTF = m_Cop[0].Get().transform;

      for (int i = 0; i < m_ImmortalZombie.Length; ++i)
      {
        IDamageMisc misc = m_ImmortalZombie[i].Get().GetComponent<IDamageMisc>();
        misc.Immortal = true;
      }
    }
  }
}
