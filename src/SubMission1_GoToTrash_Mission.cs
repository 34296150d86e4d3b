/*
 * Drives the car stage of the grandma mission. It spawns a car, seats the player in it, places the
 * car-task marker at the position chosen by GrandmaDailyMissionPositions, and attaches the in-car
 * marker to the car. Vehicle exit and entry events switch the in-car condition and tooltip, and
 * Update checks the current target against the car's position rather than the player's.
 */
using System.Collections.Generic;
using UnityEngine;
using PrilaVan;
using DailyMission;
using System.Collections;

public class SubMission1_GoToTrash_Mission : IMission {

	[SerializeField]
	private Transform m_CarTask;
	[SerializeField]
	private Transform m_InCarTask;

	[SerializeField]
	private SpawnerForWaypoint m_SpawnerCar;

	private GrandmaDailyMissionPositions m_GrandmaPositions;

	private Transform m_CarTf;
	private VehicleInfo m_vehicleInfo;

	private DestinationData dest = new DestinationData(new Vector3(0, 0, 0));

	private string m_InCarTooltip;
	private string m_TargetTooltip;

	/// <summary>
	/// Starts true because InitMission force-seats the player in the spawned car.
	/// </summary>
	private bool m_InCarCondition = true;

	private void Start()
	{
		InitMission();
	}

	private void _MissionComplete(bool state)
	{
		ShowTooltip(false);
		UnsubscribeVehicleEvents();
	}

	private void OnDestroy()
	{
		UnsubscribeVehicleEvents();
	}

	private void UnsubscribeVehicleEvents()
	{
		if (!MonoSingleton<PlayerController>.Can)
			return;
		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= PlayerGetOut;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= PlayerGetInto;
	}

	private void InitMission()
	{
		OnCompleteMission += _MissionComplete;

		m_GrandmaPositions = GetComponentInParent<GrandmaDailyMissionPositions>();

		if (m_GrandmaPositions == null)
		{
			// Without the positions object, the mission is never started.
			return;
		}

		if (m_GrandmaPositions.Init)
		{
			m_CarTask.position = m_GrandmaPositions.CarPosition;
		}
		else
		{
			// GrandmaDailyMissionPositions may not have run its Start yet, so the coroutine waits
			// each frame for Init and then places the marker.
			StartCoroutine(AnywayGetTrashPosition());
		}

		m_InCarTooltip = StaticData.RUL ? "Садись в автомобиль!" : "Get into car!";
		m_TargetTooltip = StaticData.RUL ? "Отвези бабулю за добычей" : "Move old woman to the loot";

		ShowTooltip(true, m_TargetTooltip);


		var car = m_SpawnerCar.Get();

		m_CarTf = car.transform;
		m_vehicleInfo = car.GetComponent<VehicleInfo>();
		m_GrandmaPositions.Car = m_vehicleInfo;

		MonoSingleton<PlayerController>.I.VehicleControl.ForceSeatInVehicle(m_vehicleInfo);
		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh += PlayerGetOut;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh += PlayerGetInto;

		// Parenting the marker at zero local position keeps it on the car as the car moves; the
		// car itself is placed under the positions object.
		m_InCarTask.SetParent(m_CarTf);
		m_CarTf.parent = m_GrandmaPositions.transform;
		m_InCarTask.localPosition = TransUtil.V3Zero;
		StartMission();
	}

	private IEnumerator AnywayGetTrashPosition()
	{
		while (!m_GrandmaPositions.Init)
		{
			yield return null;
		}

		m_CarTask.position = m_GrandmaPositions.CarPosition;
	}

	public void CarDestination_OnActivation()
	{
		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= PlayerGetOut;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= PlayerGetInto;

		Destroy(m_InCarTask.gameObject);
	}

	private void PlayerGetOut(VehicleInfo vi)
	{
		// Reacts only to the first exit after being in the car, so repeated exit events do not
		// repeat the tooltip or the target reset.
		if (m_InCarCondition)
		{
			ShowTooltip(true, m_InCarTooltip);
			m_InCarCondition = false;
			ReturnImportantTarget();
		}
	}

	private void PlayerGetInto(VehicleInfo vi)
	{
		// Entering any other vehicle leaves the condition false.
		if (vi == m_vehicleInfo)
		{
			ShowTooltip(true, m_TargetTooltip);
			m_InCarCondition = true;
		}
	}

	public bool PlayerInCar_Condition()
	{
		return m_InCarCondition;
	}

	private void Update()
	{
		if (IsMissionEnd)
			return;

		if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
		{
			var t = GetCurrentTarget();

			if (t != null)
			{
				// dest is one shared instance, updated with the car's current position before each
				// check.
				t.Check(dest.Set(m_CarTf.position));
			}
		}
	}
}
