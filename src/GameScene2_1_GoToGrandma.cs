/*
 * Runs a mission step in which the player travels to a waypoint using the vehicle from
 * motoSpawner. On Start it wires up a watcher for the player entering and leaving vehicles,
 * road-zone analytics, completion cleanup and a death handler on that vehicle, and it starts the
 * mission one frame later. On each check-timer tick the player's position goes to the current
 * waypoint, and getting into a vehicle sends it a GetInData. If the vehicle is destroyed the
 * mission fails. Completion or destroy detaches the watcher and the death handler.
 * VehicleInOutControl keeps two callbacks on a character's vehicle enter and exit events only
 * while it is active.
 */
using PrilaVan;
using UnityEngine;

public class GameScene2_1_GoToGrandma : IMission
{
    public GameScene2_1_GoToGrandma() {}

    [SerializeField]
    TriggerZonesAnalytics m_RoadAnalytic;

    [SerializeField] BatchSpawnerBase[] spawnGroups;

    /// <summary>
    /// A single DestinationData is reused: each tick, Update overwrites its position with Set and
    /// passes the result to the waypoint.
    /// </summary>
    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
    private PlayerVehicleInOutControl m_PlayerVehicleInOut;
    private VehicleLifeControl m_MotoLife;

    [SerializeField] private IObjectForWaypoint motoSpawner;

    #region Analytics

    private void InitRoadAnalytic()
    {
        if (m_RoadAnalytic != null)
        {
            // Removing the handler before adding it keeps it subscribed once, even if
            // InitRoadAnalytic runs more than once.
            m_RoadAnalytic.SendEvent -= OnRoadEvent;
            m_RoadAnalytic.SendEvent += OnRoadEvent;
            m_RoadAnalytic.Init();
        }
    }

    /// <summary>
    /// Each zone and period report from the analytics becomes an event message, and then a simple
    /// event is set.
    /// </summary>
    private void OnRoadEvent(string zones, string period)
    {
        AddEventMessage(zones, period);
        SetSimpleEvent();
    }

    #endregion

    /// <summary>
    /// Ids equal to or greater than the number of groups are ignored; with 3 groups, id 3 does
    /// nothing.
    /// </summary>
    public void SpawnGroupById(int id)
    {
        if (id < spawnGroups.Length)
        {
            spawnGroups[id].Spawn();
        }
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if (IsMissionEnd)
            return;
        // The position is checked only when the check timer ticks, not every frame.
        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            SimpleWaypoint target = GetCurrentTarget();
            if (target != null)
            {
                target.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
            }
        }
    }

    void OnMotoDeath(object sender, DeathArgs e)
    {
        SetEvent(-1, "Транспорт уничтожен");
        OnCompleteMission(false);
    }

    void MissionFailed()
    {
    }

    private void Init()
    {
        // Entering a vehicle routes to the current waypoint; leaving one calls
        // ReturnImportantTarget.
        m_PlayerVehicleInOut = new PlayerVehicleInOutControl(OnSeatTarget, OnOutTarget);
        m_PlayerVehicleInOut.Active(true);
        InitRoadAnalytic();
        OnCompleteMission += MissionComplete;
        // StartMission waits one frame inside InitKostyl, so every handler wired in Init is
        // already in place when it runs.
        StartCoroutine(InitKostyl());
        // motoSpawner.Get() must yield an object with a VehicleLifeControl; otherwise m_MotoLife
        // is null and the next line throws.
        m_MotoLife = motoSpawner.Get().GetComponent<VehicleLifeControl>();
        m_MotoLife.BeforeDeath += OnMotoDeath;
    }

    private System.Collections.IEnumerator InitKostyl()
    {
        yield return null;
        StartMission();
    }

    private void OnSeatTarget(VehicleInfo veh)
    {
        SimpleWaypoint target = GetCurrentTarget();
        if (target != null)
        {
            // Any vehicle entered is reported to the current waypoint as GetInData; the waypoint's
            // Check handles the data.
            target.Check(new GetInData(veh));
        }
    }

    private void OnOutTarget(VehicleInfo veh)
    {
        ReturnImportantTarget();
    }

    void OnDestroy()
    {
        // Performs the same detach as MissionComplete. Doing it twice does no harm, because Active
        // always unsubscribes first and removing an absent handler is a no-op.
        m_PlayerVehicleInOut.Active(false);
        if (m_MotoLife != null) m_MotoLife.BeforeDeath -= OnMotoDeath;
    }

    void MissionComplete(bool success)
    {
        m_PlayerVehicleInOut.Active(false);
        if (m_MotoLife != null) m_MotoLife.BeforeDeath -= OnMotoDeath;
    }

    public void StopPlayer()
    {
        VehicleInfo vehInfo = Player.Info.GetCarControl.GetCurrentVehicle();
        if (vehInfo)
        {
            Rigidbody rb = vehInfo.GetComponent<Rigidbody>();
            if (rb) rb.velocity = TransUtil.V3Zero;
        }

        // Zeroes the current vehicle's rigidbody velocity if there is one, then turns the watcher
        // off so later enter and exit events no longer reach the waypoints.
        m_PlayerVehicleInOut.Active(false);
    }

    public void ShowBlackScreen()
    {
        OnBlackScreen();
    }

    /// <summary>
    /// Set by ShowBlackScreen and never cleared here; ScreenIsBlack reports it.
    /// </summary>
    bool blackScreen = false;

    public bool ScreenIsBlack()
    {
        return blackScreen;
    }

    void OnBlackScreen()
    {
        blackScreen = true;
    }
}

