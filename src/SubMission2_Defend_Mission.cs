/*
 * Runs a defend mission. A grandma spawns near a car, walks to a trash point and works there while
 * the player defends her for a set time, then walks back to the car. Meanwhile a spawn controller
 * sends zombies in preset numbers. InitMission finds the GrandmaDailyMissionPositions parent,
 * hides the car marker and starts the mission. One second later, DefferedInitMission spawns her,
 * hooks her health and death, picks a preset by PresetNumber and starts spawning. The public
 * trigger methods and condition flags move the stages along, and MissionEnd stops spawning.
 */
using UnityEngine;
using PrilaVan;
using System.Collections;
using MissionUI;

public class SubMission2_Defend_Mission : IMission
{
	[SerializeField]	private DailyMissionSpawnController m_SpawnController;
	/// <summary>
	/// Full width and depth of the area around the car where the grandma may spawn; GetRandomPoint
	/// offsets by at most half of each.
	/// </summary>
	[SerializeField]	private Vector2 m_BoxSpawnSize;
	[SerializeField]	private SpawnerForWaypoint m_GrandmaSpawner;
	[SerializeField]	private IBotMission m_GrandmaBot;
	[SerializeField]	private Transform m_GrandmaTarget1;
	[SerializeField]	private Transform m_GrandmaTarget2;
	[SerializeField]	private DynamicTargetManager_OnlyForMcLife m_TargetManager;

	/// <summary>
	/// Indexed by PresetNumber from the positions component; each preset sets the defend time and
	/// the zombie limit for each kind.
	/// </summary>
	[SerializeField]	private MissionPresets[] m_MissionPresets;

	[SerializeField]	private GameObject m_UIPrefab;
	private GrandmaDailyUI m_UI;



	private MissionPresets m_CurrentPreset;
	private DailyMission.GrandmaDailyMissionPositions m_GrandmaPositions;


	/// <summary>
	/// Hashes of the strings Zombie, BigZombie and BarrelZombie, compared with the hash passed to
	/// OnNewSpawn.
	/// </summary>
	private int m_SmallHash;
	private int m_BigHash;
	private int m_BarrelHash;

	private int m_SmallCurrentCount;
	private int m_BigCurrentCount;
	private int m_BarrelCurrentCount;


	private bool m_TimerIsEnd;
	private bool m_GotoTrash;
	private bool m_GotoCar;

	private MasterTimer		m_Timer;
	private CharacterInfo	m_GrandmaCharacterInfo;


	private Coroutine m_AnimCor;
	/// <summary>
	/// Starts at 60 seconds and is replaced by the preset's DefendTime in DefferedInitMission.
	/// </summary>
	private float m_TimeForDefend = 60f;

	private void Awake()
	{
		m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<GrandmaDailyUI>();
	}

	private void Start()
	{
		InitMission();
	}

	private void InitMission()
	{
		m_GrandmaPositions = GetComponentInParent<DailyMission.GrandmaDailyMissionPositions>();
		// Without the positions parent, nothing is set up and the mission never starts.
		if(m_GrandmaPositions == null)
			return;

		m_GrandmaPositions.Car.DetailsVehicle.Marker = false;
		// Defers the rest of setup by one second through TimerController, while StartMission runs
		// right away.
		TimerController.StaticAddTimer(1f,()=>		DefferedInitMission());
		StartMission();
	}


	//Wait delay

