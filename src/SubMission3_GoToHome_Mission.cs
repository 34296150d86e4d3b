/*
 * Runs the drive-home stage, in which the player must get into the grandma's car and drive it to a
 * target. InitMission finds the positions parent, attaches m_InCarTask under the car, shows the
 * get-in tooltip and listens to the player's vehicle enter and exit events. Entering that car sets
 * the in-car condition and switches the tooltip. Leaving it clears the condition and calls
 * ReturnImportantTarget. Update checks the current waypoint against the car's position. The
 * vehicle handlers are removed on completion, on destruction or on arriving home.
 */
using UnityEngine;
using PrilaVan;

public class SubMission3_GoToHome_Mission : IMission
{
	[SerializeField] private Transform m_InCarTask;
	private DailyMission.GrandmaDailyMissionPositions m_GrandmaPositions;
	private Transform m_CarTF;

	private bool m_InCarCondition;

	private string m_InCarTooltip;
	private string m_TargetTooltip;

	private VehicleInfo m_VehicleInfo;
	//Use only in TargetCheck
	private DestinationData dest = new DestinationData(new Vector3(0,0,0));

	private void Start()
	{
		InitMission();
	}

	private void InitMission()
	{
		// Hooked before the null check below, so CompleteMission stays subscribed even when setup
		// stops early.
		OnCompleteMission += CompleteMission;

		m_GrandmaPositions = GetComponentInParent<DailyMission.GrandmaDailyMissionPositions>();
		if(m_GrandmaPositions == null)
			return;



		m_VehicleInfo = m_GrandmaPositions.Car;
		m_CarTF = m_VehicleInfo.TF;


		m_InCarTooltip = StaticData.RUL ? "Садись в автомобиль!" : "Get into car!";
		m_TargetTooltip = StaticData.RUL ? "Отвези бабулю домой" : "Drive to the old woman’s home";


		ShowTooltip(true, m_InCarTooltip);

		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh += PlayerGetOut;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh 	+= PlayerGetInto;

		m_InCarTask.SetParent(m_CarTF);
		// Puts the in-car task at the car's origin, so it moves with the car.
		m_InCarTask.localPosition = TransUtil.V3Zero;

		StartMission();
	}


	private void CompleteMission(bool state)
	{
		ShowTooltip(false, null);
		UnsubscribeVehicleEvents();
	}

	private void OnDestroy()
	{
		UnsubscribeVehicleEvents();
	}

	private void UnsubscribeVehicleEvents()
	{
		// Returns early when no PlayerController instance is available to unhook from.
		if (!MonoSingleton<PlayerController>.Can)
			return;
		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= PlayerGetOut;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh 	-= PlayerGetInto;
	}

	//Incar task destroy on home waypoint
	public void GrandmaHome_OnActivation()
	{
		//At this moment destroy Incar condition and destroy incar level

		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= PlayerGetOut;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh 	-= PlayerGetInto;

		Destroy(m_InCarTask.gameObject);
	}

	private void PlayerGetOut(VehicleInfo vi)
	{
		// Only true after entering the mission car, so exits from other vehicles do nothing here.
		if(m_InCarCondition)
		{
			ShowTooltip(true, m_InCarTooltip);
			
			m_InCarCondition = false;

			ReturnImportantTarget();
		}
	}

	private void PlayerGetInto(VehicleInfo vi)
	{
		
		// Other vehicles are ignored.
		if(vi == m_VehicleInfo)
		{
			ShowTooltip(true, m_TargetTooltip);

			m_InCarCondition = true;
		}

	}

	public bool InCar_Condition()
	{
		return m_InCarCondition;
	}
	//***************************
	//check target end condition
	private void Update()
	{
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
					// Checks the car's position, so progress follows the car rather than the
					// player.
					activeTarget.Check(dest.Set(m_CarTF.position));
				}

			}
		}
	}
}
