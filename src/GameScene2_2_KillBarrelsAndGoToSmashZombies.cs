/*
 * Mission step where the player drives, blows up fuel barrels and heads to the zombie area. Init
 * starts tracking vehicle entry and exit, subscribes to the death of every barrel and fails the
 * mission if the motorbike is destroyed. Entering a vehicle starts road analytics once and checks
 * the current waypoint with the vehicle, and leaving one restores the important target. The first
 * barrel death drops the barrier and frees the trampoline bodies. Other public methods report
 * barrel, black screen and daily mission state.
 */
using PrilaVan;
using System.Collections.Generic;
using UnityEngine;

public class GameScene2_2_KillBarrelsAndGoToSmashZombies : IMission
{
    [SerializeField]
    private TriggerZonesAnalytics m_RoadAnalytic;
    private bool m_IsInitRoadAnalytic = false;

    [SerializeField]
    private TriggerZone m_StartDailyMissionTrigger;

    [SerializeField]
	private GameObject[] spawnGroups;
    

    DestinationData dest = new DestinationData(new Vector3(0,0,0));
    private PlayerVehicleInOutControl m_PlayerVehicleInOut;
	
	[SerializeField]
	private IObjectForWaypoint motoSpawner;
	
	[SerializeField]
	private Transform fuelBarrelsParent;
	
	/// <summary>
	/// Filled from the children of fuelBarrelsParent by InitCheckBarrels and shared by the
	/// checking, subscribing and unsubscribing methods.
	/// </summary>
	List<IObjectForWaypoint> barrelSpawners = new List<IObjectForWaypoint>();

	[SerializeField]
	private Transform trampolineParent;
	[SerializeField]
	private GameObject barrier;
	
	private bool barrelsInited = false;
	private bool blackScreen;

	private bool dailyStarted = false;
	private bool dailyCompleted = false;
    private void InitRoadAnalytic()
    {
        if (m_RoadAnalytic != null)
        {
            // OnSeatTarget runs every time the player gets into a vehicle, so this flag keeps the
            // analytics from starting twice.
            if (m_IsInitRoadAnalytic)
                return;
    
            m_IsInitRoadAnalytic = true;
            // Removing before adding keeps a single OnRoadEvent subscription.
            m_RoadAnalytic.SendEvent -= OnRoadEvent;
            m_RoadAnalytic.SendEvent += OnRoadEvent;
            m_RoadAnalytic.Init();
        }
    }
    private void OnRoadEvent(string zones, string period)
    {
    
        AddEventMessage(zones, period);
        SetSimpleEvent();

    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
		if(IsMissionEnd)
			return;

		if(m_CheckTimer != null)
		{
			if(m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint currentTarget = GetCurrentTarget();
				if(currentTarget != null)
				{
					currentTarget.Check(
										dest.Set(Player.CurrentObjectPlayerControl.position)
				    				);
				}
			}
		}
    }

	public void SpawnGroupById(int id)
	{
		// Only ids below the array length activate a group. With 3 groups, id 2 is the last one
		// used and 3 is ignored.
		if(id < spawnGroups.Length)
		{
			spawnGroups[id].SetActive(true);
		}
	}

	//активация, после выхода из транспорта
	public void OnActivation_GoToSmashZombies()
	{
		// Stops the seat and exit callbacks once the player has left the vehicle for this stage.
		m_PlayerVehicleInOut.Active(false);
	}
    private void MissionComplete(bool success)
	{
		// Removing the handler means a later loss of the motorbike no longer reports a failure.
		motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath -= SomethinkDead;
	}

	private void SomethinkDead(object sender, DeathArgs e)
	{
		// Losing the motorbike ends the mission as failed, with a message event.
		SetEvent(-1, "Транспорт уничтожен");
		OnCompleteMission(false);
	}

	void Init()
	{
		// Vehicle tracking and barrel subscriptions are set up before StartMission, so nothing
		// during the mission is missed.
		m_PlayerVehicleInOut = new PlayerVehicleInOutControl(OnSeatTarget, OnOutTarget);
		m_PlayerVehicleInOut.Active(true);
		SubscribeBarrels();
		OnCompleteMission += MissionComplete;
		motoSpawner.Get().GetComponent<VehicleLifeControl>().BeforeDeath += SomethinkDead;
		StartMission();

	}


	void LaunchDaily()
	{
		MonoSingleton<DailyMissionController>.I.StartDailyMission("SmashZombiesDaily", -1, true);
	}

	private void OnSeatTarget(VehicleInfo veh)
	{
        InitRoadAnalytic();
        SimpleWaypoint currentTarget = GetCurrentTarget();
		if(currentTarget != null)
		{
			// The waypoint is checked with entry data for the vehicle just boarded rather than
			// with a position.
			currentTarget.Check(new GetInData (veh));
		}
		
	}
	private void OnOutTarget(VehicleInfo veh)
	{
		ReturnImportantTarget();
	}

