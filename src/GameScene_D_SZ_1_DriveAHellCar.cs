/*
 * Runs a timed driving mission. Awake builds the mission UI from a prefab. Init, called from
 * Start, places a spawned car at a start point and seats the player in it. It then subscribes to
 * car damage and unit death events, configures and starts city zombie spawning, and starts the
 * countdown and music. Update counts the timer down and checks the current target point against
 * the player's position. Car destruction or the timer reaching zero fails the mission through
 * OnCompleteMission, whose MissionComplete handler undoes Init's subscriptions, stops spawning and
 * destroys the UI. KillCounter counts unit deaths toward maxKillsCount, which CheckZombieCounter
 * reports.
 */
using UnityEngine;
using PrilaVan;
using MyTween;
using MissionUI;

public class GameScene_D_SZ_1_DriveAHellCar : IMission
{
    //Prefabs
    [SerializeField]
    private AudioClip m_AudioClip;
    [SerializeField]
    private GameObject m_UIPrefab;

    [SerializeField]
    private SpawnerForWaypoint carSpawner;
    //Other
    private SmashZombieUI m_UI;

    private Vector3 playerPositionTemp;
    private Quaternion playerRotationTemp;

    private bool somethinkDead = false;   // Instead of vehicle

    [SerializeField]
    private Transform[] m_StartPoints;

    private bool blackScreen = false;
    private float timer;
    private bool needTimer = false;

    private int killsCount;


    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
    [SerializeField]
    private float maxMissionTime = 180;
    [SerializeField]
    private int maxKillsCount = 50;

    [SerializeField]
    private int iterCountSpawnZombie = 6;
    [SerializeField]
    private int iterCountSpawnZombieBig = 4;
    [SerializeField]
    private int iterCountSpawnZombieBarrel = 2;
    [SerializeField]
    private int iterCountSpawnZombieGold = 1;

    #region Unity funcs
    void Start()
    {
        Init();
    }

    void Awake()
    {
        // Done in Awake so that m_UI already exists when Init uses it from Start.
        m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<SmashZombieUI>();
    }

    // Car destroyed [destroyed event]
    private void SomethinkDead(object sender, DeathArgs e)
    {
        // The flag makes repeated BeforeDeath calls fail the mission only once; MissionFailed
        // leads to MissionComplete, which also unsubscribes this handler.
        if (this.somethinkDead) return;

        SetEvent(-1, "Транспорт уничтожен");

        this.somethinkDead = true;
        MissionFailed();

    }
    #endregion

    private void MissionFailed()
    {
        OnCompleteMission(false);
    }

    private int lastStartPointId_DONT_USE = -1;
    /// <summary>
    /// Cached index of the last start point used, persisted in PlayerPrefs. While the cache is
    /// negative the getter reloads it, defaulting to -1, and the setter writes through on each
    /// assignment, so the sequence survives restarts.
    /// </summary>
    private int LastStartPointId
    {
        get
        {
            if (lastStartPointId_DONT_USE < 0)
                lastStartPointId_DONT_USE = PlayerPrefs.GetInt("GameScene_D_SZ_1_DriveAHellCar_LastStartPoint", -1); // init
            return lastStartPointId_DONT_USE;
        }
        set
        {
            lastStartPointId_DONT_USE = value;
            PlayerPrefs.SetInt("GameScene_D_SZ_1_DriveAHellCar_LastStartPoint", lastStartPointId_DONT_USE); // save
        }
    }

    /// <summary>
    /// On the first pass it returns the points in order, one per call: with a stored -1 the first
    /// call returns index 0 and the next returns index 1. When the incremented id reaches Length,
    /// it sets the second-pass flag and calls itself, which enters the random branch.
    /// </summary>
    private Transform GetStartPoint(Transform[] startPoints)
    {
        bool fstTime = PlayerPrefs.GetInt("GameScene_D_SZ_1_DriveAHellCar_SecondPass", 0) > 0;
        if (!fstTime)
        {
            int id;

            id = ++LastStartPointId;    // LastStartPointId is saved to PlayerPrefs on every set
            if (id < startPoints.Length)
            {
                return startPoints[id];
            }
            else
            {
                PlayerPrefs.SetInt("GameScene_D_SZ_1_DriveAHellCar_SecondPass", 1);
                return GetStartPoint(startPoints);
            }
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so this draws from
            // 0..Length-2, and shifting ids at or above the last one skips it. With 4 points and
            // last id 2, draws 0, 1 and 2 map to 0, 1 and 3, so the previous point is never
            // repeated.
            int id = UnityEngine.Random.Range(0, startPoints.Length - 1);
            if (id >= LastStartPointId)
                id++;

            LastStartPointId = id;
            return startPoints[id];
        }

    }

