/*
 * Drives a third-person character one frame at a time. A caller fills Input, then ManualUpdate
 * runs the optional hooks and reads a movement delta from the animator or a fixed speed. It then
 * runs the nested state machine, resolves rotation, and turns the delta into a velocity. The state
 * objects all share the info and innerInput instances. They read one-shot flags from innerInput to
 * pick animator cross-fades, and PrepareToMove clears those flags after each pass. Unity's Update
 * writes the stored velocity into the rigidbody and raises fall and get-up events when the fall
 * state changes. Init, run from Start, must happen before any update, because it sets character
 * and builds the states.
 */
using System;
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour
{
    /// <summary>
    /// Scale used to derive the crouching capsule from the standing one.
    /// </summary>
    private const float k_Half = 0.5f;

    public readonly InputData Input;
    public Parameters Parameters { get { return parameters; } }
    private InnerInputData innerInput;
    [SerializeField]
    private Parameters parameters;

    /// <summary>
    /// Readonly fields can only be assigned here. Parameters reads the serialized parameters field,
    /// so it stays the same instance when loading replaces that field.
    /// </summary>
    public ThirdPersonCharacter()
    {
        // innerInput is created first because InputData is constructed around this same instance.
        innerInput = new InnerInputData();
        parameters = new Parameters();
        Input = new InputData(innerInput);
    }

    //Character Info
    private CharacterInfo character;
    /// <summary>
    /// A single instance is passed by reference to every state object, so a change made by one
    /// state is seen by the others and by the public properties.
    /// </summary>
    [Serializable]
    private class StatesThirdCharacter
    {
        public CharacterMoveType TypeMove = CharacterMoveType.Free2D;
        public TypeLinearMove LinearMove = TypeLinearMove.Walk;
        public EnvironmentCharacterState EnvironmentState;
        public CharacterGroundState GroundState;
        public CharacterMoveState StateMove;
        public CharacterAirState AirState;
        public CharacterFallState FallState;
    }
    private StatesThirdCharacter info = new StatesThirdCharacter();

    public event Action WasFall;

    /// <summary>
    /// Reads the fall state already applied by the state machine, not a request still waiting in
    /// Input.
    /// </summary>
    public bool IsFallState { get { return info.FallState != CharacterFallState.None; } }
    public CharacterMoveType MoveType { get { return info.TypeMove; } }
    public CharacterGroundState StateGround { get { return info.GroundState; } }

    /// <summary>
    /// Crouch changes are accepted only while this is true; SetDefault is where it is set back to
    /// true.
    /// </summary>
    private bool m_IsGrounded = true;
    private bool b_Jump;
    public bool IsJump { get { return b_Jump; } set { b_Jump = value; } }


    private bool b_Crouch;
    private bool m_Crouching;
    /// <summary>
    /// The setter ignores repeated values and any change while not grounded. Otherwise it swaps the
    /// capsule between the standing and crouching sizes taken in SetColliderSize. It also raises a
    /// one-shot flag that MoveState reads on the next PrepareToMove. Example: a standing height of
    /// 2 with center (0,1,0) becomes height 1 with center (0,0.5,0).
    /// </summary>
    public bool IsCrouch
    {
        get { return b_Crouch; }
        set
        {
            if (m_IsGrounded && b_Crouch != value)
            {
                b_Crouch = value;
                character.CLD.height = value ? m_HalfCapsuleHeight : capsule_Height;
                character.CLD.center = value ? m_HalfCapsuleCenter : capsule_Center;

                if (value)
                {
                    // The flag lives until innerInput.Clear at the end of PrepareToMove, so
                    // MoveState sees it for exactly one pass.
                    innerInput.StateMove[(int)CharacterMoveState.Crouch] = 1;
                }
                else
                {
                    innerInput.StateMove[(int)CharacterMoveState.Stand] = 1;
                }
            }
        }
    }
    private float m_HalfCapsuleHeight;
    private float capsule_Height;
    private Vector3 m_HalfCapsuleCenter, capsule_Center;

    private IState[] states;
    private IState curMainState;
    private CharacterGroundState prevGroundState;
    private EnvironmentCharacterState prevEnvState;
    private CharacterFallState prevFall;

    private MasterTimer mt = new MasterTimer(1, 1, 1);

    /// <summary>
    /// Forwards the request only when it differs from the applied fall state. GroundState and
    /// FallState pick it up from innerInput on the next update.
    /// </summary>
    public void SetFallState(CharacterFallState _fallstate)
    {
        if (info.FallState != _fallstate)
        {
            Input.SetFallState(_fallstate);
        }
    }
    private bool CantStandUp = false;
    public bool CheckSpeed = false;
    private void OnDrawGizmos()
    {
        // Draws a marker above the character while CantStandUp is set.
        if (CantStandUp)
        {
            Gizmos.DrawWireCube(transform.position + new Vector3(0, 1, 0), Vector3.one);
        }
    }

    private void OnExitAnimation(int id)
    {
        CharacterEventAnimator state = (CharacterEventAnimator)id;

        switch (state)
        {
            default:
                break;
        }
    }

    private void OnStartAnimation(int id)
    {
        CharacterEventAnimator state = (CharacterEventAnimator)id;

        switch (state)
        {
            default:
                break;
        }
    }

    /// <summary>
    /// Handles animation end events from the animator wrapper that AnimInit subscribes to.
    /// </summary>
    public void OnEndAnimation(int id)
    {
        CharacterEventAnimator state = (CharacterEventAnimator)id;

        switch (state)
        {
            case CharacterEventAnimator.FallState:

                // Without AutoGetUp the character stays down after the fall animation until
                // SetFallState is called from outside.
                if (parameters.AutoGetUp)
                {
                    SetFallState(CharacterFallState.GetUp);
                }

                break;
            case CharacterEventAnimator.GetUp:

                // Ending the get-up clears the fall state, which moves GroundState back to its
                // Move sub-state.
                EndGetUp();

                break;
            case CharacterEventAnimator.VehicleGetOut:
                if (curMainState != null)
                {
                    // Restarts the current environment state, which replays its entry cross-fade.
                    curMainState.Start();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets input, flags and parameters. OnDisable calls this.
    /// </summary>
    public void SetDefault()
    {
        Input.MoveDir = TransUtil.V3Zero;
        Input.RotDir = TransUtil.V3Zero;

        // This must precede the IsCrouch assignment, since the crouch setter does nothing while
        // not grounded.
        m_IsGrounded = true;
        IsCrouch = false;

        parameters.AutoGetUp = true;
        parameters.DisableRotation = false;
        parameters.DisableMove = false;

        // Requests a fall state of None so that any fall in progress is ended on the next update.
        EndGetUp();
    }

    private bool isManualUpdate = false;


    /// <summary>
    /// Moves CurPos one fixed step forward by the stored velocity. It is skipped while the
    /// character sits in a vehicle seat.
    /// </summary>
    private void ManualFixedUpdate()
    {
        if (character.GetCarControl != null && character.GetCarControl.Mode == GetVehicleMode.Seat)
        {
            return;
        }

        float fixdeltatime = TimeManager.TimeFixedDeltaTime;
        Input.CurPos = character.TF.position;

        Input.CurPos.x += Input.VelocityMove.x * fixdeltatime;
        Input.CurPos.y += Input.VelocityMove.y * fixdeltatime;
        Input.CurPos.z += Input.VelocityMove.z * fixdeltatime;
    }

    [ContextMenu("Change")]
    void Change()
    {
        info.LinearMove = TypeLinearMove.Run;
    }

    /// <summary>
    /// Chooses the frame's movement delta in priority order: zero when movement is disabled, then a
    /// fixed-speed delta along MoveDir, otherwise the animator's root-motion delta. That delta is
    /// read by hand because AnimInit turns applyRootMotion off.
    /// </summary>
    private void GetMoveInfo(Animator anim, Rigidbody rb, Transform tf)
    {
        Vector3 deltaMove;
        if (parameters.DisableMove)
        {
            deltaMove = TransUtil.V3Zero;
        }
        else if (parameters.UseMoveSpeed && parameters.MoveSpeed > 0)
        {
            Vector3 dir = Input.MoveDir;
            // Small input is replaced by its direction scaled to 0.1. Example: MoveDir (0.05,0,0)
            // gives (0.1,0,0), and with MoveSpeed 2 and a 0.02 s frame the delta is 0.004. A zero
            // vector normalizes to zero, so no movement results. Larger input keeps its own
            // length, so stick magnitude scales the speed.
            if (Input.SqrMoveDir < 0.01f)
            {
                dir = Input.MoveDir.normalized * 0.1f;
            }

            deltaMove = dir * (parameters.MoveSpeed * TimeManager.TimeDeltaTime);
        }
        else
        {
            deltaMove = anim.deltaPosition;
        }

        Input.DeltaMove = deltaMove;
        Input.DeltaRot = anim.deltaRotation;

        // CurPos starts each pass from the physics position, so Move adds its delta to where the
        // body really is.
        Input.CurPos = rb.position;

        // Decides in Inner_PrepareToMove whether the animator's delta rotation is added on top.
        parameters.MatchTarget = anim.isMatchingTarget;
    }

    /// <summary>
    /// Adds only the horizontal delta to CurPos. All three axes of the delta become a velocity, for
    /// example 0.04 over a 0.02 s frame gives 2 units/s. Update later keeps only x and z of it and
    /// takes y from the rigidbody. A zero delta time, such as when paused, yields zero velocity
    /// instead of a division by zero. The rotation resolved earlier is applied to the transform.
    /// </summary>
    public void Move()
    {
        Input.CurPos.x += Input.DeltaMove.x;
        Input.CurPos.z += Input.DeltaMove.z;

        float dt = TimeManager.TimeDeltaTime;
        if (dt > 0)
        {
            Input.VelocityMove.x = Input.DeltaMove.x / dt;
            Input.VelocityMove.y = Input.DeltaMove.y / dt;
            Input.VelocityMove.z = Input.DeltaMove.z / dt;
        }
        else
        {
            Input.VelocityMove = TransUtil.V3Zero;
        }

        character.TF.rotation = Input.CurRotate;
    }

    /// <summary>
    /// Order matters: the delta is gathered first, the states then read the innerInput flags, and
    /// clearing the flags last makes each request act once.
    /// </summary>
    public void PrepareToMove()
    {
        GetMoveInfo(character.Anim, character.RB, character.TF);
        Inner_PrepareToMove();
        innerInput.Clear();
    }

    public bool IsManualUpdate
    {
        get
        {
            return isManualUpdate;
        }
        set
        {
            isManualUpdate = value;
        }
    }


    /// <summary>
    /// The first hook runs before the delta and states are computed, so it can still change Input.
    /// The second runs after, so it can inspect or adjust the delta before Move applies it.
    /// </summary>
    public void ManualUpdate()
    {
        if (beforePrepareMove != null)
        {
            beforePrepareMove();
        }

        PrepareToMove();

        if (beforeMove != null)
        {
            beforeMove();
        }

        Move();
    }


    private void EndGetUp()
    {
        Input.SetFallState(CharacterFallState.None);
    }

    private System.Action beforeMove;
    public System.Action BeforeMove { set { this.beforeMove = value; } }

    private System.Action beforePrepareMove;
    public System.Action BeforePrepareToMove { set { this.beforePrepareMove = value; } }

    /// <summary>
    /// Converts MoveDir into the character's local space for MoveState's blend values, then updates
    /// the states. Rotation changes only when the horizontal part of RotDir is non-zero and
    /// rotation is enabled. With UseRotDir the target faces RotDir; otherwise the caller's
    /// TargetRotate is kept. SmoothRot moves a fraction of the way per frame, for example 0.02 s ×
    /// TurnSpeed 10 = 0.2 of the gap. Without rotation input both rotations are pinned to the
    /// current transform rotation.
    /// </summary>
    private void Inner_PrepareToMove()
    {
        innerInput.RelativeMoveDir = character.TF.InverseTransformDirection(Input.MoveDir);

        UpdateStates();

        float sqr = Input.RotDir.x * Input.RotDir.x + Input.RotDir.z * Input.RotDir.z;
        if (sqr > 0.00001f && !parameters.DisableRotation)
        {
            // Flattening the direction keeps the LookRotation upright.
            Input.RotDir.y = 0;

            if (parameters.UseRotDir)
            {
                Input.TargetRotate = Quaternion.LookRotation(Input.RotDir, TransUtil.V3Up);
            }

            Input.CurRotate = parameters.SmoothRot
                            ? Quaternion.Slerp(character.RB.rotation,
                                                    Input.TargetRotate,
                                                    TimeManager.TimeDeltaTime * parameters.TurnSpeed)
                            : Input.TargetRotate;
        }
        else
        {
            Input.TargetRotate = Input.CurRotate = character.TF.rotation;
        }

        if (parameters.MatchTarget)
        {
            Input.CurRotate = Input.CurRotate * Input.DeltaRot;
        }
    }

    /// <summary>
    /// The environment is forced to Ground on every pass. The main state is swapped only when the
    /// stored value was different, and the current state is then updated.
    /// </summary>
    private void UpdateStates()
    {
        EnvironmentCharacterState stateEnv = info.EnvironmentState;
        info.EnvironmentState = EnvironmentCharacterState.Ground;
        info.AirState = CharacterAirState.None;

        if (stateEnv != info.EnvironmentState)
        {
            curMainState.Exit();

            curMainState = states[(int)info.EnvironmentState];

            curMainState.Start();

        }
        curMainState.Update();
    }

    /// <summary>
    /// Captures the standing capsule and derives crouch values as half its height and half its
    /// center offset, keeping the crouched capsule anchored at the same base when the center sits
    /// at half height.
    /// </summary>
    private void SetColliderSize()
    {
        capsule_Height = character.CLD.height;
        m_HalfCapsuleHeight = capsule_Height * k_Half;
        m_HalfCapsuleCenter = character.CLD.center * k_Half;

        capsule_Center = character.CLD.center;
    }

    /// <summary>
    /// character is needed by every later step. States come last because GroundState needs the
    /// animator and starts a cross-fade at once.
    /// </summary>
    private void Init()
    {
        character = GetComponent<CharacterInfo>();
        PhysicInit();
        AnimInit();
        StatesInit();
    }

    private void PhysicInit()
    {
        // Physics must not tip the body over; rotation is set only from code in Move.
        character.RB.constraints = RigidbodyConstraints.FreezeRotation;

        SetColliderSize();
    }

    private void AnimInit()
    {
        // Root motion is off so that GetMoveInfo can choose between the animator delta and a
        // fixed-speed delta.
        character.Anim.applyRootMotion = false;

        if (character.AW != null)
        {
            character.AW.AnimEnd += OnEndAnimation;
            character.AW.AnimStart += OnStartAnimation;
            character.AW.AnimExit += OnExitAnimation;
        }
    }

    private void StatesInit()
    {
        // Only slot 0 is filled, and it also becomes the starting main state.
        states = new IState[CharCountEnums.CountEnvironmentStates];
        states[0] = new GroundState(info, innerInput, Input, parameters, character.Anim);

        curMainState = states[0];
        curMainState.Start();
    }

    private void OnDisable()
    {
        SetDefault();
    }

    private void Start()
    {
        Init();
    }

    public event Action BeginGetUp;
    public event Action WasGetUp;

    /// <summary>
    /// Pushes the horizontal velocity from Move into the rigidbody while keeping gravity's vertical
    /// velocity. This is skipped while the character is seated in a vehicle. Fall events fire once
    /// per change of the applied fall state, tracked through prevFall. Fall and FallBack both raise
    /// WasFall.
    /// </summary>
    private void Update()
    {
        if (character.GetCarControl == null || character.GetCarControl.Mode != GetVehicleMode.Seat)
        {
            Vector3 velocity = Input.VelocityMove;
            velocity.y = character.RB.velocity.y;
            character.RB.velocity = velocity;
        }

        Input.CurPos = character.TF.position;

        if (prevFall != info.FallState)
        {
            prevFall = info.FallState;

            switch (info.FallState)
            {
                case CharacterFallState.GetUp:
                    if (BeginGetUp != null)
                    {
                        BeginGetUp();
                    }
                    break;
                case CharacterFallState.None:
                    if (WasGetUp != null)
                    {
                        WasGetUp();
                    }
                    break;

                case CharacterFallState.Fall:
                case CharacterFallState.FallBack:
                    if (WasFall != null)
                    {
                        WasFall();
                    }
                    break;
                default:
                    break;
            }
        }
    }


    private void FixedUpdate2()
    {
        ManualFixedUpdate();
    }

    /// <summary>
    /// Base class that holds the shared references each state works on.
    /// </summary>
    private class ThirdPersonState
    {
        protected StatesThirdCharacter Info;
        protected InputData Input;
        protected Parameters Parameters;
        protected Animator Anim;
        protected InnerInputData InnerInput;

        public ThirdPersonState(StatesThirdCharacter info, InnerInputData innerInput, InputData input, Parameters parameters, Animator anim)
        {
            this.Info = info;
            this.Parameters = parameters;
            this.Input = input;

            this.InnerInput = innerInput;
            this.Anim = anim;
        }
    }

    /// <summary>
    /// Chooses the movement animation from the move state (stand, crouch, and so on) and the move
    /// type. It cross-fades on layer 0 over 0.25 s whenever either value changes. It feeds the Z
    /// and X blend floats every update.
    /// </summary>
    private class MoveState : ThirdPersonState, IState
    {

        public MoveState(StatesThirdCharacter info, InnerInputData innerInput, InputData input, Parameters parameters, Animator anim) :
            base(info, innerInput, input, parameters, anim)
        {
        }

        private void ChangeState()
        {
            int animHash = CharAnimHashes.MoveStates[(int)Info.StateMove, (int)Info.TypeMove];
            Anim.CrossFadeInFixedTime(animHash, 0.25f, 0);
        }

        public void Exit()
        {
            // Exit applies one damped step toward zero rather than setting the floats to zero at
            // once.
            Anim.SetFloat(CharAnimHashes.Z, 0f, Parameters.DampAnim,
                                            TimeManager.TimeDeltaTime);
            Anim.SetFloat(CharAnimHashes.X, 0f, Parameters.DampAnim,
                                            TimeManager.TimeDeltaTime);
        }

        public void Start()
        {
            ChangeState();
        }

        private void CheckInput()
        {
            CharacterMoveState stateMove = Info.StateMove;
            CharacterMoveType typeMove = Info.TypeMove;

            // The lowest index with a raised flag wins. With no flags raised, the current value is
            // kept.
            for (int i = 0; i < InnerInput.StateMove.Length; ++i)
            {
                if (InnerInput.StateMove[i] > 0)
                {
                    stateMove = (CharacterMoveState)i;
                    break;
                }
            }

            for (int i = 0; i < InnerInput.TypeMove.Length; ++i)
            {
                if (InnerInput.TypeMove[i] > 0)
                {
                    typeMove = (CharacterMoveType)i;
                    break;
                }
            }

            if (stateMove != Info.StateMove ||
                typeMove != Info.TypeMove)
            {
                Info.StateMove = stateMove;
                Info.TypeMove = typeMove;

                ChangeState();
            }
        }

        public void Update()
        {
            CheckInput();

            // Builds the blend values. Linear adds a constant 1 forward, while Free2D follows the
            // local input, and both are scaled by the gait speed at index (int)LinearMove.
            // Example: Free2D at speed 1 with RelativeMoveDir (0.6,0,0.8) gives Z 0.8 and X 0.6.
            // Linear alone at speed 0.5 gives Z 0.5 and X 0. Because the checks are bit tests, a
            // type with both bits set gives Z = (1+z)·speed.
            float speed = CommonCharacterInfo.Speed[(int)Info.LinearMove];
            float isLinear = (Info.TypeMove & CharacterMoveType.Linear) != 0 ? 1 : 0;
            float is2D = (Info.TypeMove & CharacterMoveType.Free2D) != 0 ? 1 : 0;

            Anim.SetFloat(CharAnimHashes.Z, (isLinear + InnerInput.RelativeMoveDir.z * is2D) * speed, Parameters.DampAnim,
                                            TimeManager.TimeDeltaTime);
            Anim.SetFloat(CharAnimHashes.X, InnerInput.RelativeMoveDir.x *  is2D * speed, Parameters.DampAnim,
                                            TimeManager.TimeDeltaTime);

        }
    }

    /// <summary>
    /// Holds a table of sub-states indexed by CharacterGroundState. None and Turn do nothing, Fight
    /// cross-fades to the first fight animation, and Fall and Move have their own classes.
    /// </summary>
    private class GroundState : ThirdPersonState, IState
    {
        private static Action empty = () => { };

        private IState[] subStates;

        private IState curSubState;

        public GroundState(StatesThirdCharacter info, InnerInputData innerInput, InputData input, Parameters parameters, Animator anim) :
            base(info, innerInput, input, parameters, anim)
        {
            subStates = new IState[CharCountEnums.CountCharacterGroundStates];

            subStates[(int)CharacterGroundState.None] = new TempState(empty);
            subStates[(int)CharacterGroundState.Fall] = new FallState(info, innerInput, input, parameters, anim);
            subStates[(int)CharacterGroundState.Move] = new MoveState(info, innerInput, input, parameters, anim);
            subStates[(int)CharacterGroundState.Turn] = new TempState(empty);

            subStates[(int)CharacterGroundState.Fight] = new TempState(() =>
            {
                Anim.CrossFadeInFixedTime(CharAnimHashes.FightStates[0], 0.25f, 0);
            });
        }

        /// <summary>
        /// Exits the old sub-state before starting the one selected by Info.GroundState, so at most
        /// one sub-state is active.
        /// </summary>
        private void ChangeState()
        {
            if (curSubState != null)
            {
                curSubState.Exit();
            }

            curSubState = subStates[(int)Info.GroundState];

            curSubState.Start();
        }

        /// <summary>
        /// Resetting to None means the next Start enters the no-op sub-state. The following
        /// CheckInput then moves on to Fall or Move.
        /// </summary>
        public void Exit()
        {
            if (curSubState != null)
            {
                curSubState.Exit();
            }
            Info.GroundState = CharacterGroundState.None;
        }

        public void Start()
        {
            ChangeState();
        }

        /// <summary>
        /// Any raised fall flag (lowest index first), or a fall state that is already applied,
        /// selects the Fall sub-state. Otherwise Move is selected. This method never selects Fight
        /// or Turn. The chosen fall value is written to Info later, by FallState's own CheckInput.
        /// </summary>
        private void CheckInput()
        {
            CharacterGroundState stateGround = Info.GroundState;

            CharacterFallState fallState = Info.FallState;

            for (int i = 0; i < InnerInput.FallState.Length; ++i)
            {
                if (InnerInput.FallState[i] > 0)
                {
                    fallState = (CharacterFallState)i;
                    break;
                }
            }

            // LinearMove is copied from innerInput on every pass, so the gait follows the caller's
            // most recent SetTypeLinearMove.
            Info.LinearMove = (TypeLinearMove)InnerInput.LinearMove;

            if (fallState != CharacterFallState.None)
            {
                stateGround = CharacterGroundState.Fall;
            }
            else
            {
                stateGround = CharacterGroundState.Move;
            }

            if (Info.GroundState != stateGround)
            {
                Info.GroundState = stateGround;

                ChangeState();
            }
        }

        public void Update()
        {
            CheckInput();
            curSubState.Update();
        }
    }

    /// <summary>
    /// Start remembers layer 1's weight, sets it to zero and blocks movement. Exit restores the
    /// weight, unblocks movement and clears the fall state. On the frame it is entered,
    /// Info.FallState may still be None, so the cross-fade comes from Update's CheckInput rather
    /// than from Start.
    /// </summary>
    private class FallState : ThirdPersonState, IState
    {
        private float prevWeight;

        public FallState(StatesThirdCharacter info, InnerInputData innerInput, InputData input, Parameters parameters, Animator anim) :
            base(info, innerInput, input, parameters, anim)
        {
        }

        private void ChangeState()
        {
            // The None slot has no fall animation, so nothing is played for it.
            if(Info.FallState != CharacterFallState.None)
                Anim.CrossFadeInFixedTime(CharAnimHashes.FallStates[(int)Info.FallState], 0.25f, 0);
        }

        public void Exit()
        {
            Info.FallState = CharacterFallState.None;
            Anim.SetLayerWeight(1, prevWeight);
            Parameters.DisableMove = false;
        }

        public void Start()
        {
            prevWeight = Anim.GetLayerWeight(1);
            Anim.SetLayerWeight(1, 0f);
            Parameters.DisableMove = true;
            ChangeState();
        }

        private void CheckInput()
        {
            CharacterFallState fallState = Info.FallState;

            for (int i = 0; i < InnerInput.FallState.Length; ++i)
            {
                if (InnerInput.FallState[i] > 0)
                {
                    fallState = (CharacterFallState)i;
                    break;
                }
            }

            if (fallState != Info.FallState)
            {
                Info.FallState = fallState;
                ChangeState();
            }
        }

        public void Update()
        {
            CheckInput();

            var curAnim = Anim.GetCurrentAnimatorStateInfo(0);
            var nextAnim = Anim.GetNextAnimatorStateInfo(0);

            int curID = curAnim.shortNameHash;
            int nextID = nextAnim.shortNameHash;

            bool resetAnim = false;
            // The loop stops at the first non-None fall index whose animation is not the current
            // one with nothing else queued. ChangeState runs again only when no index stops it.
            for (int i = 0; i < CharAnimHashes.FallStates.Length; ++i)
            {
                if(i == (int)CharacterFallState.None)
                    continue;

                if (curID == CharAnimHashes.FallStates[i])
                {
                    if (nextID == 0 || nextID == CharAnimHashes.FallStates[i])
                        continue;
                }

                resetAnim = true;
                break;
            }

            if (!resetAnim)
            {
                ChangeState();
            }
        }
    }

    /// <summary>
    /// Runs the given action on Start, and does nothing on Exit or Update.
    /// </summary>
    private class TempState : IState
    {
        private Action start = null;

        public TempState(Action actStart)
        {
            this.start = actStart;
        }

        public void Exit()
        {
        }

        public void Start()
        {
            if (start != null)
            {
                start();
            }
        }

        public void Update()
        {
        }
    }
}
