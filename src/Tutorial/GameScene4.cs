/*
 * Runs the vehicle-control tutorial step. Start hooks road-zone analytics, forces the player into
 * the spawned car facing 90 degrees on Y, enables the scene colliders, shows the control panel and
 * plays looping music. The mission starts only when the panel button reports state false. After
 * that, Spawn1 to Spawn4 fire the batch spawners, and Update checks the current waypoint against
 * whatever object the player controls. Completion hides the colliders and stops the music.
 */
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
  public class GameScene4 : IMission
  {
    [SerializeField]
    private TriggerZonesAnalytics m_RoadAnalytic;
    [SerializeField]
    private SpawnerForWaypoint m_Car;
    [SerializeField]
    private BatchSpawnerBase[] pack_spawner;
    [SerializeField]
    private GameObject active_colliders;
    [SerializeField]
    private AudioClip m_AudioClip;

    private VehicleInfo m_Veh;
    private TutorialPanel tutorPanel;
    private DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
    [SerializeField]
    private float TimeForClickableActive = 2f;

    void InitRoadAnalytic()
    {
      // Removing before adding keeps a single subscription if this runs more than once.
      m_RoadAnalytic.SendEvent -= OnRoadEvent;
      m_RoadAnalytic.SendEvent += OnRoadEvent;
      m_RoadAnalytic.Init();
    }

    void OnRoadEvent(string zones, string period)
    {
      // Each zone report is queued as a message and then sent as a simple event.
      AddEventMessage(zones, period);
      SetSimpleEvent();
    }

    private void Start()
    {
      InitRoadAnalytic();
      
      tutorPanel = TutorialPanel.I;
      tutorPanel.Button.Callback += OnClick;

      InitScene();
      MonoSingleton<CutsceneControl>.I.PrepareTutorPanel(TypeTutorPanel.ControlVehicle, true, TimeForClickableActive);
      MusicController.Play(m_AudioClip, true, true);
    }
    private void OnDisable()
    {
      if (tutorPanel != null)
      {
        tutorPanel.Button.Callback -= OnClick;
      }
    }
    private void OnClick(int p, bool state)
    {
      if (state)
        return;
      // Unsubscribing here makes StartMission run once per panel; OnDisable's later removal of the
      // already-absent handler does nothing for a C# delegate.
      tutorPanel.Button.Callback -= OnClick;
      MonoSingleton<CutsceneControl>.I.PrepareTutorPanel(TypeTutorPanel.ControlVehicle, false, 0f);
      StartMission();
    }

    void InitScene()
    {
      // The player is first forced out of any current vehicle, so ForceSeatInVehicle starts with
      // the player on foot.
      MonoSingleton<PlayerController>.I.PlayerTarget.GetCarControl.GetOutOfVehicle(MotoVisualRemove.Force, true);
      m_Veh = m_Car.Get().GetComponent<VehicleInfo>();
      Player.Info.GetCarControl.ForceSeatInVehicle(m_Veh);
      MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(false);

      m_Veh.gameObject.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
      MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

      active_colliders.SetActive(true);

      OnCompleteMission += EndMission;
    }

    public bool Spawn1()
    {
      pack_spawner[0].Spawn();
      return true;
    }
    
    public bool Spawn2()
    {
      pack_spawner[1].Spawn();
      return true;
    }
    
    public bool Spawn3()
    {
      pack_spawner[2].Spawn();
      return true;
    }
    
    /// <summary>
    /// Needs at least four spawners: it hides the first two and spawns the fourth, leaving index 2
    /// untouched.
    /// </summary>
    public bool Spawn4()
    {
      pack_spawner[0].gameObject.SetActive(false);
      pack_spawner[1].gameObject.SetActive(false);
      pack_spawner[3].Spawn();
      return true;
    }

    private void EndMission(bool yes)
    {
      active_colliders.SetActive(false);
      MusicController.Stop(true);
    }

    void Update()
    {
      if (IsMissionEnd)
        return;
      if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
      {
        SimpleWaypoint current = GetCurrentTarget();
        if (current != null)
          current.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
      }
    }
  }
}
