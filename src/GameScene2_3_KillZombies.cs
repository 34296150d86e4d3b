/*
 * Runs a defend step that ends when KillsTrigger reports either maxKillsCount deaths or the end of
 * killsTime seconds, whichever comes first. Meanwhile grandma plays a 3D talk sound at random
 * intervals, the position is checked against the current waypoint on each check-timer tick, and
 * the spawned vehicle's seat is blocked and its marker hidden one frame after start. The tooltip
 * shown at start is hidden once the player damages a tracked zombie, or at completion. If the
 * vehicle is destroyed, the mission fails.
 */
using System.Collections;
using System.Collections.Generic;
using PrilaVan;
using ZombieSpawner;
using UnityEngine;

public class GameScene2_3_KillZombies : IMission
{
    [SerializeField] int maxKillsCount = 30;
    [SerializeField] float killsTime = 60.0f;
    [SerializeField] Transform m_GrandmaPosition;

    [SerializeField] ZombieMainSpawner zombieMainSpawner;
    [SerializeField] IObjectForWaypoint motoSpawner;

    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
    private List<LifeControl> zombiesLifesList = new List<LifeControl>();
    /// <summary>
    /// Seconds until grandma's next talk; it is refilled with 3 to 7 each time it drops below zero.
    /// </summary>
    float m_TimerTalk = 0;
    /// <summary>
    /// Counts every UnitStaticEvents.Death while subscribed, not only zombies or the player's
    /// kills.
    /// </summary>
    int killsCount = 0;
    /// <summary>
    /// Counts down from killsTime and stops once it is at or below zero.
    /// </summary>
    float timer = 0;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsMissionEnd)
            return;

        m_TimerTalk -= TimeManager.TimeDeltaTime;
        if (m_TimerTalk < 0)
        {
            GrandmaTalk();
        }

        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            SimpleWaypoint target = GetCurrentTarget();
            if (target != null)
            {
                target.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
            }
        }

        // Decremented only while the mission is running, because the IsMissionEnd check returns
        // earlier.
        if (timer > 0.0f)
            timer -= TimeManager.TimeDeltaTime;
    }

    private void AddZombie(GameObject zombieGO)
    {
        LifeControl lc1 = zombieGO.GetComponent<LifeControl>();
        if (lc1 != null)
        {
            lc1.TakenDamage += PsstItsPlayerBro;
            zombiesLifesList.Add(lc1);
        }
    }

    private void PsstItsPlayerBro(GameObject sender, DamageArgs args)
    {
        // Only damage owned by the player's currently controlled object counts. Damage from
        // anything else leaves all subscriptions and the tooltip in place.
        if (args.Dmg.Owner != null && args.Dmg.Owner.GameObj == Player.CurrentObjectPlayerControl.gameObject)
        {
            for (int i = 0; i < zombiesLifesList.Count; i++)
            {
                zombiesLifesList[i].TakenDamage -= PsstItsPlayerBro;
            }

            zombiesLifesList.Clear();

            if (zombieMainSpawner != null)
            {
                zombieMainSpawner.THISISSPAAAAAAAAWN -= AddZombie;
            }
            ShowTooltip(false, null);
        }
    }

    private void GrandmaTalk()
    {
        // Float Random.Range includes both ends (3 to 7 seconds); the int overload used below
        // excludes its maximum, so it picks 1 to 4.
        m_TimerTalk = Random.Range(3.0f, 7.0f);
        SimsTalkController.PlaySound3DStatic(SimsTalkType.Grandma, 10, Random.Range(1, 5), m_GrandmaPosition.position);
    }

    void SomethinkDead(object sender, DeathArgs e)
    {
        SetEvent(-1, "Транспорт уничтожен");
        OnCompleteMission(false);
    }

    void MissionFailed()
    {
    }

    private void Init()
    {
        m_TimerTalk = Random.Range(3.0f, 7.0f);

        if (zombieMainSpawner != null)
        {
            zombieMainSpawner.THISISSPAAAAAAAAWN += AddZombie;
        }

        UnitStaticEvents.Death += KillCounter;
        OnCompleteMission += MissionComplete;
        timer = killsTime;

        ShowTooltip(true, StaticData.RUL ? "Спаси бабушку!" : "Save old woman!");

        motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath += SomethinkDead;

        // BlockSeat and Marker are applied one frame after Init rather than immediately.
        StartCoroutine(FrameDelay(motoSpawner.Get().GetComponent<CarDetails>()));
        StartMission();
    }

    private IEnumerator FrameDelay(CarDetails cd)
    {
        yield return null;
        cd.BlockSeat = true;
        cd.Marker = false;
    }

    void MissionComplete(bool result)
    {
        ShowTooltip(false, null);
        motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath -= SomethinkDead;
        UnitStaticEvents.Death -= KillCounter;
    }

    void KillCounter(object o, DamageArgs e)
    {
        killsCount++;
    }

    /// <summary>
    /// With maxKillsCount 30, the 30th death makes this true, as does the timer reaching zero
    /// first.
    /// </summary>
    public bool KillsTrigger()
    {
        return killsCount >= maxKillsCount || timer <= 0;
    }

    public void ShowBlackScreen()
    {
        OnBlackScreen();
    }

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
