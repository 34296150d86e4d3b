/*
 * Keeps a vehicle's passenger roster. Each PassInfo pairs a character with a seat, where seat 0 is
 * the driver, and InVeh becomes true once boarding finishes. When the player is involved, riders
 * wait in QueuePassengers until ReplacePassengers moves them over. Every change to Passengers goes
 * through ListAddPass or ListRemovePass, which recheck the marker that shows while the vehicle is
 * empty and alive. Passengers, QueuePassengers and thisVehInfo must exist before Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class VehicleDetails : MonoBehaviour, IPassengers
{
	[NonSerialized]
	[HideInInspector]
	public IdentifierClass ID;

	public bool BlockMotoFall;
	public bool BlockSeat;
	public bool BlockHowTarget;
	public bool BlockEnterToGarage;

	[SerializeField]
	private bool m_UseMarker = true;

	private bool m_IsStart;
	private bool m_IsMark;
	[NonSerialized]
	[HideInInspector]
	public Vector3 SizeVeh;
	[HideInInspector]
	public Material ModelMaterial;

	protected List<PassInfo> Passengers;   // IN and OUT
	protected List<PassInfo> QueuePassengers;	// IN and OUT, пассажиры которые пытаются войти во время того как водитель(игрок) пытается выйти.
	protected VehicleInfo thisVehInfo;
	[HideInInspector]
	public IPassengersLand interfacePass;

	public bool needReturnAI = false;

	public abstract void SetColor(Color color);

	public abstract Transform GetEntrance(Transform targ);

	public abstract bool TryGetEntrance(Transform targ, out Transform outEnter);

	public abstract void SetIgnoreCollider(Collider cld, bool ignore = true);

	#region Exit methods
	public abstract bool ExitPass(GameObject passenger, MotoVisualRemove mvr = MotoVisualRemove.Force, bool force = false);
	protected abstract bool ExitPassenger(GameObject passenger, MotoVisualRemove mvr, int door = 0, bool force = false);
	protected abstract bool GetExit(ref int door, out Vector3 pos, bool force);
	#endregion

	public abstract void KickAllPassengers(bool toPoolPassengers = false, bool crash = false);

	public event Action<GameObject, GameObject> OnAddPassenger;
	private void addPass(GameObject go)
	{
		if (OnAddPassenger != null)
			OnAddPassenger(go, gameObject);
	}

	public event Action<GameObject, GameObject> OnRemovePassenger;
	protected void removePass(GameObject go)
	{
		if (OnRemovePassenger != null)
			OnRemovePassenger(go, gameObject);
	}

	#region Init Start
	/// <summary>
	/// Unity calls OnEnable before Start on the first activation. The m_IsStart flag lets OnEnable
	/// recheck the marker only once this setup has run.
	/// </summary>
	protected virtual void Start()
	{
		thisVehInfo.LifeControlVehicle.AfterDeath += OnAfterDeath;
		CheckCountPass();
		m_IsStart = true;
	}

	private void OnAfterDeath(object obj, DeathArgs args)
	{
		ActiveWheelMarker(false);
	}

	private void CheckCountPass()
	{
		// The marker shows only on an empty, living vehicle. One passenger or a dead vehicle hides
		// it.
		ActiveWheelMarker(Passengers.Count <= 0 && thisVehInfo.LifeControlVehicle.Lived);
	}
	#endregion

	#region Unity
	protected void OnDisable()
	{
		ActiveWheelMarker(false);
	}

	protected void OnEnable()
	{
		if (m_IsStart)
			CheckCountPass();
	}
	#endregion

	public bool Marker
	{
		get { return m_IsMark; }
		set
		{
			// Setting Marker turns marker use on first, so an explicit request works even if
			// m_UseMarker was cleared in the inspector.
			if (!m_UseMarker)
				m_UseMarker = true;

			ActiveWheelMarker(value);
		}
	}

	protected void ActiveWheelMarker(bool state)
	{
		// Skipping an unchanged state means a target is never added to, or removed from,
		// VehicleMarkerController twice in a row.
		if (!m_UseMarker || m_IsMark == state)
			return;

		m_IsMark = state;

		if (state)
			VehicleMarkerController.StaticAddTarget(thisVehInfo.TF, new Vector3(0, SizeVeh.y + 1, 0));
		else
			VehicleMarkerController.StaticRemoveTarget(thisVehInfo.TF);
	}

	#region Changing List
	protected virtual void OnAddPass()
	{
		CheckCountPass();
	}

	protected virtual void OnRemovePass()
	{
		CheckCountPass();
	}

	private void ListAddPass(PassInfo _pass)
	{
		Passengers.Add(_pass);
		OnAddPass();
	}

	private void ListRemovePass(int index)
	{
		Passengers.RemoveAt(index);
		OnRemovePass();
	}
	#endregion

	#region Add Passengers
	/// <summary>
	/// Returns false for a character that is already listed. It also returns false when every seat
	/// is taken, unless the character is the player, who may board a full vehicle.
	/// </summary>
	public virtual bool AddPassenger(GameObject pass, bool force = false)
	{
		int passIndex = GetPassIndex((obj) => obj.CharInfo.GO == pass);
		if (passIndex != -1)
		{
			return false;
		}

		var gVeh = GetComponent<GroundVehDetails>();
		int allSeats = gVeh.Seats;
		if (Passengers.Count >= allSeats && pass != Player.Info.GO)
		{
			return false;
		}

		var ci = pass.GetComponent<CharacterInfo>();
		var addPass = new PassInfo(ci, 0, false);

		// NeedDrop holds when the player boards an occupied vehicle or already rides in it. In
		// that case the character waits in the queue unless force is set.
		if (NeedDrop(ci) && !force)
		{
			// сели в транспорт но сади в запасных либо при необходимости переквалификации
			QueuePassengers.Add(addPass);
		}
		else
		{
			// ставим на свободное посадочное место при необходимости
			if (Passengers.Count > 0 && pass != Player.Info.GO)
			{
				// Picks the lowest free seat. With seats 0 and 2 taken out of 4, bArr is {true,
				// false, true, false}, so the newcomer gets seat 1. The player skips this step and
				// keeps seat 0.
				bool[] bArr = new bool[allSeats];
				for (int i = Passengers.Count - 1; i >= 0; i--)
				{
					bArr[Passengers[i].Seat] = true;
				}

				for (int i = 0; i < bArr.Length; i++)
				{
					if (!bArr[i])
					{
						addPass.Seat = i;
						break;
					}
				}
			}
			ListAddPass(addPass);
		}

		// force садим без анимации
		if (force)
		{
			// Force seats the character instantly: a motorcycle runs its seating coroutine with
			// the instant flag, and landing follows at once.
			if (thisVehInfo.VehicleType == CategoryVehicle.MOTORCYCLE)
			{
				StartCoroutine(ci.GetCarControl.VisualSeatOnMoto((VehicleInfo)thisVehInfo, addPass.Seat, true));
			}

			AddPassengerAfterAnimation(ci);
		}
		else
		{
			switch (thisVehInfo.VehicleType)
			{
				case CategoryVehicle.MOTORCYCLE:
					ci.GetCarControl.motoVisCor =
						StartCoroutine(ci.GetCarControl.VisualSeatOnMoto((VehicleInfo)thisVehInfo, addPass.Seat));
					break;
				default:
					// When someone waits in the queue, boarding any non-motorcycle first kicks all
					// passengers through GroundVehDetails.
					if (IsAnyInQueue())
						gVeh.KickAllPassengers();

					AddPassengerAfterAnimation(ci);
					break;
			}
		}

		if (pass == Player.Info.GO
			&& thisVehInfo.VehicleType == CategoryVehicle.CAR)
		{
			MonoSingleton<UIGamePanel>.I.CarUI(true);
			MonoSingleton<PlayerController>.I.VehicleControl.VehicleIconSetActive(true);
		}

		return true;
	}

	protected void KillAllPassengers()
	{
		// Heavy damage is expected to take the first passenger off the list. The counter ends the
		// loop after 10 passes if that never happens.
		int attempts = 0;
		while (Passengers.Count > 0)
		{
			attempts++;
			if (attempts > 10)
				break;

			var ci = Passengers[0].CharInfo;
			Debug.LogError("ci=" + ci);
			if (ci != null)
				ci.LifeControl.SetDamage(100000000);
		}
	}

	public bool IsAnyInQueue()
	{
		return QueuePassengers.Count > 0;
	}

	/// <summary>
	/// Moves the queue into Passengers. A queued player goes first and keeps seat 0; the others get
	/// seats counting up in reverse queue order. For example, the queue [A, Player, B] gives Player
	/// 0, B 1 and A 2, and the queue ends empty.
	/// </summary>
	public void ReplacePassengers()
	{
		PassInfo pl = null;
		for (int i = QueuePassengers.Count - 1; i >= 0; i--)
		{
			if (QueuePassengers[i].CharInfo.GO == Player.Info.GO)
			{
				pl = QueuePassengers[i];
				break;
			}
		}

		int countSeat = 0;
		if (pl != null)
		{
			ListAddPass(pl);
			countSeat++;
		}

		for (int i = QueuePassengers.Count - 1; i >= 0; i--)
		{
			if (QueuePassengers[i].CharInfo.GO == Player.Info.GO)
			{
				QueuePassengers.RemoveAt(i);
				continue;
			}

			pl = QueuePassengers[i];
			pl.Seat = countSeat;
			countSeat++;
			ListAddPass(pl);
			QueuePassengers.RemoveAt(i);
		}
	}

	/// <summary>
	/// Completes boarding. A character still in the queue has no entry in Passengers, so this
	/// returns early for it.
	/// </summary>
	public virtual void AddPassengerAfterAnimation(CharacterInfo pass)
	{
		int index = GetPassIndex((obj) => obj.CharInfo.GO == pass.GO);
		if (index == -1)
			return;

		Passengers[index].InVeh = true;

		// The next boarding always clears needReturnAI, but only a non-player boarding schedules
		// returnAI.
		if(needReturnAI && pass.GO == Player.Info.GO)
			needReturnAI = false;

		if(needReturnAI && pass.GO != Player.Info.GO)
		{
			needReturnAI = false;
			StartCoroutine(returnAI());
		}

		// родительский объект для пассажира
		interfacePass.PassengersLand(pass, thisVehInfo, Passengers[index].Seat);
	}

	/// <summary>
	/// After 4 seconds this turns the traffic AI and navigation back on and restarts the path,
	/// provided the vehicle has a GroundVehicle.
	/// </summary>
	IEnumerator returnAI()
	{
		yield return new WaitForSeconds(4);

		GroundVehicle gVeh = thisVehInfo.GO.GetComponent<GroundVehicle>();
		if (gVeh != null)
		{
			gVeh.AI.enabled = true;
			gVeh.Navigation.enabled = true;
			gVeh.AI.ResetPath();
		}
	}
	#endregion

	#region Remove Passengers
	/// <summary>
	/// A listed passenger is removed, placed at pos and the call returns true. An unlisted one
	/// still runs the exit logic at its own position, and the call returns false.
	/// </summary>
	public bool RemovePassenger(CharacterInfo pass, Vector3 pos, MotoVisualRemove mvr = MotoVisualRemove.Force)
	{
		int passIndex = GetPassIndex((obj) => obj.CharInfo == pass);

		if (passIndex != -1)
		{
			ListRemovePass(passIndex);
			LogicRemovePassenger(pass, pos, mvr);
			return true;
		}
		else
		{
			LogicRemovePassenger(pass, pass.transform.position, mvr);
		}
		return false;
	}

	public bool RemovePassenger(GameObject pass, Vector3 pos, MotoVisualRemove mvr = MotoVisualRemove.Force)
	{
		var ci = pass.GetComponent<CharacterInfo>();
		return RemovePassenger(ci, pos, mvr);
	}

	private void LogicRemovePassenger(CharacterInfo pass, Vector3 pos, MotoVisualRemove mvr)
	{
		// The height of pos is replaced by the vehicle's, so only x and z from the caller matter.
		pos.y = thisVehInfo.TF.position.y;

		// родительский объект для пассажира
		interfacePass.PassengersOut(pass, thisVehInfo);

		// On motorcycles, Standart and Fall play the dismount coroutine, Force drops the rider at
		// pos with zero rotation, and StayStill keeps the rider's current transform. Cars always
		// force the rider out at pos. Other types only get PassengersOut.
		switch (thisVehInfo.VehicleType)
		{
			case CategoryVehicle.MOTORCYCLE:
				switch (mvr)
				{
					case MotoVisualRemove.Standart:
					case MotoVisualRemove.Fall:
						pass.GetCarControl.motoVisCor =
							StartCoroutine(pass.GetCarControl.VisualRemoveOnMoto(pos, thisVehInfo, mvr));
						break;
					case MotoVisualRemove.Force:
						pass.GetCarControl.VehicleForceOut(pos, TransUtil.RotZero);
						break;
					case MotoVisualRemove.StayStill:
						pass.GetCarControl.VehicleForceOut(pass.TF.position, pass.TF.rotation);
						break;
				}
				break;
			case CategoryVehicle.CAR:

				pass.GetCarControl.VehicleForceOut(pos, TransUtil.RotZero);
				break;
		}
	}
	#endregion

	#region

	public bool IsPassenger(GameObject passenger)
	{
		int passIndex = GetPassIndex((obj) => obj.CharInfo.GO == passenger);
		return passIndex != -1;
	}

	public bool PlayerIsPassenger()
	{
		int passIndex = GetPassIndex((obj) => obj.CharInfo.GO == Player.Info.GO);
		return passIndex != -1;
	}

	public bool IsAnyPassenger()
	{
		for (int i = Passengers.Count - 1; i >= 0; i--)
		{
			if (Passengers[i].InVeh)
				return true;
		}
		return false;
	}

	#endregion

	/// <summary>
	/// An empty vehicle never needs a drop. Otherwise a drop is needed when ci is the player or the
	/// player is already aboard.
	/// </summary>
	public bool NeedDrop(CharacterInfo ci)
	{
		if (Passengers.Count > 0)
		{
			if (ci.GO == Player.Info.GO)
				return true;

			for (int i = Passengers.Count - 1; i >= 0; i--)
			{
				if (Passengers[i].CharInfo.GO == Player.Info.GO)
				{
					return true;
				}
			}
		}
		return false;
	}

	#region Methods for List
	protected int GetPassIndex(Predicate<PassInfo> pred)
	{
		return Passengers.FindIndex(pred);
	}

	public class PassInfo
	{
		public CharacterInfo CharInfo;
		public int Seat;
		public bool InVeh;

		public PassInfo(CharacterInfo charInfo, int seat, bool inVeh)
		{
			this.CharInfo = charInfo;
			this.Seat = seat;
			this.InVeh = inVeh;
		}
	}

	#endregion

	/// <summary>
	/// Expects this vehicle's GroundVehDetails to be a MotoDetails. Does nothing when seat 0 is
	/// empty.
	/// </summary>
	public void SetLegOnGround(bool toGround)
	{
		if (Passengers.Count > 0)
		{
			int passIndex = GetPassIndex((obj) => obj.Seat == 0);
			if (passIndex < 0)
				return;

			var moto = thisVehInfo.GO.GetComponent<GroundVehDetails>() as MotoDetails;
			var ikCtrl = Passengers[passIndex].CharInfo.IK;
			ikCtrl.Local.leftFoot.DirectionIK = toGround;
			ikCtrl.Local.leftFoot.SetPosAndRot(moto.IKPointLeg, true, 0.7f, 1f);// переместится на поинт
		}
	}

	public GameObject GetDriver()
	{
		PassInfo p = null;

		p = Passengers.Find((obj) => obj.Seat == 0);

		return p == null ? null : p.CharInfo.GO;
	}

	/// <summary>
	/// Stops navigation and traffic AI and returns true only when pass sits in seat 0. Any other
	/// passenger, or someone not aboard, gives false.
	/// </summary>
	public bool KillTheDriver(GameObject pass)
	{
		int passIndex = GetPassIndex((obj) => obj.CharInfo.GO == pass);
		if (passIndex == -1)
			return false;

		if (Passengers[passIndex].Seat == 0)
		{
			GetComponent<TSNavigation>().enabled = false;
			GetComponent<TSTrafficAI>().TurnOff();
			return true;
		}
		return false;
	}
}