/// <summary>
/// Binds the watcher to the PlayerTarget character of the PlayerController singleton.
/// </summary>
public class PlayerVehicleInOutControl : VehicleInOutControl
{
    public PlayerVehicleInOutControl(System.Action<VehicleInfo> In, System.Action<VehicleInfo> Out)
        : base(MonoSingleton<PlayerController>.I.PlayerTarget, In, Out)
    { }
}

public class VehicleInOutControl
{
    System.Action<VehicleInfo> m_InAction;
    System.Action<VehicleInfo> m_OutAction;
    CharacterInfo m_Character;
    private bool m_StateActive;

    /// <summary>
    /// The instance starts inactive, so the setters only store the callbacks; Active(true) is what
    /// subscribes them.
    /// </summary>
    public VehicleInOutControl(CharacterInfo chara, System.Action<VehicleInfo> In, System.Action<VehicleInfo> Out)
    {
        m_Character = chara;

        SetIn = In;
        SetOut = Out;
    }

    public void Active(bool state)
    {
        m_StateActive = state;
        // With no character, Active only records the state.
        if (m_Character != null)
        {
            // Unsubscribing first means repeated Active(true) calls never double-subscribe, and
            // Active(false) leaves both callbacks removed.
            m_Character.GetCarControl.InVehicle -= m_InAction;
            m_Character.GetCarControl.OutVehicle -= m_OutAction;

            if (state)
            {
                m_Character.GetCarControl.InVehicle += m_InAction;
                m_Character.GetCarControl.OutVehicle += m_OutAction;
            }
        }
    }

    public System.Action<VehicleInfo> SetIn
    {
        set
        {
            if (m_Character != null)
            {
                if (m_InAction != null)
                    m_Character.GetCarControl.InVehicle -= m_InAction;

                m_InAction = value;

                // The new callback is attached only while the watcher is active; a null value
                // leaves nothing subscribed.
                if (m_StateActive && m_InAction != null)
                    m_Character.GetCarControl.InVehicle += m_InAction;
            }
            else m_InAction = value;
        }
    }
    /// <summary>
    /// Handles the exit callback the same way SetIn handles the enter callback.
    /// </summary>
    public System.Action<VehicleInfo> SetOut
    {
        set
        {
            if (m_Character != null)
            {
                if (m_OutAction != null)
                    m_Character.GetCarControl.OutVehicle -= m_OutAction;

                m_OutAction = value;

                if (m_StateActive && m_OutAction != null)
                    m_Character.GetCarControl.OutVehicle += m_OutAction;
            }
            else m_OutAction = value;
        }
    }
}