	private void DefferedInitMission()
	{
		//Add delegate to winLose complete
		OnCompleteMission += MissionEnd;

		ShowTooltip(true, StaticData.RUL ? "Защищай бабулю!" : "Defend grandma!");

		//Spawn grandma

		Vector3 grandmaSpawnPos = GetRandomPoint(m_GrandmaPositions.Car.TF.position);
		m_GrandmaSpawner.transform.position = grandmaSpawnPos;
		// Moved before activation so the grandma appears at the chosen point. Get() is read right
		// after, and its CharacterInfo is used without a null check.
		m_GrandmaSpawner.gameObject.SetActive(true);

		GameObject grandma = m_GrandmaSpawner.Get();
		m_GrandmaCharacterInfo = grandma.GetComponent<CharacterInfo>();
		m_GrandmaCharacterInfo.LifeControl.ChangeHealth += ChangeGrandmaHealth;
		m_GrandmaCharacterInfo.LifeControl.EmptyDeath += GrandmaIsDead;
		grandma.AddComponent<MissionAI>();



		//Deactivate plyer detect
		MonoSingleton<PlayerController>.I.VehicleControl.DetectVehicle(false);





		//Mission target/spawn configure

		m_SmallHash = 		"Zombie"		.GetHashCode();
		m_BigHash =			"BigZombie"		.GetHashCode();
		m_BarrelHash = 		"BarrelZombie"	.GetHashCode();

		// Hooked before StartSpawn, so the first spawns are counted.
		m_SpawnController.OnNewSpawn += OnNewSpawn;


		// PresetNumber must be a valid index into m_MissionPresets.
		m_CurrentPreset = m_MissionPresets [m_GrandmaPositions.PresetNumber];
		m_TimeForDefend = m_CurrentPreset.DefendTime;
		m_TargetManager.gameObject.SetActive(true);


		m_GrandmaPositions.SpawnController = m_SpawnController;
		m_SpawnController.StartSpawn(m_GrandmaPositions.SpawnPoints);
		// Runs after StartSpawn and closes the big and barrel spawners whose preset count is 0.
		// OnNewSpawn only caps a kind after one of it has spawned, so these need closing here.
		InitSpawn();


		m_UI.SetHP(1f);
		m_UI.SetTime (m_TimeForDefend);

		StartCoroutine(KostylDelay());

		m_GrandmaTarget1.position = 	m_GrandmaPositions.TrashPosition;
		m_GrandmaTarget2.position = 	m_GrandmaPositions.Car.TF.position;
		m_GrandmaBot.gameObject.SetActive(true);

		SimpleWaypoint grandmaCurentTarget = m_GrandmaBot.GetCurrentTarget();
		// When the bot's current waypoint activates, m_GotoTrash becomes true.
		grandmaCurentTarget.OnActivation += GrandmaGoingToTrash;
	}

	/// <summary>
	/// FindOfHash returns a spawner's parameters; MaxCount is set to 0 and the parameters are
	/// passed back through ChangeParameters.
	/// </summary>
	private void InitSpawn()
	{
		//Zero warning check
		if(m_CurrentPreset.BigZombieCount == 0)
		{
			DailyMissionSpawnController.SpawnControllerParametersAndSpawner bigZombiesSpawner = m_SpawnController.FindOfHash (m_BigHash);
			bigZombiesSpawner.MaxCount = 0;
			m_SpawnController.ChangeParameters(bigZombiesSpawner);
		}
		if(m_CurrentPreset.BarrelZombieCount == 0)
		{
			DailyMissionSpawnController.SpawnControllerParametersAndSpawner barrelZombieSpawner = m_SpawnController.FindOfHash (m_BarrelHash);
			barrelZombieSpawner.MaxCount = 0;
			m_SpawnController.ChangeParameters(barrelZombieSpawner);
		}
	}

