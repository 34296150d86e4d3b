/*
 * Guides the player back to the spawned vehicle. On each check-timer tick the player's position
 * goes to the current waypoint, and entering any vehicle sends it a GetInData. The mission starts
 * one frame after the handlers are subscribed. Destroying the vehicle fails the mission.
 * Completion removes both handlers, and OnDestroy removes the seat handler if the PlayerController
 * singleton is still available.
 */
using System.Collections;
using PrilaVan;
using UnityEngine;

public class GameScene2_4_GoToMoto : IMission
{
    [SerializeField] IObjectForWaypoint motoSpawner;
    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));

    void Start()
    {
        Init();
    }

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
        MonoSingleton<PlayerController>.I.VehicleControl.InVeh += OnSeatTarget;
        OnCompleteMission += MissionComplete;
        StartCoroutine(InitKostyl());
        // The coroutine yields before StartMission, so this death handler is attached before the
        // mission starts even though it is added after StartCoroutine.
        motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath += SomethinkDead;
    }

    IEnumerator InitKostyl()
    {
        yield return null;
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

    void MissionComplete(bool success)
    {
        MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnSeatTarget;
        motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath -= SomethinkDead;
    }

    void OnDestroy()
    {
        if (MonoSingleton<PlayerController>.Can)
            MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnSeatTarget;
    }
}
