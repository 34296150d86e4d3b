/*
 * Runs a step where zombies spawn while the player heads to grandmaPoint. Each spawned zombie is
 * turned to face grandmaPoint and watched for health changes. The first change on any of them
 * removes all those subscriptions and stops watching spawns. LastTrigger becomes true once that
 * has happened or while the player is inside triggerArea. On each check-timer tick the position
 * goes to the current waypoint, entering a vehicle sends GetInData, and destroying the spawned
 * vehicle fails the mission. Completion detaches the vehicle, spawner and seat handlers.
 */
using System.Collections.Generic;
using PrilaVan;
using ZombieSpawner;
using UnityEngine;


public class GameScene2_2_KillBarrelsAndGoToGrandma2 : IMission
{
    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));

    [SerializeField] IObjectForWaypoint motoSpawner;

    [SerializeField] ZombieMainSpawner zombieMainSpawner;
    /// <summary>
    /// Set by the first health change on any tracked zombie and never reset, so LastTrigger stays
    /// true from then on.
    /// </summary>
    bool zombieDamaged = false;


    [SerializeField] Transform grandmaPoint;
    private List<LifeControl> zombiesLifesList = new List<LifeControl>();

    [SerializeField] BoxCollider triggerArea;


    /// <summary>
    /// Tests only X and Z against the collider's world bounds, so height is ignored and the edges
    /// count as inside. With bounds from (0,_,0) to (10,_,10), a player at (10, 50, 3) is inside.
    /// With no triggerArea assigned, the result is always true.
    /// </summary>
    bool playerInArea
    {
        get
        {
            Vector3 playerPos = Player.CurrentPosition;

            if (triggerArea != null)
            {
                Bounds bounds = triggerArea.bounds;
                if (playerPos.x >= bounds.min.x && playerPos.z >= bounds.min.z &&
                    playerPos.x <= bounds.max.x && playerPos.z <= bounds.max.z)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }
    }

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
        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            SimpleWaypoint target = GetCurrentTarget();
            if (target != null)
            {
                target.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
            }
        }
    }

    void MissionComplete(bool success)
    {
        // Detaches from the object that motoSpawner.Get() returns at completion time.
        motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath -= SomethinkDead;
        if (zombieMainSpawner != null)
        {
            zombieMainSpawner.THISISSPAAAAAAAAWN -= AddZombie;
        }

        // OnDestroy removes this handler again, but only while PlayerController.Can holds;
        // removing it twice is harmless.
        MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnSeatTarget;
    }

    void SomethinkDead(object sender, DeathArgs e)
    {
        SetEvent(-1, "Транспорт уничтожен");
        OnCompleteMission(false);
    }

    private void Init()
    {
        MonoSingleton<PlayerController>.I.VehicleControl.InVeh += OnSeatTarget;
        if (zombieMainSpawner != null)
        {
            zombieMainSpawner.THISISSPAAAAAAAAWN += AddZombie;
        }
        OnCompleteMission += MissionComplete;
        // Unlike the other travel steps, the mission starts at once rather than one frame later.
        motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath += SomethinkDead;
        StartMission();
    }

    private void OnSeatTarget(VehicleInfo veh)
    {
        SimpleWaypoint target = GetCurrentTarget();
        if (target != null)
        {
            target.Check(new GetInData(veh));
        }
    }

    void OnDestroy()
    {
        if (MonoSingleton<PlayerController>.Can)
            MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnSeatTarget;
    }

    private void AddZombie(GameObject zombieGO)
    {
        LifeControl lc1 = zombieGO.GetComponent<LifeControl>();
        if (lc1 != null)
        {
            lc1.ChangeHealth += PsstItsPlayerBro;
            // The list is kept so that every subscription can be removed in one pass.
            zombiesLifesList.Add(lc1);
        }

        // Turns each spawned zombie toward the grandmother point; the Y component is zeroed so
        // the turn stays flat.
        Vector3 vecStart = (grandmaPoint.position - zombieGO.transform.position);
        vecStart.y = 0f;
        // Uses the zombie's own up vector as the up hint for the rotation.
        zombieGO.transform.rotation = Quaternion.LookRotation(vecStart, zombieGO.transform.up);
    }

    /// <summary>
    /// Any health change on a tracked zombie counts, whatever its cause. The handler unsubscribes
    /// from all tracked zombies and from the spawner, so it acts only once. Zombies spawned after
    /// that are neither turned nor tracked.
    /// </summary>
    private void PsstItsPlayerBro(FloatValue sender)
    {
        for (int i = 0; i < zombiesLifesList.Count; i++)
        {
            zombiesLifesList[i].ChangeHealth -= PsstItsPlayerBro;
        }

        zombiesLifesList.Clear();

        if (zombieMainSpawner != null)
        {
            zombieMainSpawner.THISISSPAAAAAAAAWN -= AddZombie;
        }
        zombieDamaged = true;
    }

    public bool LastTrigger()
    {
        return zombieDamaged || playerInArea;
    }

    /// <summary>
    /// Only zeroes the velocity; the vehicle-enter subscription stays active.
    /// </summary>
    public void StopPlayer()
    {
        VehicleInfo vehInfo = Player.Info.GetCarControl.GetCurrentVehicle();
        if (vehInfo)
        {
            Rigidbody rb = vehInfo.GetComponent<Rigidbody>();
            if (rb) rb.velocity = TransUtil.V3Zero;
        }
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