	private void OnNewSpawn(string name, int hash)
	{
		if(hash == m_SmallHash)
		{
			m_SmallCurrentCount ++;
			// Example: with SmallZombieCount 10, counting the 10th small zombie sets the small
			// spawner's MaxCount to 0.
			if(m_SmallCurrentCount >= m_CurrentPreset.SmallZombieCount)
			{
				DailyMissionSpawnController.SpawnControllerParametersAndSpawner smallZombieSpawner = m_SpawnController.FindOfHash (m_SmallHash);
				smallZombieSpawner.MaxCount = 0;
				m_SpawnController.ChangeParameters(smallZombieSpawner);
			}

		}
		else if(hash == m_BigHash)
		{
			m_BigCurrentCount++;
			if(m_BigCurrentCount >= m_CurrentPreset.BigZombieCount)
			{
				DailyMissionSpawnController.SpawnControllerParametersAndSpawner bigZombiesSpawner = m_SpawnController.FindOfHash (m_BigHash);
				bigZombiesSpawner.MaxCount = 0;
				m_SpawnController.ChangeParameters(bigZombiesSpawner);
			}
		}
		else if(hash == m_BarrelHash)
		{
			m_BarrelCurrentCount++;
			if(m_BarrelCurrentCount >= m_CurrentPreset.BarrelZombieCount)
			{
				DailyMissionSpawnController.SpawnControllerParametersAndSpawner barrelZombieSpawner = m_SpawnController.FindOfHash (m_BarrelHash);
				barrelZombieSpawner.MaxCount = 0;
				m_SpawnController.ChangeParameters(barrelZombieSpawner);
			}
		}
	}

	private IEnumerator KostylDelay()
	{
		yield return null;
		m_GrandmaCharacterInfo.Anim.CrossFade("Walk", 0f);

	}

	/// <summary>
	/// Keeps drawing random points around center until an overlap box at that point finds at most
	/// one non-trigger collider.
	/// </summary>
	private Vector3 GetRandomPoint(Vector3 center)
	{
		int hitCount;
		Vector3 randomPoint = new Vector3 ();
		randomPoint.y = center.y;

		Collider[] colliders = new Collider[20];
		Vector3 checkExtents = new Vector3 (0.8f, 2f, 0.8f);

		Vector3 heightCompensate = new Vector3 ();
		// The box bottom sits 0.1 above center.y (2.1 up minus the half-height of 2), so ground at
		// center height is not in it.
		heightCompensate.y =center.y + checkExtents.y + 0.1f;
		do
		{
			// NextDouble lies in [0,1), so randomX falls in [-x, x); halving it below gives
			// offsets from -5 to 5 when x is 10.
			float randomX = (float)MasterScript.rand.NextDouble () * 2f * m_BoxSpawnSize.x - m_BoxSpawnSize.x;
			float randomY = (float)MasterScript.rand.NextDouble () * 2f * m_BoxSpawnSize.y - m_BoxSpawnSize.y;

			randomPoint.x = heightCompensate.x = center.x + randomX / 2f;
			randomPoint.z = heightCompensate.z = center.z + randomY / 2f;

			// Results fill the 20-slot buffer, and only the count is used.
			hitCount = Physics.OverlapBoxNonAlloc(heightCompensate, checkExtents, 
				colliders, Quaternion.identity, Physics.AllLayers, QueryTriggerInteraction.Ignore);

		}
		while(hitCount > 1);

		return randomPoint;
	}

	private void GrandmaIsDead()
	{
		// Unhooks first, so this handler reports failure only once.
		m_GrandmaCharacterInfo.LifeControl.EmptyDeath -= GrandmaIsDead;
		SetEvent(-1, "Бабуля погибла");
		//Mission fail
		OnCompleteMission.Invoke(false);
	}

	private void ChangeGrandmaHealth(FloatValue value)
	{
		m_UI.SetHP(value.Normalize());
	}

	private void GrandmaGoingToTrash()
	{
		m_GotoTrash = true;
	}

	private void GrandmaGoingToCar()
	{
		m_GotoCar = true;
	}




	//Конечные точки состояния миссии

	//1 protect for timer
	public bool Timer_Condition()
	{
		return m_TimerIsEnd;
	}

	//2 right to bot
	public bool GrandmaGoToTrash_Condition()
	{
		return m_GotoTrash;
	}

	//3 bot going to car
	public bool GrandmaGoToCar_Condition()
	{
		return m_GotoCar;
	}


