/*
 * Drives a mob's NavMeshAgent and animator. Units flagged farmlifeform roam to random points
 * around their start position, while creepers, and zombies with AgrOnPlayer, follow a target (the
 * player by default) and attack when close. Update runs a small state machine on McLifeMove: Move
 * ends near its destination, and Follow turns into Attack, which runs AttackProcess and
 * DelayDamage for zombies and CreeperBoom for creepers. OnEnable resets through SetDefault before
 * choosing between roaming and following, and Death freezes the unit. Speed, FollowToPlayer,
 * MoveToPos and the off-mesh handling all write the agent's speed.
 */
using System;
using System.Collections;
using PrilaVan;
using GameMaps;
using UnityEngine;
using UnityEngine.AI;

public class McLifeMover : MonoBehaviour
{
	[SerializeField]
	private float speed;

	public bool debug;

	[SerializeField]
	private float m_OffMeshSpeed = 7f;

	private bool m_OnOffMeshLink;

	private McLifeInfo mc_inf;

	private bool dead;

	[SerializeField]
	private McLifeMove state;

	private Vector3 startPos;

	private Vector3 movePos = default(Vector3);

	private float distAgentDestination;

	private float RageSpeedMultiplayer = 3f;

	private float RageDistanceAdd = 1f;

	[SerializeField]
	private bool InRage;

	private Transform m_Target;

	private LifeControl m_TargetLifeControl;

	public bool AgrOnPlayer = true;

	[SerializeField]
	private float m_AttackTime = 0.5f;

	[SerializeField]
	private float damage = 5f;

	private bool walkable;

	private bool nowAttack;

	private float attackTime;

	public float creeperBoomDelay = 1.2f;

	public float creeperBoomDictance = 3f;

	private bool doneExplosion;

	private RaycastHit rayhit;

	private Coroutine farmWalk;

	private AnimatorControllerParameter[] prms;

	public bool creeperBoomWithoutDelay;