	private void DailyEvents(bool state)
	{
		if(!MonoSingleton<DailyMissionController>.Can)
			return;

		var daily = MonoSingleton<DailyMissionController>.I;
		// All three handlers are removed first, so passing true attaches each exactly once, and
		// passing false only detaches them. Nothing happens when DailyMissionController.Can is
		// false.
		daily.OnStart -= OnStartDaily;
		daily.OnFail -= OnFailDaily;
		daily.OnComplete -= OnCompleteDaily;

		if(state)
		{
			daily.OnStart += OnStartDaily;
			daily.OnFail += OnFailDaily;
			daily.OnComplete += OnCompleteDaily;
		}
	}
    private void OnDestroy()
    {
		m_PlayerVehicleInOut.Active(false);
    }


	void InitCheckBarrels()
	{
		barrelSpawners.Clear();
		foreach(Transform t in fuelBarrelsParent)
		{
			IObjectForWaypoint spawner = t.GetComponent<IObjectForWaypoint>();
			if(spawner != null)
			{
				barrelSpawners.Add(spawner);
			}
		}
		// The flag is set only when at least one spawner was found, so an empty parent is scanned
		// again on every later call.
		if(barrelSpawners.Count > 0)
			barrelsInited = true;
	}

	//активация, когда взорваны все бочки
	public void OnActivation_BlowUpBarrels()
	{
		SetSimpleEvent("Бочки взорваны");
	}
	public bool CheckBarrels()
	{
		if(!barrelsInited)
			InitCheckBarrels();

		bool barrelsAreDead = true;
		foreach(var barrel in barrelSpawners)
		{
			// Every barrel object has to be inactive. With no spawners at all the loop never runs
			// and the result stays true.
			barrelsAreDead = barrelsAreDead && !barrel.Get().activeSelf;
		}

		return barrelsAreDead;
	}

	private void SwitchRigidBodiesInTrampoline(object sender, DeathArgs e)
	{
		// The first barrel to die drops the barrier and unsubscribes every barrel, so later deaths
		// do not run this again.
		barrier.SetActive(false);
		UnsubscribeBarrels();
		if(trampolineParent)
		{
			foreach(Transform t in trampolineParent)
				t.GetComponent<Rigidbody>().isKinematic = false;
		}
	}

	private void SubscribeBarrels()
	{
		if(!barrelsInited)
			InitCheckBarrels();

		foreach(var barrel in barrelSpawners)
		{
			barrel.Get().GetComponent<LifeControl>().BeforeDeath += SwitchRigidBodiesInTrampoline;
		}
	}

	private void UnsubscribeBarrels()
	{
		if(!barrelsInited)
			InitCheckBarrels();

		foreach(var barrel in barrelSpawners)
		{
			barrel.Get().GetComponent<LifeControl>().BeforeDeath -= SwitchRigidBodiesInTrampoline;
		}
	}

	public void StopPlayer()
	{
		VehicleInfo vehicle = Player.Info.GetCarControl.GetCurrentVehicle();
		// Only a vehicle the player is in, and that has a Rigidbody, is stopped.
		if(vehicle)
		{
			Rigidbody rigidbody = vehicle.GetComponent<Rigidbody>();
			if(rigidbody)
			{
				rigidbody.velocity = TransUtil.V3Zero;
			}
		}
	}

	public void ShowBlackScreen()
	{
		OnBlackScreen();
	}

	public bool ScreenIsBlack()
	{
		return blackScreen;
	}
	private void OnBlackScreen()
	{
		// Only ever set to true here, so ScreenIsBlack stays true once ShowBlackScreen has been
		// called.
		blackScreen = true;
	}

	public bool DailyStarted()
	{
		return dailyStarted;
	}
	private void OnStartDaily(string noString, int noInt)
	{
		var daily = MonoSingleton<DailyMissionController>.I;
		// The start handler removes itself, so the start trigger is hidden after the first daily
		// start only.
		daily.OnStart -= OnStartDaily;
		dailyStarted = true;
		if(m_StartDailyMissionTrigger != null)
		{
			m_StartDailyMissionTrigger.gameObject.SetActive(false);
		}
		SetActiveMissionMisc(false);
	}
	private void OnFailDaily(string noString, int noInt)
	{
	    // On failure the tutorial is set again and the start trigger comes back so the player can
	    // retry. The fail handler stays attached.
	    MonoSingleton<DailyMissionController>.I.SetTutorial(new DailyMissionController.TutorialInfo(){missionName = "SmashZombiesDaily"});
		m_StartDailyMissionTrigger.gameObject.SetActive(true);
		SetActiveMissionMisc(true);
	}
	private void OnCompleteDaily(string noString, int noInt)
	{
		// The complete handler removes itself, so dailyCompleted is set once.
		MonoSingleton<DailyMissionController>.I.OnComplete -= OnCompleteDaily;
		dailyCompleted = true;
		SetActiveMissionMisc(true);
	}

	public bool DailyCompleted()
	{
		return dailyCompleted;
	}

	private void SetActiveMissionMisc(bool state)
	{

	}
}