	//OnMissionEnd

	private void MissionEnd(bool state)
	{
		//Stop All Spawn
		m_SpawnController.StopSpawnAll (false);
		m_TargetManager.AddAdditingAction(m_TargetManager.CheckDistanceAndRemove);
		m_UI.DestroyThis();
		m_GrandmaPositions.Car.DetailsVehicle.Marker = true;
		// On failure, vehicle detection is restored and the spawn controller is detached and set
		// to destroy itself. On success, TriggerGrandmaGoToCar_OnEnd restores vehicle detection.
		if(state == false)
		{
			ShowTooltip(false, null);
			MonoSingleton<PlayerController>.I.VehicleControl.DetectVehicle(true);

			m_SpawnController.transform.parent = null;
			m_SpawnController.SetAutoDestroy (true);
		}
	}
		
	//*************
	//event trigers
	//*************
	public void TriggerGrandmaGoToTrash_OnEnd()
	{
		//Wait timer for destroy; Start
		m_Timer = new MasterTimer (m_TimeForDefend, m_TimeForDefend, 1f);
		m_UI.SetActiveTimer (true);
		m_GrandmaBot.gameObject.SetActive (false);
	
		m_AnimCor = StartCoroutine (GrandmaAnim ());
	}

	/// <summary>
	/// Replays PickUpBig every 4 seconds until TriggerTimerEnd_OnEnd stops it.
	/// </summary>
	private IEnumerator GrandmaAnim()
	{
		while(true)
		{
			m_GrandmaCharacterInfo.Anim.CrossFadeInFixedTime("PickUpBig", 0.1f);
			yield return new WaitForSeconds(4f);
		}
	}

	public void TriggerTimerEnd_OnEnd()
	{
		//Timer end reset
		m_Timer = null;
		if(m_UI)
		{
			m_UI.SetActiveTimer (false);
		}

		//bot
		m_GrandmaBot.gameObject.SetActive (true);
		SimpleWaypoint grandmaCurentTarget = m_GrandmaBot.GetCurrentTarget();
		grandmaCurentTarget.OnActivation += GrandmaGoingToCar;


		// m_AnimCor comes from TriggerGrandmaGoToTrash_OnEnd, which must have run before this.
		StopCoroutine (m_AnimCor);
		m_GrandmaCharacterInfo.Anim.CrossFade("Walk", 0f);
	}

	public void TriggerGrandmaGoToCar_OnEnd()
	{
		//Mission win

		m_GrandmaCharacterInfo.LifeControl.ChangeHealth -= ChangeGrandmaHealth;
		// Gives back the vehicle detection and car marker that setup took away.
		MonoSingleton<PlayerController>.I.VehicleControl.DetectVehicle(true);
		m_GrandmaPositions.Car.DetailsVehicle.Marker = true;
	}

	//***************************
	//check timer target end condition
	private void Update()
	{
		// The defend timer ticks before the IsMissionEnd check, so it keeps counting after the
		// mission ends.
		if(m_Timer != null)
		{
			m_TimerIsEnd = m_Timer.Tick ();
			float time = m_Timer.Timer;
			if(m_UI)
			{
				m_UI.SetTime (time);
			}
		}

		if(IsMissionEnd)
		{
			return;
		}


		if(m_CheckTimer != null)
		{
			if(m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint activeTarget = GetCurrentTarget();
				if(activeTarget != null)
				{
					// Passes null rather than a position, unlike the position-based checks in the
					// other missions' Update.
					activeTarget.Check(null);
				}

			}
		}
	}


	/// <summary>
	/// Per-preset settings: seconds to defend and how many zombies of each kind to allow.
	/// </summary>
	[System.Serializable] private class MissionPresets
	{
		public float DefendTime;

		public int SmallZombieCount;
		public int BigZombieCount;
		public int BarrelZombieCount;
	}
}
