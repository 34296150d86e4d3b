/*
 * Drives a character's approach to, entry into and exit from vehicles through a mode-based state
 * machine that also switches this component's Update on and off. In Detect mode, Update runs a
 * sphere overlap on two vehicle layers every TimeBetweenDetect seconds and keeps the nearest
 * vehicle that allows seating as the target. SeatInVehicle then asks that vehicle for an entrance,
 * and the character's AI walks there in SeatProcess mode. Reaching the entrance runs
 * EndSeatInVehicle, which adds the character as a passenger; AI stops, falls, deaths or drifting
 * too far raise BrakeSeat instead. Motorcycles use coroutines to animate mounting and dismounting,
 * and the overlap buffer and layer mask are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class VisualGetInCar : MonoBehaviour
{
	/// <summary>
	/// Raised from OnBrakeSeat whenever an approach or seating attempt is abandoned.
	/// </summary>
	public event Action BrakeSeat;
	/// <summary>
	/// Raised by EndSeatInVehicle with the vehicle just boarded, before EndSeat.
	/// </summary>
	public event Action<VehicleInfo> InVehicle;
	/// <summary>
	/// Raised by GetOutOfVehicle with the vehicle just left, and only when that vehicle's ExitPass
	/// accepted the exit.
	/// </summary>
	public event Action<VehicleInfo> OutVehicle;
	public event Action EndSeat;
	/// <summary>
	/// Raised by SetTarget whenever the target changes or is cleared, so the argument may be null.
	/// </summary>
	public event Action<VehicleInfo> SetVehicle;
	private const float defaultTimeSeat = 1f;
	private const float defaultRadius = 2f;
	/// <summary>
	/// Squared distance past which an approach is abandoned. Zero or less turns the check off.
	/// While crashReturnInVeh is set, the limit is five times larger, so 100 becomes 500, about
	/// 22.4 units.
	/// </summary>
	[Range(-1f, 3.4028235E+38f)]
	public float SquareDistanceToBrake = 100f;
	[Range(1f, 3.4028235E+38f)]
	public float DetectRadius = 2f;
	/// <summary>
	/// Seconds between overlap queries in Detect mode; the Seat modes use a fixed one-second
	/// interval instead.
	/// </summary>
	[Range(0.0f, 2f)]
	public float TimeBetweenDetect = 0.5f;
	/// <summary>
	/// When set, widens the abandon distance and makes OnBrakeSeat tell an NPC_HumanAI_Controller
	/// to exit its car; both EndSeatInVehicle and OnBrakeSeat clear it.
	/// </summary>
	[HideInInspector]
	public bool crashReturnInVeh;
	private GetVehicleMode mode;
	private Transform seatTarget;
	private CharacterInfo characterInfo;
	/// <summary>
	/// Countdown shared by Detect polling and the Seat distance check; entering Detect or
	/// SeatProcess resets it.
	/// </summary>
	private float detectTime;
	private VehicleInfo curVeh;
	private VehicleInfo targetVeh;
	private bool isTargetVeh;
	private bool CharInVeh;
	/// <summary>
	/// Running dismount coroutine; the death handlers stop it when it is non-null.
	/// </summary>
	public Coroutine motoVisCor;
	public Transform Hips;
	private const int countClds = 20;
	private static bool isInitHack = false;
	private static int vehLayer1;
	private static int vehLayer2;
	private static int detectVehMask;
	/// <summary>
	/// Fixed 20-slot buffer for OverlapSphereNonAlloc, so at most 20 colliders are examined per
	/// query.
	/// </summary>
	private static Collider[] cldrs = null;
	/// <summary>
	/// Leaving SeatProcess always unhooks the AI and death subscriptions first. Entering None
	/// disables Update and clears the target. Detect enables Update with an immediate first query,
	/// SeatProcess starts the AI walk, and any other mode only stores the value.
	/// </summary>
	public GetVehicleMode Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			if (this.mode == value)
			{
				return;
			}
			GetVehicleMode mode = this.mode;
			if (mode == GetVehicleMode.SeatProcess)
			{
				this.DeactiveSeatVehicle();
			}
			this.mode = value;
			switch (value)
			{
				case GetVehicleMode.None:
					{
						base.enabled = false;
						// The vehicle icon is hidden only for the player, and only while the
						// player is not sitting in a vehicle.
						if (this.characterInfo.GO == Player.Info.GO && !this.CharInVeh)
						{
							PlayerController.I.VehicleControl.VehicleIconSetActive(false);
						}
						this.targetVeh = null;
						return;
					}
				case GetVehicleMode.Detect:
					{
						base.enabled = true;
						this.detectTime = 0f;
						return;
					}
				case GetVehicleMode.Seat:
					{
						break;
					}
				case GetVehicleMode.SeatProcess:
					{
						this.ActiveSeatVehicle();
						return;
					}
				default:
					{
						return;
					}
			}
		}
	}
	public bool CharInVehicle
	{
		get
		{
			return this.CharInVeh;
		}
		set
		{
			this.CharInVeh = value;
		}
	}
	public VisualGetInCar()
	{
	}

	/// <summary>
	/// Ignored while seated, so polling never starts from inside a vehicle.
	/// </summary>
	public void BeginDetectVehicle()
	{
		if (this.CharInVeh)
		{
			return;
		}
		this.Mode = GetVehicleMode.Detect;
	}

	/// <summary>
	/// Undoes every subscription made by ActiveSeatVehicle; the vehicle's death event is unhooked
	/// only while a target still exists.
	/// </summary>
	private void DeactiveSeatVehicle()
	{
		base.enabled = false;
		this.characterInfo.AI.WasReachedTarget -= new Action(this.OnEndSeat);
		this.characterInfo.AI.WasStopped -= new Action(this.OnBrakeSeat);
		this.characterInfo.AI.WasDeactive -= new Action(this.OnBrakeSeat);
		this.characterInfo.MoveControl.WasFall -= new Action(this.OnBrakeSeat);
		this.characterInfo.LifeControl.EmptyDeath -= new Action(this.OnDeathAny);
		if (this.targetVeh != null)
		{
			this.targetVeh.LifeControlVehicle.EmptyDeath -= new Action(this.OnDeathAny);
		}
		if (this.characterInfo.AI.isActiveAndEnabled)
		{
			this.characterInfo.AI.Stop();
		}
	}

	public void DisableDetect()
	{
		this.Mode = GetVehicleMode.None;
	}

	/// <summary>
	/// Subscribed in Awake to the character's own death. On a motorcycle while seated, it either
	/// lets the vehicle kill the driver and kick all passengers, or drops the body off with a Fall
	/// exit. Either way it returns without breaking the seat. In every other case it abandons the
	/// approach and forces an exit.
	/// </summary>
	private void EventsAfterDeath()
	{
		if (this.motoVisCor != null)
		{
			base.StopCoroutine(this.motoVisCor);
		}
		if (this.characterInfo.Anim.isMatchingTarget)
		{
			this.characterInfo.Anim.InterruptMatchTarget(false);
		}
		this.characterInfo.IK.Local.ActiveAll(false);
		this.characterInfo.MoveControl.Parameters.DisableRotation = false;
		if (this.curVeh != null)
		{
			CategoryVehicle vehicleType = this.curVeh.VehicleType;
			if (vehicleType == CategoryVehicle.MOTORCYCLE)
			{
				if (this.CharInVeh)
				{
					if (this.curVeh.DetailsVehicle.KillTheDriver(base.gameObject))
					{
						this.curVeh.GetComponent<VehicleDetails>().KickAllPassengers(false, false);
					}
					else
					{
						this.GetOutOfVehicle(MotoVisualRemove.Fall, false);
					}
				}
				return;
			}
		}
		this.OnBrakeSeat();
		this.GetOutOfVehicle(MotoVisualRemove.Force, true);
	}

	public void ForceGetOutOfVehicle()
	{
		this.GetOutOfVehicle(MotoVisualRemove.Standart, true);
	}

	/// <summary>
	/// Skips the walk and boards the target at once through EndSeatInVehicle with force set.
	/// Returns false when already seated, when there is no target, or when the vehicle blocks
	/// seating.
	/// </summary>
	public bool ForceSeatInVehicle(VehicleInfo veh = null)
	{
		if (this.CharInVeh)
		{
			return false;
		}
		if (veh != null)
		{
			this.SetTarget(veh);
		}
		if (this.targetVeh == null || this.targetVeh.DetailsVehicle.BlockSeat)
		{
			return false;
		}
		bool result = this.EndSeatInVehicle(true);
		return result;
	}

	/// <summary>
	/// Requires seatTarget and targetVeh, which SeatInVehicle sets before switching modes. A
	/// detectTime of 1 delays the first distance check by one second. Reaching the entrance
	/// completes the seat, while a stop, deactivation, fall or death of either party aborts it.
	/// </summary>
	private void ActiveSeatVehicle()
	{
		base.enabled = true;
		this.characterInfo.AI.Active(true);
		this.characterInfo.AI.SetTarget(this.seatTarget);
		this.detectTime = 1f;
		this.characterInfo.AI.WasReachedTarget += new Action(this.OnEndSeat);
		this.characterInfo.AI.WasStopped += new Action(this.OnBrakeSeat);
		this.characterInfo.AI.WasDeactive += new Action(this.OnBrakeSeat);
		this.characterInfo.MoveControl.WasFall += new Action(this.OnBrakeSeat);
		this.characterInfo.LifeControl.EmptyDeath += new Action(this.OnDeathAny);
		this.targetVeh.LifeControlVehicle.EmptyDeath += new Action(this.OnDeathAny);
	}

	/// <summary>
	/// Falling stops detection. Getting up restarts it and also runs one query at once, so a target
	/// exists without waiting for Update. Update starts disabled until a mode enables it.
	/// </summary>
	private void Awake()
	{
		this.characterInfo = base.GetComponent<CharacterInfo>();
		this.characterInfo.LifeControl.EmptyDeath += new Action(this.EventsAfterDeath);
		this.characterInfo.MoveControl.WasFall += new Action(this.DisableDetect);
		this.characterInfo.MoveControl.WasGetUp += new Action(this.BeginDetectVehicle);
		this.characterInfo.MoveControl.WasGetUp += new Action(this.DetectingVehicle);
		if (!VisualGetInCar.isInitHack)
		{
			this.InitHack();
		}
		base.enabled = false;
	}

	private void Update()
	{
		if (this.mode == GetVehicleMode.Detect)
		{
			// With TimeBetweenDetect at 0.5, a query runs on the first frame and then about every
			// half second.
			if (this.detectTime <= 0f)
			{
				this.detectTime = this.TimeBetweenDetect;
				this.DetectingVehicle();
			}
			else
			{
				this.detectTime -= TimeManager.TimeDeltaTime;
			}
		}
		else if (this.mode == GetVehicleMode.Seat || this.mode == GetVehicleMode.SeatProcess)
		{
			// The target can vanish mid-approach, for example when a new query finds nothing; that
			// abandons the seat.
			if (this.targetVeh == null)
			{
				this.OnBrakeSeat();
				return;
			}
			if (this.detectTime <= 0f)
			{
				this.detectTime = 1f;
				Vector3 charPos = this.characterInfo.TF.position;
				Vector3 vehPos = this.targetVeh.TF.position;
				float sqrDist = (charPos.x - vehPos.x) * (charPos.x - vehPos.x) + (charPos.y - vehPos.y) * (charPos.y - vehPos.y) + (charPos.z - vehPos.z) * (charPos.z - vehPos.z);
				// With a limit of 100, a vehicle 11 units away (121 squared) breaks the approach,
				// unless crashReturnInVeh raises the limit to 500.
				if (this.SquareDistanceToBrake > 0f && ((!this.crashReturnInVeh && sqrDist > this.SquareDistanceToBrake) || (this.crashReturnInVeh && sqrDist > this.SquareDistanceToBrake * 5f)) || this.targetVeh == null)
				{
					this.OnBrakeSeat();
				}
			}
			else
			{
				this.detectTime -= TimeManager.TimeDeltaTime;
			}
		}
		else if (this.mode == default(GetVehicleMode))
		{
			base.enabled = false;
		}
	}

	/// <summary>
	/// Handles death of the character or of the target vehicle during an approach. It stops the
	/// dismount coroutine, ends target matching, turns off local IK and restores rotation before
	/// aborting.
	/// </summary>
	private void OnDeathAny()
	{
		if (this.motoVisCor != null)
		{
			base.StopCoroutine(this.motoVisCor);
		}
		if (this.characterInfo.Anim.isMatchingTarget)
		{
			this.characterInfo.Anim.InterruptMatchTarget(false);
		}
		this.characterInfo.IK.Local.ActiveAll(false);
		this.characterInfo.MoveControl.Parameters.DisableRotation = false;
		this.OnBrakeSeat();
	}

	/// <summary>
	/// Switching to None first runs DeactiveSeatVehicle during SeatProcess, so BrakeSeat listeners
	/// see the handlers removed and the target cleared.
	/// </summary>
	private void OnBrakeSeat()
	{
		this.Mode = GetVehicleMode.None;
		if (this.crashReturnInVeh)
		{
			this.crashReturnInVeh = false;
			NPC_HumanAI_Controller component = base.gameObject.GetComponent<NPC_HumanAI_Controller>();
			if (component != null)
			{
				component.NPC_ExitFromCar();
			}
		}
		if (this.BrakeSeat != null)
		{
			this.BrakeSeat();
		}
	}

	private void OnDestroy()
	{
		base.StopAllCoroutines();
	}

	/// <summary>
	/// Called when the AI reaches the entrance. Whether or not boarding succeeds, the mode ends as
	/// None, which disables Update and clears targetVeh, while curVeh keeps any boarded vehicle.
	/// </summary>
	private void OnEndSeat()
	{
		this.EndSeatInVehicle(false);
		this.Mode = GetVehicleMode.None;
	}

	/// <summary>
	/// Builds the shared buffer and the mask combining layers 29 and 30 that DetectingVehicle
	/// queries.
	/// </summary>
	private void InitHack()
	{
		VisualGetInCar.cldrs = new Collider[20];
		VisualGetInCar.vehLayer1 = 29;
		VisualGetInCar.vehLayer2 = 30;
		VisualGetInCar.detectVehMask = 1 << VisualGetInCar.vehLayer1 | 1 << VisualGetInCar.vehLayer2;
	}

	/// <summary>
	/// Keeps the closest hit, by squared distance between transform positions, whose own GameObject
	/// has a VehicleInfo that allows seating. The result goes to SetTarget, and with no qualifying
	/// hit the target becomes null.
	/// </summary>
	private void DetectingVehicle()
	{
		VehicleInfo candidate;
		VehicleInfo nearest = null;
		Vector3 position = this.characterInfo.TF.position;
		int count = Physics.OverlapSphereNonAlloc(position, this.DetectRadius, VisualGetInCar.cldrs, VisualGetInCar.detectVehMask, QueryTriggerInteraction.Ignore);
		if (count > 0)
		{
			float minSqrDist = 3.40282347E+38f;
			for (int i = count - 1; i >= 0; i--)
			{
				candidate = VisualGetInCar.cldrs[i].GetComponent<VehicleInfo>();
				if (! (candidate == null) && !candidate.DetailsVehicle.BlockSeat)
				{
					Vector3 vehPos = candidate.TF.position;
					float sqrDist = (position.x - vehPos.x) * (position.x - vehPos.x) + (position.y - vehPos.y) * (position.y - vehPos.y) + (position.z - vehPos.z) * (position.z - vehPos.z);
					if (sqrDist < minSqrDist)
					{
						minSqrDist = sqrDist;
						nearest = candidate;
					}
				}
			}
		}
		this.SetTarget(nearest);
	}

	/// <summary>
	/// Applies a change only when the vehicle differs or is null, so null always re-fires
	/// SetVehicle while a repeated vehicle is ignored. A new target's NavMeshObstacle gets
	/// carveOnlyStationary turned off; EndSeatInVehicle turns it back on when boarding.
	/// </summary>
	private void SetTarget(VehicleInfo newVeh)
	{
		bool isTarget = this.isTargetVeh;
		if (newVeh == null && isTarget)
		{
			isTarget = false;
		}
		if (this.isTargetVeh != isTarget || newVeh != this.targetVeh || newVeh == null)
		{
			this.isTargetVeh = isTarget;
			this.targetVeh = newVeh;
			if (this.targetVeh != null)
			{
				NavMeshObstacle obstacle = this.targetVeh.GetComponent<NavMeshObstacle>();
				if (obstacle != null)
				{
					obstacle.carveOnlyStationary = false;
				}
			}
			if (this.SetVehicle != null)
			{
				this.SetVehicle(this.targetVeh);
			}
		}
	}

	/// <summary>
	/// Animates leaving a motorcycle toward pos. Standart plays the dismount for the side and faces
	/// the bike, and Fall puts the character into a physics fall. Any other value teleports through
	/// VehicleForceOut and ends. side is 0 when pos lies at or left of the vehicle's local centre
	/// (x &lt;= 0), otherwise 1.
	/// </summary>
	public IEnumerator VisualRemoveOnMoto(Vector3 pos, VehicleInfo veh, MotoVisualRemove mvr = MotoVisualRemove.Force)
	{
		Vector3 vehPos = veh.TF.position;
		Quaternion rot = TransUtil.RotZero;
		int typePass = 0;
		int command = 1;
		int side = (veh.TF.InverseTransformPoint(pos).x <= 0f ? 0 : 1);
		MotoVisualRemove motoVisualRemove = mvr;
		if (motoVisualRemove == MotoVisualRemove.Standart)
		{
			this.characterInfo.Anim.CrossFadeInFixedTime(CharAnimHashes.Moto_Sitting[side, typePass, command], 0f, 0);
			rot = Quaternion.Euler(0f, Quaternion.LookRotation(vehPos - pos).eulerAngles.y, 0f);
		}
		else if (motoVisualRemove == MotoVisualRemove.Fall)
		{
			this.characterInfo.MoveControl.SetFallState(CharacterFallState.Fall);
			this.characterInfo.RB.isKinematic = false;
			veh.DetailsVehicle.SetIgnoreCollider(this.characterInfo.CLD, false);
		}
		else
		{
			this.VehicleForceOut(pos, TransUtil.RotZero);
			yield break;
		}
		this.characterInfo.MoveControl.Parameters.DisableRotation = true;
		yield return null;
		this.Mode = GetVehicleMode.StandUpProcess;
		if (this.characterInfo.GO == Player.Info.GO)
		{
			PlayerController.I.VehicleControl.VehicleIconSetActive(false);
		}
		// Matches the root to pos and rot between normalized times 0.3 and 0.8 of the current
		// clip.
		this.characterInfo.Anim.MatchTarget(pos, rot, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1f), 0.3f, 0.8f);
		// Clip length is divided by the absolute state speed, with zero treated as 1; a 1.2 s clip
		// at speed -2 lasts 0.6 s.
		float speed = this.characterInfo.Anim.GetCurrentAnimatorStateInfo(0).speed;
		if (speed == 0f)
		{
			speed = 1f;
		}
		if (speed < 0f)
		{
			speed = -speed;
		}
		float length = this.characterInfo.Anim.GetCurrentAnimatorClipInfo(0)[0].clip.length / speed;
		if (mvr == MotoVisualRemove.Standart)
		{
			float timer = length;
			do
			{
				timer -= TimeManager.TimeDeltaTime;
				// If the bike moves more than 0.1 units during a standard dismount, matching is
				// cancelled and the coroutine restarts itself in Fall mode.
				if ((vehPos - veh.TF.position).magnitude > 0.1f)
				{
					this.characterInfo.Anim.InterruptMatchTarget(false);
					this.motoVisCor = base.StartCoroutine(this.VisualRemoveOnMoto(pos, veh, MotoVisualRemove.Fall));
					yield break;
				}
				else
				{
					yield return null;
				}
			}
			while (timer > 0f);
		}
		else
		{
			yield return new WaitForSeconds(length);
		}
		// Standart ends back in Detect mode with physics on and the character upright. Fall waits
		// a random 1 to 2 seconds before levelling the rotation.
		if (mvr == MotoVisualRemove.Standart)
		{
			this.characterInfo.RB.isKinematic = false;
			veh.DetailsVehicle.SetIgnoreCollider(this.characterInfo.CLD, false);
			this.Mode = GetVehicleMode.Detect;
			this.characterInfo.MoveControl.Parameters.DisableRotation = false;
			this.characterInfo.TF.rotation = Quaternion.Euler(0f, this.characterInfo.TF.rotation.eulerAngles.y, 0f);
			if (base.gameObject == Player.Info.GO)
			{
				PlayerController.I.VehicleControl.VehicleIconSetActive(true);
			}
			UnityEngine.Debug.LogError("ebala");
			yield break;
		}
		else
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
			this.characterInfo.TF.rotation = Quaternion.Euler(0f, this.characterInfo.TF.rotation.eulerAngles.y, 0f);
			this.characterInfo.MoveControl.Parameters.DisableRotation = false;
		}
	}

	/// <summary>
	/// Starts the walk to a seat, and a different vehicle given during another SeatProcess cancels
	/// that approach first. Returns true only when an entrance was found and the mode reached
	/// SeatProcess. Returns false when already seated, when there is no target, when seating is
	/// blocked, when already in Seat mode, or when there is no entrance.
	/// </summary>
	public bool SeatInVehicle(VehicleInfo veh = null)
	{
		if (this.CharInVeh)
		{
			return false;
		}
		else
		{
			if (veh != null)
			{
				if (this.mode == GetVehicleMode.SeatProcess && veh != this.targetVeh)
				{
					this.Mode = GetVehicleMode.None;
				}
				this.SetTarget(veh);
			}
			if (this.targetVeh == null)
			{
				return false;
			}
			else
			{
				if (this.targetVeh.DetailsVehicle.BlockSeat)
				{
					return false;
				}
				if (this.mode != GetVehicleMode.Seat)
				{
					if (this.targetVeh == null)
					{
						return false;
					}
					else
					{
						if (!this.targetVeh.DetailsVehicle.TryGetEntrance(this.characterInfo.TF, out this.seatTarget))
						{
							return false;
						}
						else
						{
							this.Mode = GetVehicleMode.SeatProcess;
							return this.mode == GetVehicleMode.SeatProcess;
						}
					}
				}
				else
				{
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Has an effect only during Seat or SeatProcess.
	/// </summary>
	public void StopSeatInVehicle()
	{
		if (this.mode == GetVehicleMode.Seat || this.mode == GetVehicleMode.SeatProcess)
		{
			this.OnBrakeSeat();
		}
	}

	/// <summary>
	/// Animates mounting a motorcycle; seat 0 uses SeatF and any other number uses SeatR. force
	/// snaps the hips onto the seat in one frame. Otherwise the character turns for 0.2 s, waits
	/// for a fallen bike to be righted, and plays a drop animation if others are queued. It then
	/// blends toward the seat and parents to it partway through.
	/// </summary>
	public IEnumerator VisualSeatOnMoto(VehicleInfo veh, int seatN, bool force = false)
	{
		yield return null;
		if (base.gameObject == Player.Info.GO && !force)
		{
			PlayerController.I.VehicleControl.VehicleIconSetActive(false);
			MonoSingleton<UIGamePanel>.I.CarUI(false);
		}
		GroundVehicle groundVeh = veh.GetComponent<GroundVehicle>();
		MotoDetails details = groundVeh.Details as MotoDetails;
		groundVeh.Details.SetIgnoreCollider(this.characterInfo.CLD, true);
		this.characterInfo.RB.isKinematic = true;
		int typePass = (seatN == 0 ? 0 : 1);
		int command = 0;
		if (force)
		{
			this.characterInfo.Anim.CrossFadeInFixedTime(CharAnimHashes.Moto_Sit[typePass], 0f, 0);
			AnimatorCullingMode animatorCullingMode = this.characterInfo.Anim.cullingMode;
			this.characterInfo.Anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			// Update(0) applies the sitting pose at once, with culling forced off, so the hips
			// position is current before aligning it.
			this.characterInfo.Anim.Update(0f);
			this.characterInfo.TF.localRotation = TransUtil.RotZero;
			CharacterInfo charInfo = this.characterInfo;
			// Shifts the root by the hips-to-seat offset so the hips land on the seat.
			charInfo.TF.position = charInfo.TF.position - this.Hips.position + (seatN == 0 ? details.SeatF.position : details.SeatR.position);
			this.characterInfo.Anim.cullingMode = animatorCullingMode;
			yield break;
		}
		else
		{
			Vector3 seatF = (seatN == 0 ? details.SeatF.position : details.SeatR.position);
			Vector3 offset = TransUtil.V3Zero;
			float offsetX = offset.x;
			Vector3 localSeat = veh.TF.InverseTransformPoint(seatF);
			offset.x = offsetX + localSeat.x;
			seatF = seatF - this.Hips.localPosition + veh.TF.position - veh.TF.TransformPoint(offset);
			float timer = 0f;
			Vector3 startPos = this.characterInfo.TF.position;
			Quaternion startRot = this.characterInfo.TF.rotation;
			Vector3 eulerAngles = veh.TF.rotation.eulerAngles;
			int side = (veh.TF.InverseTransformPoint(this.characterInfo.TF.position).x <= 0f ? 0 : 1);
			float turnSpeed = 5f;
			float stepLength = 0f;
			Vector3 turnEuler = veh.TF.rotation.eulerAngles;
			float baseY = turnEuler.y;
			float sideAngle = (side == 0 ? 0f : -180f);
			turnEuler.y = baseY + sideAngle;
			Quaternion turnRot = Quaternion.Euler(turnEuler);
			do
			{
				timer += TimeManager.TimeDeltaTime;
				if (timer > 0.2f)
				{
					timer = 0.2f;
				}
				// turnSpeed 5 times the 0.2 s cap reaches 1, so the turn completes when the timer
				// caps.
				this.characterInfo.TF.rotation = Quaternion.Lerp(startRot, turnRot, timer * turnSpeed);
				yield return null;
			}
			while (timer < 0.2f);
			if (groundVeh.linkToController.GetFall())
			{
				if (base.gameObject != Player.Info.GO)
				{
					timer = 0f;
				}
				groundVeh.linkToController.AlignMoto();
				do
				{
					yield return null;
				}
				while (groundVeh.linkToController.GetFall());
			}
			Quaternion seatRot = Quaternion.Euler(eulerAngles.x, eulerAngles.y, groundVeh.linkToController.GetChassis().transform.rotation.eulerAngles.z);
			seatRot = groundVeh.linkToController.GetChassis().transform.rotation;
			startRot = this.characterInfo.TF.rotation;
			Vector3 vehStartPos = veh.TF.position;
			// With others queued, the drop animation plays and all passengers are kicked once,
			// after 0.8 s.
			if (veh.DetailsVehicle.IsAnyInQueue())
			{
				this.characterInfo.Anim.CrossFadeInFixedTime(CharAnimHashes.Moto_Drop, 0f);
				yield return null;
				stepLength = this.characterInfo.Anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;
				timer = 0f;
				bool kicked = false;
				do
				{
					timer += TimeManager.TimeDeltaTime;
					if (timer > 0.8f && !kicked)
					{
						kicked = true;
						groundVeh.Details.KickAllPassengers(false, false);
					}
					yield return null;
				}
				while (timer < stepLength);
			}
			bool loop = true;
			this.characterInfo.Anim.CrossFadeInFixedTime(CharAnimHashes.Moto_Sitting[side, typePass, command], 0f, 0);
			yield return null;
			float speed = this.characterInfo.Anim.GetCurrentAnimatorStateInfo(0).speed;
			if (speed == 0f)
			{
				speed = 1f;
			}
			if (speed < 0f)
			{
				speed = -speed;
			}
			stepLength = this.characterInfo.Anim.GetCurrentAnimatorClipInfo(0)[0].clip.length / speed;
			float elapsed = 0f;
			float rate = 1.5f / stepLength;
			float elapsedAfterParent = 0f;
			float remainTime = 0f;
			bool parented = false;
			Transform hips = this.Hips;
			do
			{
				elapsed += TimeManager.TimeDeltaTime;
				// Parenting happens when elapsed times rate passes 0.5. With a 3 s clip, rate is
				// 0.5, so it happens at 1 s. rate then becomes 5 divided by 1.9, about 2.63, so
				// the remaining blend takes about 0.38 s.
				if (!parented && elapsed * rate > 0.5f)
				{
					parented = true;
					this.characterInfo.TF.parent = (seatN == 0 ? details.SeatF : details.SeatR);
					this.characterInfo.TF.localRotation = TransUtil.RotZero;
					startPos = this.characterInfo.TF.position;
					seatF = hips.localPosition * -1f;
					remainTime = stepLength - elapsed - 0.1f;
					rate = 1f / remainTime * 5f;
				}
				if (!parented)
				{
					this.characterInfo.TF.rotation = Quaternion.Lerp(startRot, seatRot, elapsed * rate);
					seatF = (seatN == 0 ? details.SeatF.position : details.SeatR.position) + this.characterInfo.TF.position - hips.position;
					this.characterInfo.TF.position = Vector3.Lerp(startPos, seatF, elapsed * rate);
					this.characterInfo.Anim.Update(0f);
				}
				else
				{
					elapsedAfterParent += TimeManager.TimeDeltaTime;
					seatF = -this.Hips.position + (seatN == 0 ? details.SeatF.position : details.SeatR.position) + this.characterInfo.TF.position;
					this.characterInfo.TF.position = Vector3.Lerp(startPos, seatF, elapsedAfterParent * rate);
				}
				yield return null;
				// A bike moving more than 0.1 units aborts the mount: collisions and physics
				// return, the seat attempt is broken, and the character exits with a Fall.
				if (Vector3.Distance(vehStartPos, veh.TF.position) > 0.1f)
				{
					groundVeh.Details.SetIgnoreCollider(this.characterInfo.CLD, false);
					this.characterInfo.RB.isKinematic = false;
					loop = false;
					this.characterInfo.Anim.InterruptMatchTarget(false);
					this.Mode = GetVehicleMode.Seat;
					this.OnBrakeSeat();
					this.GetOutOfVehicle(MotoVisualRemove.Fall, true);
					yield break;
				}
				else if (elapsed >= stepLength - 0.1f)
				{
					loop = false;
					break;
				}
			}
			while (loop);
			// On completion the hips are snapped to the seat and the vehicle registers the
			// passenger after the animation.
			this.Mode = GetVehicleMode.Seat;
			this.characterInfo.Anim.Update(0f);
			CharacterInfo characterInfo = this.characterInfo;
			characterInfo.TF.position = characterInfo.TF.position - this.Hips.position + (seatN == 0 ? details.SeatF.position : details.SeatR.position);
			veh.DetailsVehicle.AddPassengerAfterAnimation(this.characterInfo);
			if (base.gameObject == Player.Info.GO)
			{
				PlayerController.I.VehicleControl.VehicleIconSetActive(true);
				MonoSingleton<UIGamePanel>.I.CarUI(true);
			}
		}
	}

	/// <summary>
	/// Restores carving, resets the weapon, completes the combat transition and clears any fall
	/// before asking the vehicle to add the passenger. On refusal it returns false with no seated
	/// state set. On success curVeh takes the vehicle, the mode becomes Seat, and InVehicle then
	/// EndSeat fire.
	/// </summary>
	private bool EndSeatInVehicle(bool force = false)
	{
		if (this.targetVeh == null)
		{
			return false;
		}
		this.crashReturnInVeh = false;
		NavMeshObstacle obstacle = this.targetVeh.GetComponent<NavMeshObstacle>();
		if (obstacle != null)
		{
			obstacle.carveOnlyStationary = true;
		}
		if (this.characterInfo.Inventory != null)
		{
			this.characterInfo.Inventory.Weapons.SetDefaultWeapon();
		}
		this.characterInfo.CombatControl.Transition.Complete();
		if (this.characterInfo.MoveControl.IsFallState)
		{
			this.characterInfo.MoveControl.SetFallState(CharacterFallState.None);
		}
		VehicleInfo target = this.targetVeh;
		if (this.targetVeh == null || !this.targetVeh.DetailsVehicle.AddPassenger(this.characterInfo.GO, force))
		{
			return false;
		}
		this.targetVeh = target;
		this.curVeh = this.targetVeh;
		this.CharInVeh = true;
		this.Mode = GetVehicleMode.Seat;
		if (this.InVehicle != null)
		{
			this.InVehicle(this.curVeh);
		}
		if (this.EndSeat != null)
		{
			this.EndSeat();
		}
		return true;
	}

	/// <summary>
	/// When ExitPass accepts, the character is unparented, curVeh is cleared and OutVehicle is
	/// raised. When it refuses, or there is no vehicle, only a seated character is unparented and
	/// marked out, and curVeh is kept.
	/// </summary>
	public void GetOutOfVehicle(MotoVisualRemove mvr = MotoVisualRemove.Standart, bool force = false)
	{
		if (this.curVeh == null || !this.curVeh.DetailsVehicle.ExitPass(this.characterInfo.GO, mvr, force))
		{
			if (this.CharInVeh)
			{
				this.CharInVeh = false;
				this.SetTarget(null);
				this.characterInfo.TF.SetParent(null, true);
			}
		}
		else
		{
			this.characterInfo.TF.SetParent(null, true);
			VehicleInfo leftVeh = this.curVeh;
			this.curVeh = null;
			this.CharInVeh = false;
			this.SetTarget(null);
			if (this.OutVehicle != null)
			{
				this.OutVehicle(leftVeh);
				return;
			}
		}
	}

	/// <summary>
	/// Teleports to pos and rot, unparents, restores physics and rotation, resumes detection and
	/// calls OnEndAnimation(5); curVeh is left unchanged.
	/// </summary>
	public void VehicleForceOut(Vector3 pos, Quaternion rot)
	{
		this.characterInfo.TF.position = pos;
		this.characterInfo.TF.rotation = rot;
		this.characterInfo.TF.SetParent(null, true);
		this.CharInVeh = false;
		this.SetTarget(null);
		if (this.characterInfo.Anim.isMatchingTarget)
		{
			this.characterInfo.Anim.InterruptMatchTarget(false);
		}
		this.characterInfo.MoveControl.Parameters.DisableRotation = false;
		this.characterInfo.RB.isKinematic = false;
		this.Mode = GetVehicleMode.Detect;
		this.characterInfo.MoveControl.OnEndAnimation(5);
	}

	public VehicleInfo GetCurrentVehicle()
	{
		return this.curVeh;
	}
}