    private void Init()
    {
        OnCompleteMission += MissionComplete;

        // The car is moved to the start point before the player is forced into it and before its
        // life events are subscribed.
        Transform startPoint = GetStartPoint(m_StartPoints);

        carSpawner.Get().transform.position = startPoint.position;
        carSpawner.Get().transform.rotation = startPoint.rotation;

        // Driver registration [-> Force player exit from him car]
        Player.Info.GetCarControl.ForceSeatInVehicle(carSpawner.Get().GetComponent<VehicleInfo>());

        // Hide playerCar HUI icon
        MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(false);

        // Registration a driven car [ as indicator -> need for testers ]
        VehicleLifeControl vehicleLifeControl = carSpawner.Get().GetComponent<VehicleLifeControl>();
        // These handlers and the static Death subscription below are removed in MissionComplete;
        // without that, the static event would keep calling this object.
        vehicleLifeControl.BeforeDeath += this.SomethinkDead;
        vehicleLifeControl.ChangeHealth += OnChangeCarHP;

        // Monster death registration [ as in Hell -> need number of killed monsters ]
        UnitStaticEvents.Death += KillCounter;

        // The settings id and reset come first, then the per-type counts, and only then
        // StartSpawning, so spawning begins with this mission's counts. The gold count is added
        // only when gold monsters are in use.
        GlobalCitySpawner.Instance.SetSettingsId("ForDriving");
        GlobalCitySpawner.Instance.ResetIterCount();

        // Settings for Global city spawn:
        GlobalCitySpawner.Instance.SetIterCount("OverridedZombieForSmashing", iterCountSpawnZombie);
        GlobalCitySpawner.Instance.SetIterCount("OverridedZombieBigForSmashing", iterCountSpawnZombieBig);
        GlobalCitySpawner.Instance.SetIterCount("OverridedZombieBarrelForSmashing", iterCountSpawnZombieBarrel);

        if (GoldMonstersController.GetUsingGold())  // Gold usine check
            GlobalCitySpawner.Instance.SetIterCount("OverridedZombieGoldForSmashing", iterCountSpawnZombieGold);

        GlobalCitySpawner.Instance.StartSpawning();

        // Time Score UI
        timer = maxMissionTime;
        // needTimer turns on the countdown in Update. The UI starts with full time, the whole kill
        // target as the remaining count, and full car HP, which is 1 on a normalized scale.
        needTimer = true;
        m_UI.SetTime(UIUniversalUtilities.GetStringTime(timer));

        // Kills Score
        m_UI.SetMonsterCount(maxKillsCount.ToString());

        // Car HP Score
        m_UI.SetCarHP(1);

        MusicController.Play(m_AudioClip, true, true);

        StartMission();
    }


    // Inteface events

    // Car's HP changed
    private void OnChangeCarHP(FloatValue info)
    {
        // Normalize gives the health as a fraction for the HP bar, matching the 1 set as full in
        // Init.
        m_UI.SetCarHP(info.Normalize());
    }

    // Mission complete [Intarface event]
    private void MissionComplete(bool success)
    {
        // Change Music
        MusicController.Stop(true);

        // Time Score UI Off
        this.needTimer = false;

        // Show playerCar HUI icon
        MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(true);

        // Unregistration a driven car [ as indicator -> need for testers ]
        VehicleLifeControl vehicleLifeControl = carSpawner.Get().GetComponent<VehicleLifeControl>();
        // Mirrors Init's subscriptions so the car and the static unit events stop calling into
        // this mission once it has completed.
        vehicleLifeControl.BeforeDeath -= this.SomethinkDead;
        vehicleLifeControl.ChangeHealth -= OnChangeCarHP;

        // Monster death Unregistration
        UnitStaticEvents.Death -= this.KillCounter;

        // Spawning is stopped before Clear is called on the spawner.
        GlobalCitySpawner.Instance.StopSpawning();
        GlobalCitySpawner.Instance.Clear();

        m_UI.DestroyThis();
    }

    void Update()
    {
        // Once the mission has ended, nothing runs here, including the countdown.
        if (this.IsMissionEnd) return;

        // m_CheckTimer throttles the target check. On each tick, the current target point is
        // checked against the position of the player's controlled object, reusing the dest field.
        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            var curPoint = GetCurrentTarget();
            if (curPoint != null)
                curPoint.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
        }

        // Timer
        if (needTimer)
        {
            timer -= TimeManager.TimeDeltaTime;

            // From 10 seconds left the timer blinks. At or below zero the countdown stops first so
            // the failure path runs once, then the display is pinned to zero and the mission
            // fails.
            if (timer <= 10)
                m_UI.SetTimerBlinking(true);

            if (timer <= 0)
            {
                needTimer = false;

                m_UI.SetTimerBlinking(false);
                m_UI.SetTime(UIUniversalUtilities.GetStringTime(0));
                TimerActionFail();
            }
            else
                m_UI.SetTime(UIUniversalUtilities.GetStringTime(timer));
        }
    }


    public void ShowBlackScreen()
    {
        OnBlackScreen();
        // Also zeroes the car's velocity so it stops while the screen is black.
        carSpawner.Get().GetComponent<Rigidbody>().velocity = TransUtil.V3Zero;
    }

    public bool ScreenIsBlack()
    {
        return blackScreen;
    }

    private void OnBlackScreen()
    {
        blackScreen = true;
    }


    void TimerActionFail()
    {
        // The car is halted before the failure event is set and the mission is completed as
        // failed.
        carSpawner.Get().GetComponent<Rigidbody>().velocity = TransUtil.V3Zero;
        SetEvent(-1, "Время вышло");

        TimerFailOnBlackScreen();
    }

    private void TimerFailOnBlackScreen()
    {
        OnCompleteMission(false);
    }


    public bool CheckZombieCounter()
    {
        // True once the kill count reaches maxKillsCount; KillCounter never counts past it.
        if (killsCount >= maxKillsCount)
            return true;
        return false;
    }

    // Monster death trigger
    private void KillCounter(object sender, DamageArgs e)
    {
        // Counts deaths up to maxKillsCount and shows how many remain: with a target of 50 and 3
        // kills, the UI shows 47. Deaths after the target is reached are ignored.
        if (killsCount < maxKillsCount)
        {
            killsCount++;
            m_UI.SetMonsterCount((maxKillsCount - killsCount).ToString());
        }
    }
}
