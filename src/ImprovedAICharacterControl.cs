/*
 * Drives a character along NavMesh paths by letting a NavMeshAgent plan the route and handing its
 * desired velocity to the ThirdPersonCharacter movement controller. Awake wires two hooks,
 * InputData and MoveToTarget, which OnActiveAI installs on the controller. Update then calls the
 * controller's ManualUpdate and acts on the flags that MoveToTarget sets. State moves between
 * NoActive, Stopped, Resumed and ReachedTarget through Active, Stop, Move and ReachedEnd, and each
 * change raises its event once. Agent commands that need the NavMesh are deferred while the agent
 * is off it, and without position control the agent's simulated position is synced to the
 * character every frame.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public sealed class ImprovedAICharacterControl : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Lower limit applied by the StoppingDistance setter.
	/// </summary>
	const float epsStopDistance = 0.01f;
	/// <summary>
	/// Squared distance, about 0.32 units, under which CheckForDeltaMove counts the path end as
	/// reached.
	/// </summary>
	const float epsSqrDistanceForHunt = 0.1f;
	const float epsRotate = 1f;
	/// <summary>
	/// These speed values are applied only in NonePositionControl mode, where the agent supplies a
	/// direction and the character controller does the moving.
	/// </summary>
	const float agent_accel = 0f;
	const float agent_speed = 1f;
	const float agent_angular = 360f;
	const float defaultWarpAgent = 1f;
	const float defaultWarpAIForHeight = 0.25f;
	#endregion

	#region Constants for AI Commands

	/// <summary>
	/// Codes stored in m_AgentDeferredCommand; only the latest one is kept, and it is applied once
	/// the agent is on the NavMesh.
	/// </summary>
	const int NOTHING_AGENT = 0;
	const int STOP_AGENT = 1;
	const int RESUME_AGENT = 2;
	const int DESTINATION_AGENT = 3;
	const int STOP_AND_RESET_AGENT = 4;
	#endregion

	#region Events
	public event Action WasStopped;
	public event Action WasResumed;
	public event Action WasReachedTarget;
	public event Action IsLookTargetAsSignal;
	public event Action WasActive;
	public event Action WasDeactive;
	#endregion

	#region Enums
	/// <summary>
	/// Awake leaves the component in Stopped through SetDefault. Only Active(false) returns it to
	/// NoActive.
	/// </summary>
	public enum AIStateControl: int
	{
		NoActive = 0,
		Stopped = 1,
		Resumed = 2,
		ReachedTarget = 3,
	}

	public enum TypeAITarget: int
	{
		Dynamic = 0,
		Static = 1,
	}

	public enum TypeAITransformControl: int
	{
		NonePositionControl = 0,
		PositionControl = 1,
	}
	#endregion

	#region Components

	public class DefaultObjectComponents
	{
		public Transform TF;
		public GameObject GO;
	}

	[NonSerialized]
	public NavMeshAgent Agent;

	[NonSerialized]
	public CharacterInfo Character;
	
	ThirdPersonCharacter moveControl;

	DefaultObjectComponents aiObject = new DefaultObjectComponents();
	#endregion

	#region Variables
	[SerializeField]
	TypeAITarget m_AITypeTarget;
	[SerializeField]
	TypeLinearMove m_TypeMove;
	public bool HuntTarget = true;

	[SerializeField]
	TypeAITransformControl AITypeControl;
	
	[SerializeField]
	AIStateControl m_State;

	[SerializeField]
	float m_HuntDistance = 2f;
	[SerializeField]
	float m_StoppingDistance = 0.5f;
	[Tooltip("Хак для оптимизации, значит переменной указывает на то,через какую разницу между предыдущим и текущим положением цели делать перерасчет SetDestination (<=0) - отключен, (>0) - включен. Определять в квадрате дистанции.")]
	public float HackToOptimize = -1f;

	/// <summary>
	/// Pending command for a moment when the agent is off the NavMesh, because setting isStopped or
	/// calling ResetPath needs a placed agent.
	/// </summary>
	int m_AgentDeferredCommand;
	Transform m_Target;
	Vector3 m_TargPos;
	Vector3 m_LastTargPos;
	Transform m_RotTarget;
	Quaternion m_RotTargetValue;
	/// <summary>
	/// True once SetDestination has been sent for the current target position. MoveToTarget keeps
	/// retrying while it is false, and ReachedEnd clears it.
	/// </summary>
	bool isSetDestinationForStaticTarget;
	System.Action addActions;
	System.Action inputData;
	#endregion

	#region OtherVar
	/// <summary>
	/// Counts failed immediate re-placement attempts; from 5 on, CheckOnNavMesh switches to timed
	/// retries.
	/// </summary>
	int countCheckOnNavMesh;
	float prevTimeForCheckOnNavMesh;
	bool isReach;
	bool isStop;
	bool isMove;
	bool isLook;

	bool isEvent;
	#endregion

	#region Properties
	public AIStateControl State
	{
		get {
			return m_State;
		}
	}

	public TypeLinearMove TypeMove
	{
		get
		{
			return m_TypeMove;
		}
		set
		{
			m_TypeMove = value;
		}
	}

	public TypeAITarget AITypeTarget
	{
		get
		{
			return m_AITypeTarget;
		}
		set
		{
			m_AITypeTarget = value;
		}
	}

	/// <summary>
	/// Scales the agent radius by the mean of the x and z scale. Example: radius 0.5 with scale (2,
	/// 1, 1) gives 0.5 × 1.5 = 0.75.
	/// </summary>
	public float GetCorrectAgentRadius
	{
		get
		{
			return Agent.radius * ((transform.localScale.x + transform.localScale.z) * 0.5f);
		}
	}

	public bool IsReachTarget
	{
		get
		{
			return m_State == AIStateControl.ReachedTarget;
		}
	}

	public bool IsStop
	{
		get
		{
			return m_State == AIStateControl.Stopped;
		}
	}

	public bool IsResume
	{
		get
		{
			return m_State == AIStateControl.Resumed;
		}
	}

	public bool IsActive
	{
		get
		{
			return !(m_State == AIStateControl.NoActive);
		}
	}

	public float StoppingDistance
	{
		get
		{
			return Agent.stoppingDistance;
		}
		set
		{
			// Values under 0.01 are clamped. If the hunt distance would fall below the new value
			// it is raised to 110% of it, so 3 turns a hunt distance of 2 into 3.3.
			m_StoppingDistance = value < epsStopDistance ? epsStopDistance : value;
			Agent.stoppingDistance = m_StoppingDistance;
			if (m_HuntDistance < m_StoppingDistance)
			{
				m_HuntDistance = m_StoppingDistance * 1.1f;
			}
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Moves the transform and the agent together, so UpdateAgentPosition sees no gap and does not
	/// warp again.
	/// </summary>
	public void WarpCharacter(Vector3 _pos)
	{
		Character.TF.position = _pos;
		Agent.Warp(_pos);
	}

	/// <summary>
	/// Runs every Update after CheckOnNavMesh has had its chance to place the agent. The command
	/// stays pending until the agent is on the NavMesh.
	/// </summary>
	void DeferredAgentCommand()
	{
		if (m_AgentDeferredCommand == NOTHING_AGENT)
		{
			return;
		}
		if (Agent.isOnNavMesh)
		{
			if (m_AgentDeferredCommand == STOP_AGENT)
			{
				Agent.isStopped = true;
			}
			else if (m_AgentDeferredCommand == RESUME_AGENT)
			{
				Agent.isStopped = false;
			}
			else if (m_AgentDeferredCommand == STOP_AND_RESET_AGENT)
			{
				Agent.isStopped = true;
				Agent.ResetPath();
			}
			m_AgentDeferredCommand = NOTHING_AGENT;
		}
	}

	/// <summary>
	/// Clears all movement input and removes both hooks, so the controller no longer calls back
	/// into this component.
	/// </summary>
	void OnDeactiveAI()
	{
		moveControl.Input.SetTypeLinearMove(TypeLinearMove.Idle);
		moveControl.Input.MoveDir = TransUtil.V3Zero;
		moveControl.Input.RotDir = TransUtil.V3Zero;
		moveControl.Input.DeltaMove = TransUtil.V3Zero;
		moveControl.BeforeMove = null;
		moveControl.BeforePrepareToMove = null;
	}

	/// <summary>
	/// Installs the two delegates created in Awake as controller hooks and turns off animation
	/// damping for the free 2D movement type.
	/// </summary>
	void OnActiveAI()
	{
		moveControl.Input.SetTypeMove(CharacterMoveType.Free2D);
		moveControl.Parameters.DampAnim = 0f;
		moveControl.BeforeMove = addActions;
		moveControl.BeforePrepareToMove = inputData;
	}

	/// <summary>
	/// Activation only works from NoActive and starts in Stopped. Deactivation drops both targets
	/// and stops the agent directly without deferring. It turns movement back on if InputData had
	/// switched it off in Stopped or ReachedTarget, then removes the controller hooks. Repeated
	/// calls with the same state do nothing and raise no event.
	/// </summary>
	public void Active(bool _state)
	{
		if (_state)
		{
			if (m_State != AIStateControl.NoActive)
			{
				return;
			}
			m_State = AIStateControl.Stopped;
			OnActiveAI();
			if (WasActive != null)
			{
				WasActive();
			}
		}
		else
		{
			if (m_State == AIStateControl.NoActive)
			{
				return;
			}
			m_Target = null;
			m_RotTarget = null;
			if (Agent.isOnNavMesh)
			{
				Agent.isStopped = true;
			}
			if (m_State == AIStateControl.Stopped ||
				m_State == AIStateControl.ReachedTarget)
			{
				moveControl.Parameters.DisableMove = false;
			}
			m_State = AIStateControl.NoActive;
			OnDeactiveAI();
			if (WasDeactive!=null)
			{
				WasDeactive();
			}
		}
	}

	/// <summary>
	/// Called from Awake. Rotation always comes from the character controller. Without position
	/// control the agent only plans and does not move the transform. The state is set to Stopped
	/// directly, with no event, so the component starts active.
	/// </summary>
	public void SetDefault()
	{
		ResetCheckOnNavMesh();
		m_ActiveCheckAgentOnNavmesh = true;
		Agent.updateRotation = false;
		if (AITypeControl == TypeAITransformControl.NonePositionControl)
		{
			Agent.updatePosition = false;
			Agent.speed = agent_speed;
			Agent.acceleration = agent_accel;
			Agent.angularSpeed = agent_angular;
		}
		else //position control
		{
			Agent.updatePosition = true;
		}
		m_State = AIStateControl.Stopped;
		m_Target = null;
		m_RotTarget = null;
	}

	public Transform RotateTarget
	{
		get
		{
			return m_RotTarget;
		}
	}

	public void SetRotateTarget(Transform Target)
	{
		// Ignored while inactive. Passing null clears the look target, and rotation then follows
		// the agent's velocity again.
		if (CheckNoActiveState)
		{
			return;
		}
		m_RotTarget = Target;
	}

	public void SetTarget(GameObject Target)
	{
		if (CheckNoActiveState)
		{
			return;
		}
		if (Target != null)
		{
			InnerSetTarget(Target.transform);
		}
		else
		{
			ClearTarget();
		}
	}

	public void SetTarget(Transform Target)
	{
		if (CheckNoActiveState)
		{
			return;
		}
		if (Target != null && Target.gameObject != null)
		{
			InnerSetTarget(Target);
		}
		else
		{
			ClearTarget();
		}
	}

	/// <summary>
	/// Switches the target type to Static and keeps it that way, so later Transform targets are
	/// also followed only as one-time position snapshots.
	/// </summary>
	public void SetTarget(Vector3 targetPosition)
	{
		if (CheckNoActiveState)
		{
			return;
		}
		AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Static;
		m_TargPos = targetPosition;
		// If the agent is off the NavMesh now, the flag stays false and MoveToTarget sends the
		// destination later.
		isSetDestinationForStaticTarget = Agent.isOnNavMesh;
		if (isSetDestinationForStaticTarget)
		{
			Agent.SetDestination(m_TargPos);
		}
		Move();
	}

	void ClearTarget()
	{
		m_Target = null;
		Stop();
	}

	/// <summary>
	/// With a Static target type only the current position is stored, so the character does not
	/// follow later movement of the Transform.
	/// </summary>
	void InnerSetTarget(Transform Target)
	{
		if (m_AITypeTarget == TypeAITarget.Dynamic)
		{
			m_Target = Target;
		}
		m_TargPos = Target.position;
		isSetDestinationForStaticTarget = Agent.isOnNavMesh;
		if (Agent.isOnNavMesh)
		{
			Agent.SetDestination(m_TargPos);
		}
		Move();
	}

	public void SetAIObject(GameObject go)
	{
		if (go == null)
		{
			return;
		}

		aiObject.GO = go;
		aiObject.TF = go.transform;
	}

	/// <summary>
	/// Does nothing when already Stopped, so WasStopped fires once per change. Off the NavMesh, the
	/// agent stop is deferred.
	/// </summary>
	public void Stop()
	{
		if (m_State != AIStateControl.Stopped)
		{
			m_State = AIStateControl.Stopped;
			if (Agent.isOnNavMesh)
			{
				Agent.isStopped = true;
			}
			else
			{
				m_AgentDeferredCommand = STOP_AGENT;
			}

			if (WasStopped != null)
			{
				WasStopped();
			}
		}
	}

	public void Move()
	{
		if (m_State != AIStateControl.Resumed)
		{
			m_State = AIStateControl.Resumed;
			if (Agent.isOnNavMesh)
			{
				Agent.isStopped = false;
			}
			else
			{
				m_AgentDeferredCommand = RESUME_AGENT;
			}
			if (WasResumed != null)
			{
				WasResumed();
			}
		}
	}

	/// <summary>
	/// Stops and clears the path, or defers that, and clears the destination flag so a new static
	/// target is sent again.
	/// </summary>
	void ReachedEnd()
	{
		if (m_State != AIStateControl.ReachedTarget)
		{
			m_State = AIStateControl.ReachedTarget;
			if (Agent.isOnNavMesh)
			{
				Agent.isStopped = true;
				Agent.ResetPath();
			}
			else
			{
				m_AgentDeferredCommand = STOP_AND_RESET_AGENT;
			}
			isSetDestinationForStaticTarget = false;

			if (WasReachedTarget != null)
			{
				WasReachedTarget();
			}
		}
	}

	/// <summary>
	/// True when the component is inactive. Every public target setter returns early on it.
	/// </summary>
	bool CheckNoActiveState
	{
		get
		{
			bool isActive = m_State == AIStateControl.NoActive;
			return isActive;
		}
	}

	/// <summary>
	/// Decides whether this frame's planned XZ step reaches the path end. It projects the end onto
	/// the step segment, with t in [0,1]. If the end lies within one step of that closest point, or
	/// is closer than the step, or within the hunt epsilon, the step is replaced by the exact XZ
	/// offset to the end and true is returned. Example: current position (0,0,0), end (1,0,0), step
	/// (2,0,0): squared length 4, t = 0.5, gap 0, so the step becomes (1,0,0). A zero XZ step
	/// always returns false.
	/// </summary>
	bool CheckForDeltaMove(Vector3 curPos, Vector3 EndPos, ref Vector3 deltaMove)
	{
		float ex = EndPos.x - curPos.x;
		float ey = EndPos.y - curPos.y;
		float ez = EndPos.z - curPos.z;

		// Only the XZ length is used, so a purely vertical step counts as no movement.
		float deltaMoveSqrLen = deltaMove.x * deltaMove.x + deltaMove.z * deltaMove.z;
		if (deltaMoveSqrLen > 0f)
		{
			float Distx = deltaMove.x, Disty = deltaMove.y, Distz = deltaMove.z;
			float Fromenyx = -ex, Fromenyy = -ey, Fromenyz = -ez;
			float dot = Fromenyx * Distx + Fromenyy * Disty + Fromenyz * Distz;
			float length = -1f / deltaMoveSqrLen;
			float closestDist = dot * length;

			if (closestDist >= 0f && closestDist <= 1.0f)
			{
				Vector3 tmp;
				tmp.x = EndPos.x - (curPos.x + (closestDist * Distx));
				tmp.z = EndPos.z - (curPos.z + (closestDist * Distz));
				float dist = tmp.x * tmp.x + tmp.z * tmp.z;
				if (dist < deltaMoveSqrLen)
				{
					deltaMove.x = ex;
					deltaMove.z = ez;
					return true;
				}
			}

			float sqrMag = ex * ex + ez * ez + ey * ey;
			if (sqrMag < deltaMoveSqrLen || sqrMag < epsSqrDistanceForHunt)
			{
				deltaMove.x = ex;
				deltaMove.z = ez;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps the agent's simulated position on the character. A drift of more than 1 unit, or more
	/// than 0.5 units in height (squared values above 1 and 0.25), warps the agent. Smaller gaps
	/// just overwrite nextPosition.
	/// </summary>
	void UpdateAgentPosition(Vector3 curPos)
	{
		var offPositionForAgent = Agent.nextPosition;
		offPositionForAgent.x -= curPos.x;
		offPositionForAgent.y -= curPos.y;
		offPositionForAgent.z -= curPos.z;

		if (offPositionForAgent.x * offPositionForAgent.x +
			offPositionForAgent.y * offPositionForAgent.y +
			offPositionForAgent.z * offPositionForAgent.z > 1f
			|| offPositionForAgent.y * offPositionForAgent.y > 0.25)
		{
			Agent.Warp(aiObject.TF.position);
		}
		else
		{
			Agent.nextPosition = curPos;
		}
	}

	/// <summary>
	/// Converts the agent's state into controller input. While Resumed, the desired velocity drives
	/// movement and, when there is no look target, rotation. Stopped and ReachedTarget switch
	/// movement off. A look target overrides rotation in every active state.
	/// </summary>
	void InputData()
	{
		var extraRot = m_RotTarget != null;
		if (m_State == AIStateControl.Resumed)
		{

			moveControl.Input.SetTypeLinearMove(m_TypeMove);
			moveControl.Parameters.DisableMove = false;
			moveControl.Input.MoveDir = Agent.desiredVelocity;
			if (!extraRot)
			{
				moveControl.Input.RotDir = Agent.desiredVelocity;
			}
		}
		else if (m_State == AIStateControl.Stopped ||
			m_State == AIStateControl.ReachedTarget)
		{
			moveControl.Parameters.DisableMove = true;
			moveControl.Input.MoveDir = TransUtil.V3Zero;
		}
		if (extraRot)
		{
			moveControl.Input.RotDir = m_RotTarget.position - aiObject.TF.position;
		}
	}

	/// <summary>
	/// Only does work while Resumed. A dynamic target that has been destroyed raises the stop flag.
	/// Otherwise the destination is refreshed and reaching is judged, and the result is left in the
	/// flags for Update to act on.
	/// </summary>
	void MoveToTarget()
	{
		if (m_State == AIStateControl.Resumed)
		{
			if (m_AITypeTarget == TypeAITarget.Dynamic) //follow target
			{
				if (m_Target == null)
				{
					isStop = isEvent = true;
					return;
				}
				m_LastTargPos = m_TargPos;
				m_TargPos = m_Target.position;

				// HackToOptimize is a squared distance: with 0.25, a new path is asked for only
				// when the target moved more than 0.5 units since the last frame. Zero or less
				// asks for one every frame.
				bool canSetDest = HackToOptimize <= 0 ||
					((m_TargPos.x - m_LastTargPos.x) * (m_TargPos.x - m_LastTargPos.x) +
					(m_TargPos.y - m_LastTargPos.y) * (m_TargPos.y - m_LastTargPos.y) +
					(m_TargPos.z - m_LastTargPos.z) * (m_TargPos.z - m_LastTargPos.z) > HackToOptimize);
				if (canSetDest && Agent.isOnNavMesh)
				{
					Agent.SetDestination(m_TargPos);
				}
			}
			else if (!isSetDestinationForStaticTarget)
			{
				isSetDestinationForStaticTarget = Agent.isOnNavMesh;
				if (isSetDestinationForStaticTarget)
				{
					Agent.SetDestination(m_TargPos);
				}
			}
			// Reaching needs a valid, finished path. CheckForDeltaMove runs first and may shorten
			// the controller's DeltaMove through ref. The remaining-distance test only runs when
			// that check fails.
			var checkOnReach = Agent.pathStatus != NavMeshPathStatus.PathInvalid && Agent.hasPath && !Agent.pathPending &&
					  (CheckForDeltaMove(moveControl.Input.CurPos, Agent.pathEndPosition,
						ref moveControl.Input.DeltaMove) || Agent.remainingDistance <= Agent.stoppingDistance);

			isEvent = isReach = checkOnReach;
		}
	}

	public bool ActiveCheckAgentOnNavmesh
	{
		set
		{
			m_ActiveCheckAgentOnNavmesh = value;
		}
	}
	bool m_ActiveCheckAgentOnNavmesh = true;
	#endregion

	#region Private Methods
	void ResetCheckOnNavMesh()
	{
		countCheckOnNavMesh = 0;
		prevTimeForCheckOnNavMesh = 0;
	}

	/// <summary>
	/// Turning the agent off and on makes it try again to attach to the NavMesh at its current
	/// position.
	/// </summary>
	void ReInitAI()
	{
		Agent.enabled = false;
		Agent.enabled = true;
	}

	/// <summary>
	/// While the agent is off the NavMesh, re-placement is tried every frame until five attempts
	/// fail. After that it is tried once per 0.5 seconds of TimeManager time, and success in that
	/// phase resets the counter. Turning the check off resets both counters.
	/// </summary>
	void CheckOnNavMesh()
	{
		if (!m_ActiveCheckAgentOnNavmesh)
		{
			ResetCheckOnNavMesh();
			return;
		}
		if (countCheckOnNavMesh < 5)
		{
			var checkAgent = !Agent.isOnNavMesh;
			if (checkAgent)
			{
				ReInitAI();
				if (!Agent.isOnNavMesh)
				{
					countCheckOnNavMesh++;
				}
			}
		}
		else
		{
			if (prevTimeForCheckOnNavMesh >= 0.5f)
			{
				prevTimeForCheckOnNavMesh = 0;
				ReInitAI();
				if (Agent.isOnNavMesh)
				{
					countCheckOnNavMesh = 0;
				}
			}
			else
			{
				prevTimeForCheckOnNavMesh += TimeManager.TimeDeltaTime;
			}
		}
	}

	//Methods MonoBehaviour
	void Awake()
	{
		// Uses the movement controller from CharacterInfo when it has one and otherwise the
		// ThirdPersonCharacter on this object. The delegates are stored once so the same instances
		// can be installed and removed.
		SetAIObject(gameObject);
		addActions = MoveToTarget;
		inputData = InputData;
		Agent = GetComponent<NavMeshAgent>();
		Character = GetComponent<CharacterInfo>();
		if (Character.MoveControl == null)
		{
			moveControl = GetComponent<ThirdPersonCharacter>();
		}
		else
		{
			moveControl = Character.MoveControl;
		}
		SetDefault();
	}

	void Start()
	{
		// Installs the hooks after every component's Awake has run, because SetDefault leaves the
		// AI active without calling OnActiveAI.
		OnActiveAI();
	}

	/// <summary>
	/// Order matters: the agent is re-placed before deferred commands are applied, movement runs
	/// next, and the agent position sync comes last so it sees the moved character.
	/// </summary>
	void Update()
	{
		CheckOnNavMesh();
		DeferredAgentCommand();
		if (m_State != AIStateControl.NoActive)
		{
			// Flags are cleared before ManualUpdate, so events fire only when the hooks set them
			// during this frame's update.
			isReach = isStop = isMove = isLook = isEvent = false;
			moveControl.ManualUpdate();

			if (isEvent)
			{
				if (isLook && IsLookTargetAsSignal != null)
				{
					IsLookTargetAsSignal();
				}
				if (isStop)
				{
					Stop();
				}
				if (isReach)
				{
					ReachedEnd();
				}
				if (isMove)
				{
					Move();
				}
			}
		}
		if (AITypeControl == TypeAITransformControl.NonePositionControl)
		{
			UpdateAgentPosition(aiObject.TF.position);
		}
	}

	/// <summary>
	/// Agent is only assigned in Awake, so inspector edits are applied only while the component is
	/// initialised.
	/// </summary>
	void OnValidate()
	{
		if (Agent != null)
		{
			StoppingDistance = m_StoppingDistance;
		}
	}
	#endregion
}
