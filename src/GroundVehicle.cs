/*
 * Base for ground vehicles. Awake gathers the vehicle's AI, navigation, details, life and effect
 * components, and the vehicle answers hit queries with them. Range hits are absorbed with a
 * machine-gun hit effect, except on the AI's player sensor. Each frame the object moves to a
 * shared layer while it stays near level, and back to its own layer when tipped.
 */
using System;
using UnityEngine;

public class GroundVehicle : VehicleInfo, IReceiver, IRangeHitReceiver
{
	[NonSerialized]
	[HideInInspector]
	public TSTrafficAI AI;
	[NonSerialized]
	[HideInInspector]
	public TSNavigation Navigation;
	[NonSerialized]
	[HideInInspector]
	public GroundVehDetails Details;
	[NonSerialized]
	[HideInInspector]
	public VehicleLifeControl LifeControl;

	private VehicleEffectReceiver effectReceiver;
	[NonSerialized]
	[HideInInspector]
	public ILinkToController<CarInputOutputData> linkToController;

	private int defLayer;

	public IOwner Owner
	{
		get
		{
			// The owner is the driver's IOwner component, or null when nobody sits in seat 0.
			var q = Details.GetDriver();
			return q == null ? null : q.GetComponent<IOwner>();
		}
	}
	public bool CanTakeEffects { get { return true; } }
	public IMeleeHitReceiver MeleeHitReceiver { get { return null; } }
	public IRangeHitReceiver RangeHitReceiver { get { return this; } }
	public ICollisionReceiver CollisionReceiver { get { return null; } }
	public IEffectReceiver EffectReceiver { get { return effectReceiver; } }
	public bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse)
	{
		var selfGO = hit.collider.gameObject;
		// A hit on the player sensor returns false and leaves the impulse untouched.
		if (AI.playerSensor.gameObject == selfGO)
			return false;

		impulse = 0f;
		MonoSingleton<BulletHitPoolController>.I.CreateProjectileHitEffect(CauldProjectile.MachineGun, ref hit, ref dir);
		return true;
	}

	protected override void Awake()
	{
		base.Awake();

		Details = GetComponent<GroundVehDetails>();
		LifeControl = GetComponent<VehicleLifeControl>();
		AI = GetComponent<TSTrafficAI>();
		Navigation = GetComponent<TSNavigation>();
		effectReceiver = GetComponent<VehicleEffectReceiver>();

		defLayer = GO.layer;
		// The value -10000 marks the static layer as unset, so only the first Awake assigns it,
		// and every instance shares that value.
		if (optimiseLayer == -10000)
			optimiseLayer = 29;
	}

	void Update()
	{
		var euler = TF.rotation.eulerAngles;
		// Near level means pitch and roll are both within 25 degrees of zero. Euler angles run
		// from 0 to 360, so a roll of 350 counts as level and a roll of 40 does not.
		if ((euler.x < optimizeAngle || euler.x > 360 - optimizeAngle)
		    && (euler.z < optimizeAngle || euler.z > 360 - optimizeAngle))
			GO.layer = optimiseLayer;
		else
			GO.layer = defLayer;
	}

	private static int optimiseLayer = -10000;
	private static readonly float optimizeAngle = 25;
}
