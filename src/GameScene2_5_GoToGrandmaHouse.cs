/*
 * Puts the player straight into the vehicle from m_VehSpawn, hides the vehicle icon, and checks
 * the player's position against the current waypoint on each check-timer tick. If that vehicle is
 * destroyed, the mission fails. OnActivation_GoToGrandmaHouse stops the current vehicle by zeroing
 * its rigidbody velocity.
 */
using PrilaVan;
using UnityEngine;

public class GameScene2_5_GoToGrandmaHouse : IMission
{
    [SerializeField] SpawnerForWaypoint m_VehSpawn;

    /// <summary>
    /// Created on the first SetPlayerDestinationData call and reused afterwards; m_TaskData points
    /// to the same object and is what the waypoint checks.
    /// </summary>
    private DestinationData m_PlayerDestData;
    private IData m_TaskData;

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
                SetPlayerDestinationData();
                target.Check(m_TaskData);
            }
        }
    }

    private void SetPlayerDestinationData()
    {
        Vector3 pos = Player.CurrentObjectPlayerControl.position;

        if (m_PlayerDestData == null)
            m_PlayerDestData = new DestinationData(pos);
        else
            m_PlayerDestData.Set(pos);

        m_TaskData = m_PlayerDestData;
    }

    void SomethinkDead(object sender, DeathArgs e)
    {
        // Fails the mission without setting an event message, unlike the other steps.
        OnCompleteMission(false);
    }

    private void Init()
    {
        OnCompleteMission += MissionComplete;

        // m_VehSpawn.Get() must yield an object with a VehicleInfo, or the seating below throws.
        VehicleInfo veh = m_VehSpawn.Get().GetComponent<VehicleInfo>();
        veh.LifeControlVehicle.BeforeDeath += SomethinkDead;

        Player.Info.GetCarControl.ForceSeatInVehicle(veh);
        MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(false);

        // Fills m_TaskData with the player's position before the mission starts.
        SetPlayerDestinationData();

        StartMission();
    }

    public void OnActivation_GoToGrandmaHouse()
    {
        VehicleInfo vehInfo = Player.Info.GetCarControl.GetCurrentVehicle();
        if (vehInfo)
        {
            Rigidbody rb = vehInfo.GetComponent<Rigidbody>();
            if (rb)
                rb.velocity = TransUtil.V3Zero;
        }
    }

    void OnDestroy()
    {
    }

    void MissionComplete(bool success)
    {
    }
}