	/// <summary>
	/// Writes through to the agent. Before Awake has cached McLifeInfo, it looks up the
	/// NavMeshAgent directly.
	/// </summary>
	public float Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
			if (mc_inf != null)
			{
				mc_inf.agent.speed = speed;
				return;
			}
			NavMeshAgent agent = GetComponent<NavMeshAgent>();
			if (agent != null)
			{
				agent.speed = speed;
			}
		}
	}

	public McLifeMove State
	{
		get
		{
			return state;
		}
	}

	public void SetMcLifeMove(McLifeMove state)
	{
		this.state = state;
	}

	private void Awake()
	{
		mc_inf = GetComponent<McLifeInfo>();
		startPos = base.transform.position;
	}

	private void OnEnable()
	{
		// SetDefault runs first, so a reused unit starts from Idle with no leftover coroutines. A
		// living farm unit then roams, and any other unit follows.
		SetDefault();
		if (mc_inf.farmlifeform && mc_inf.charInf.LifeControl.Lived)
		{
			StartCoroutine(FarmLifeMove());
		}
		else
		{
			FollowToPlayer();
		}
	}

	private void Start()
	{
		if (mc_inf != null)
		{
			mc_inf.charInf.LifeControl.EmptyDeath += Death;
			mc_inf.charInf.LifeControl.TakenDamage += Lc_TakenDamage;
		}
		SetNewTarget(Player.Info.TF, false);
	}

	public event Action<LifeControl> OnAttack;

	/// <summary>
	/// With overwrite false, the target changes only when none is set. Assigning the same transform
	/// again leaves the cached LifeControl untouched.
	/// </summary>
	public void SetNewTarget(Transform tf, bool overwrite = true)
	{
		if (overwrite || !(m_Target != null))
		{
			if (!(m_Target == tf))
			{
				m_Target = tf;
				m_TargetLifeControl = tf.GetComponent<LifeControl>();
			}
		}
	}

	public Transform GetTarget()
	{
		return m_Target;
	}

	private void SetBehaviourCombat()
	{
		MissionAI missionAI = GetComponent<MissionAI>();
		if (missionAI != null)
		{
			missionAI.SetBehaviour(MasterAI.GroupBehavior.Combat);
		}
	}

	private void Update()
	{
		if (m_Target == null)
		{
			SetNewTarget(Player.Info.TF);
		}
		if (dead)
		{
			return;
		}
		// Whenever LookHelper reports the target as visible, any MissionAI on this object is
		// switched to combat, and this is checked every frame.
		if (LookHelper.IsVisibleObject(base.transform, m_Target.position, 180f, 50f, -1))
		{
			SetBehaviourCombat();
		}
		// Entering or leaving an off-mesh link swaps the agent between m_OffMeshSpeed and speed.
		if (m_OnOffMeshLink != mc_inf.agent.isOnOffMeshLink)
		{
			m_OnOffMeshLink = mc_inf.agent.isOnOffMeshLink;
			mc_inf.agent.speed = (m_OnOffMeshLink ? m_OffMeshSpeed : speed);
		}
		if (state == McLifeMove.Move)
		{
			movePos = mc_inf.agent.destination;
			Distance();
			if (debug)
			{
				Debug.Log(distAgentDestination);
			}
			// Distance stores a squared distance, so 30 means within about 5.5 units of the
			// destination.
			if (distAgentDestination <= 30f)
			{
				state = McLifeMove.Idle;
				if (mc_inf.agent.isOnNavMesh)
				{
					mc_inf.agent.isStopped = true;
				}
				mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, false);
				// A living farm unit picks its next random point as soon as it arrives, so it
				// keeps wandering.
				if (mc_inf.farmlifeform && mc_inf.charInf.LifeControl.Lived)
				{
					OrderFarmLifeFreeWalk();
				}
			}
		}
		// Farm zombies stop here and never follow or attack. Other zombies stop any roaming
		// coroutine before the follow checks.
		if (mc_inf.lifeform == McLife.Zombie)
		{
			if (mc_inf.farmlifeform)
			{
				return;
			}
			if (farmWalk != null)
			{
				StopCoroutine(farmWalk);
			}
		}
		if (state == McLifeMove.Follow && mc_inf.lifeform == McLife.Creeper)
		{
			movePos = m_Target.position;
			Distance();
			mc_inf.SetNMADestination(m_Target.position);
			// The threshold is squared to match Distance. With the default of 3, the creeper
			// triggers within 3 units.
			if (distAgentDestination <= creeperBoomDictance * creeperBoomDictance)
			{
				state = McLifeMove.Attack;
				if (mc_inf.agent.isOnNavMesh)
				{
					mc_inf.agent.isStopped = true;
				}
				mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, false);
				StartCoroutine(CreeperBoom());
			}
		}
		if (state == McLifeMove.Follow && mc_inf.lifeform == McLife.Zombie && AgrOnPlayer)
		{
			movePos = m_Target.position;
			Distance();
			mc_inf.SetNMADestination(m_Target.position);
			// Here the squared distance is compared with 3, so a zombie attacks within about 1.7
			// units.
			if (distAgentDestination <= 3f)
			{
				state = McLifeMove.Attack;
				if (mc_inf.agent.isOnNavMesh)
				{
					mc_inf.agent.isStopped = true;
				}
				mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, false);
				// AttackProcess loops on nowAttack and counts up attackTime, so both must be reset
				// before it starts.
				nowAttack = true;
				attackTime = 0f;
				StartCoroutine(AttackProcess());
			}
		}
	}

	public void SetDefault()
	{
		StopAllCoroutines();
		dead = false;
		state = McLifeMove.Idle;
		doneExplosion = false;
		mc_inf.agent.updateRotation = true;
		if (mc_inf.agent.isOnNavMesh)
		{
			mc_inf.agent.isStopped = true;
		}
		else
		{
			// When the agent is off the NavMesh, disabling and re-enabling it makes it place
			// itself again.
			mc_inf.agent.enabled = false;
			mc_inf.agent.enabled = true;
		}
		// Animator parameters are cached once, and each value is set only if the controller
		// defines it. mc_rand gets a fresh value between 0 and 1 on each reset.
		if (prms == null)
		{
			prms = mc_inf.anim.parameters;
		}
		for (int i = 0; i < prms.Length; i++)
		{
			if (prms[i].nameHash == McLifeInfo.McAnim.mc_move)
			{
				mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, false);
			}
			if (prms[i].nameHash == McLifeInfo.McAnim.mc_rand)
			{
				mc_inf.anim.SetFloat(McLifeInfo.McAnim.mc_rand, UnityEngine.Random.Range(0f, 1f));
			}
			if (prms[i].nameHash == McLifeInfo.McAnim.mc_anim_speed)
			{
				mc_inf.anim.SetFloat(McLifeInfo.McAnim.mc_anim_speed, 1f);
			}
		}
	}

	private void Lc_TakenDamage(GameObject sender, DamageArgs args)
	{
		// Only damage that has an owner pulls the unit into combat.
		if (!(sender == null) && args.Dmg.Owner != null)
		{
			SetBehaviourCombat();
		}
	}

	public void OrderFarmLifeFreeWalk()
	{
		farmWalk = StartCoroutine(FarmLifeMove(mc_inf.lifeform == McLife.Zombie));
	}

	/// <summary>
	/// Turns the collider into a trigger, disables map tracking, and stops coroutines and invokes.
	/// Creepers, and units whose explosion already ran, spawn a creeper explosion 1.5 units above
	/// the body.
	/// </summary>
	private void Death()
	{
		dead = true;
		mc_inf.charInf.CLD.isTrigger = true;
		MappedObject mappedObject = GetComponent<MappedObject>();
		if (mappedObject != null)
		{
			mappedObject.enabled = false;
		}
		StopAllCoroutines();
		CancelInvoke();
		if (mc_inf.lifeform == McLife.Creeper || doneExplosion)
		{
			McEffectCtrl.I.InitExlosion(base.transform.position + TransUtil.V3Up * 1.5f, McEffectCtrl.ExplosionType.Creeper);
			doneExplosion = true;
		}
	}

	/// <summary>
	/// Waits one frame per pass and fires the attack animation once. It keeps the unit facing the
	/// target on the horizontal plane and, after m_AttackTime of TimeManager time (0.5 s by
	/// default), hands over to DelayDamage.
	/// </summary>
	private IEnumerator AttackProcess()
	{
		if (dead || !mc_inf.charInf.LifeControl.Lived)
		{
			yield break;
		}
		bool setAnim = false;
		while (nowAttack)
		{
			yield return null;
			if (!setAnim && mc_inf.charInf.LifeControl.Lived && !dead)
			{
				if (mc_inf.animShell != null)
				{
					mc_inf.animShell.Attack();
				}
				mc_inf.anim.SetTrigger(McLifeInfo.McAnim.mc_atk);
				setAnim = true;
			}
			attackTime += TimeManager.TimeDeltaTime;
			if (m_Target != null)
			{
				Vector3 target = new Vector3(m_Target.position.x, mc_inf.charInf.TF.position.y, m_Target.position.z);
				mc_inf.charInf.TF.LookAt(target);
				Vector3 position = mc_inf.charInf.TF.position;
				float x = position.x;
				float y = position.y;
				float z = position.z;
				position = m_Target.position;
				distAgentDestination = (position.x - x) * (position.x - x) + (position.y - y) * (position.y - y) + (position.z - z) * (position.z - z);
			}
			if (attackTime >= m_AttackTime && mc_inf.charInf.LifeControl.Lived)
			{
				nowAttack = false;
				attackTime = 0f;
				DelayDamage();
			}
		}
	}

	/// <summary>
	/// If the target character sits in a vehicle, the vehicle's LifeControl becomes the target, so
	/// the hit lands on the vehicle.
	/// </summary>
	private void CheckVehicle()
	{
		VisualGetInCar getInCar = m_TargetLifeControl.GetComponent<VisualGetInCar>();
		if (getInCar != null && getInCar.CharInVehicle)
		{
			LifeControl vehicleLife = getInCar.GetCurrentVehicle().GetComponent<LifeControl>();
			if (vehicleLife != null)
			{
				m_Target = vehicleLife.transform;
				m_TargetLifeControl = vehicleLife;
			}
		}
	}

	private void DelayDamage()
	{
		Vector3 position = mc_inf.charInf.TF.position;
		Vector3 targetPosition = m_Target.position;
		distAgentDestination = (targetPosition.x - position.x) * (targetPosition.x - position.x) + (targetPosition.y - position.y) * (targetPosition.y - position.y) + (targetPosition.z - position.z) * (targetPosition.z - position.z);
		// A squared distance under 5 means the target is within about 2.2 units when the swing
		// ends. Otherwise no damage is dealt.
		if (distAgentDestination < 5f)
		{
			CheckVehicle();
			if (m_TargetLifeControl != null)
			{
				IncomeDamageInfo dmg = new IncomeDamageInfo
				{
					Source = base.gameObject,
					InDmg = damage,
					ReceivedDmg = damage,
					Owner = mc_inf.charInf
				};
				m_TargetLifeControl.SetDamage(dmg);
				if (this.OnAttack != null)
				{
					this.OnAttack(m_TargetLifeControl);
				}
			}
		}
		// Hit or miss, the unit returns to Follow, and Update can start the next attack from
		// there.
		FollowToPlayer();
	}

	/// <summary>
	/// Flashes for creeperBoomDelay seconds, or for a single frame when creeperBoomWithoutDelay is
	/// set, then deals 99999 damage to its own LifeControl.
	/// </summary>
	private IEnumerator CreeperBoom()
	{
		mc_inf.StartFlashing();
		if (creeperBoomWithoutDelay)
		{
			yield return null;
		}
		else
		{
			yield return new WaitForSeconds(creeperBoomDelay);
		}
		mc_inf.StopFlashing();
		mc_inf.charInf.LifeControl.SetDamage(99999f);
		doneExplosion = true;
	}

	private void Distance()
	{
		float x;
		float y;
		float z;
		Vector3 position = mc_inf.charInf.TF.position;
		x = position.x;
		y = position.y;
		z = position.z;
		position = movePos;
		distAgentDestination = (position.x - x) * (position.x - x) + (position.y - y) * (position.y - y) + (position.z - z) * (position.z - z);
	}

	/// <summary>
	/// Draws random X and Z offsets between -12 and 12 around the start position until
	/// NavMesh.SamplePosition finds NavMesh within 15 units of the point. The whole search runs in
	/// one frame, and the unit then walks to the drawn point rather than the sampled hit.
	/// </summary>
	private IEnumerator FarmLifeMove(bool ignoreWaiting = false)
	{
		walkable = false;
		while (!walkable)
		{
			float offsetX = UnityEngine.Random.Range(-12f, 12f) * (InRage ? RageDistanceAdd : 1f);
			float offsetZ = UnityEngine.Random.Range(-12f, 12f) * (InRage ? RageDistanceAdd : 1f);
			movePos = startPos + new Vector3(offsetX, 0f, offsetZ);
			NavMeshHit hit;
			walkable = NavMesh.SamplePosition(movePos, out hit, 15f, NavMesh.AllAreas);
		}
		MoveToPos(movePos);
		yield return null;
	}

	public void FollowToPlayer()
	{
		if (mc_inf.agent.isOnNavMesh)
		{
			mc_inf.agent.isStopped = false;
		}
		state = McLifeMove.Follow;
		mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, true);
		mc_inf.agent.speed = speed;
	}

	public void MoveToPos(Vector3 pos)
	{
		if (mc_inf.agent.isOnNavMesh)
		{
			mc_inf.agent.isStopped = false;
		}
		mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, true);
		// With the default multiplier of 3, rage triples the speed.
		mc_inf.agent.speed = ((!InRage) ? speed : (speed * RageSpeedMultiplayer));
		mc_inf.SetNMADestination(pos);
		state = McLifeMove.Move;
	}
}
