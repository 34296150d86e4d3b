/*
 * Runs a human NPC's behaviour by binding five task handlers (task manager, freedom, simple, fear
 * and fight) to this component and turning game events into fear points, agro points and task
 * orders. Awake caches components from CharacterInfo and subscribes to death. Start binds and
 * resets the handlers, then sets initDone, so later re-enables reset them again. Damage, nearby
 * shots by the player and bumps from the player on foot feed the handlers' point counters. Update
 * runs three timed actions from flags set by public calls, plus a timer-driven idle wander.
 * FightTarget keeps a death subscription on the current target so the target clears itself.
 */
#define UFO_DEBUG_ON
using UnityEngine;
using System;

public class NPC_HumanAI_Controller : NPC_HumanAI_Base {

    /// <summary>
    /// башка выдаст баг если инит fightContains
    /// так что инит только здесь
    /// </summary>
    private bool initDone;




    /// <summary>
    /// У TF проверить на наличие ILifeControl
    /// </summary>
    public Transform FightTarget
    {
        // Reads through to the fight handler, so when Lc_AfterDeath nulls targetTF this getter
        // returns null too.
        get=> fightHandler.targetTF;
        // Setting always unsubscribes from the previous target's death event first, so switching
        // targets never leaves a stale handler; a null value also clears the target.
        set
        {
            ChangeTarget();

            if (value == null)
            {
                fightHandler.targetTF = null;
                return;
            }

            // A value without an ILifeControl, or one that is already dead, leaves targetTF as it
            // was and issues no order.
            var lc = value.GetComponent<ILifeControl>();
            if(lc!=null && lc.Lived)
            {
                lc.AfterDeath += Lc_AfterDeath;
                fightHandler.targetTF = value;

                // The order goes through the task manager with task 1 and force set, and only when
                // the NPC is not already fighting.
                if (currState != AI_NPC_States.FightingState)
                {
                    NPC_Order(AI_NPC_States.FightingState, 1, true);
                }
            }
        }
    }
    #region Changes
    
    
    
    /// <summary>
    /// Корректно сменить цель
    /// </summary>
    private void ChangeTarget(ILifeControl target = null)
    {
        // With an argument, only that object's handler is removed; Lc_AfterDeath uses this path.
        // Without one, the handler comes off whatever targetTF holds now.
        if (target != null)
        {
            target.AfterDeath -= Lc_AfterDeath;
            return;
        }

        if (fightHandler.targetTF != null)
        {
            var lc = fightHandler.targetTF.GetComponent<ILifeControl>();
            if (lc != null)
                lc.AfterDeath -= Lc_AfterDeath;
        }
    }
    #endregion

    #region PublicVariable
    /// <summary>
    /// All five handlers are created with the component and bound to it in InitModule; none is
    /// replaced afterwards.
    /// </summary>
    public AI_Ctrl_TaskManager taskManager = new AI_Ctrl_TaskManager();
    public AI_Ctrl_TasksFreedomHandler freedomHandler = new AI_Ctrl_TasksFreedomHandler();
    public AI_Ctrl_TaskSimpleHandler simpleTaskHandler = new AI_Ctrl_TaskSimpleHandler();
    public AI_Ctrl_TasksFearHandler fearHandler = new AI_Ctrl_TasksFearHandler();
    public AI_Ctrl_TasksFightHandler fightHandler = new AI_Ctrl_TasksFightHandler();

    /// <summary>
    /// At or near zero it is replaced by NextDouble() + 0.3, capped at 1. For example, 0.85 gives
    /// 1.0 and 0.2 gives 0.5, so the result lies in 0.3 to 1.
    /// </summary>
    [Tooltip("0 for random 0.3 - 1")][SerializeField] private float m_SpeedWeapon = 0.5f;
    public bool debugON;
    public bool irresistibleForce;  // Bad
    public bool irresistibleForceActive; // Bad
    public AI_NPC_States relevantState;
    public int relevantTaskName;
    public bool relevantForce;

    private bool exitCar;
    [HideInInspector] public bool pushCar;
    /// <summary>
    /// Elapsed-time accumulator shared by ExitCar and StartRelevant. NPC_ExitFromCar and GoRelevant
    /// both reset it, and if both flags are set each adds delta time to it in the same frame.
    /// </summary>
    private float count;
    /// <summary>
    /// Accumulates time for PushCar only and is reset to 0 once it reaches 2.5 s.
    /// </summary>
    private float pushCount;

    private bool startRelevant;

    public AI_NPC_States currState;
    public AI_NPC_States nextState;
    public int currTask;

    public AI_NPC_SimpleTasks currSimpleTask;
    public AI_NPC_SimpleTasks nextSimpleTask;

    public AI_NPC_FearScenario currFearTask;
    public AI_NPC_FearScenario setFearTask;
    public AI_NPC_FearScenario nextFearTask;

    public AI_NPC_FreedomScenario currFreedomTask;
    public AI_NPC_FreedomScenario setFreedomTask;
    public AI_NPC_FreedomScenario nextFreedomTask;

    public AI_NPC_FightScenario currFightTask;
    public AI_NPC_FightScenario setFightTask;
    public AI_NPC_FightScenario nextFightTask;

    public AI_NPC_FearPoints fearPoints;

    public AI_NPC_ExitOrderTypo exitOrderTypo;
    [HideInInspector] public AI_NPC_IK_Settings npc_AI_IKSettings;
    private ImprovedAICharacterControl m_CharacterAIControl;
    [HideInInspector] public NPC_HumanSoundController npc_SoundController;
    [HideInInspector] public CharacterInfo character;
    [HideInInspector] public WalkerController lines;
    [HideInInspector] public Transform CharTF;
    [HideInInspector] public AudioSource npc_AudioSource;
    [HideInInspector] public Animator npc_animator;
    [HideInInspector] public Collider npc_collider;
    public bool haveWeapon;
    public WeaponsKinds npcWeapon;
    #endregion

    #region PrivateVariable
    private Vector3 m_IdlePoint;
    #endregion
    #region Awake | OnEnable | OnDisable | OnDestroy()
    /// <summary>
    /// Death is subscribed here and removed only in OnDestroy, so a disabled NPC keeps it, while
    /// damage is tied to enable/disable.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        npc_SoundController = GetComponent<NPC_HumanSoundController>();
        character = GetComponent<CharacterInfo>();
        npc_collider = character.CLD;
        CharTF = character.TF;
        npc_animator = character.Anim;
        character.LifeControl.EmptyDeath += NPC_EventDeath;
        lines = GetComponent<WalkerController>();
        
    }
    protected void OnEnable()
    {
        // Taken on every enable, including the first, and removed in OnDisable, so it never
        // stacks.
        character.LifeControl.TakenDamage += NPC_EventTakeDamage;
        if (initDone)
        {
            DefaultModule();
            DefaultSet();
            PlusEvents(true);
        }
    }
    private void OnDisable()
    {
        character.LifeControl.TakenDamage -= NPC_EventTakeDamage;
        // OnDisable also stops coroutines started on this component.
        PlusEvents(false);
        StopAllCoroutines();
    }
    private void OnDestroy()
    {
        character.LifeControl.EmptyDeath -= NPC_EventDeath;
    }
    #endregion
    #region Update()
    /// <summary>
    /// Each flag is cleared by its own handler once its delay has elapsed, so each action completes
    /// only once per trigger.
    /// </summary>
    private void Update()
    {
        if (pushCar)
            PushCar();

        if (exitCar)
            ExitCar();

        if (startRelevant)
            StartRelevant();

        // ChaosMove replaces mt with a fresh 3 to 6 s timer only when it actually sends the NPC
        // somewhere.
        if(mt.Tick())
        {
            ChaosMove();
        }
    }
    #endregion
    #region Start()
    protected override void Start()
    {
        base.Start();
        
        InitModule();

        // Start subscribes here because the first OnEnable skipped PlusEvents while initDone was
        // false.
        PlusEvents(true);

        if (m_SpeedWeapon <= 0.0001f)
            m_SpeedWeapon = Mathf.Min((float) MasterScript.rand.NextDouble() + 0.3f, 1f);

        fightHandler.SetWeaponSpeed(m_SpeedWeapon);

        initDone = true;
        
    }
    private void InitModule()
    {
        freedomHandler.InitModule(this);
        simpleTaskHandler.InitModule(this);
        taskManager.InitModule(this);
        fearHandler.InitModule(this);
        fightHandler.InitModule(this);

        // The handlers must be bound before DefaultModule resets them and before the fight handler
        // receives the weapon speed.
        if (m_SpeedWeapon <= 0.001)
            m_SpeedWeapon = Mathf.Min((float)MasterScript.rand.NextDouble() + 0.3f, 1f);

        fightHandler.SetWeaponSpeed(m_SpeedWeapon);

        DefaultModule();
        DefaultSet();
    }
    /// <summary>
    /// Called once from InitModule and again on each re-enable, so a reused NPC starts from handler
    /// defaults.
    /// </summary>
    private void DefaultModule()
    {
        freedomHandler.DefaultModule();
        simpleTaskHandler.DefaultModule();
        taskManager.DefaultModule();
        fearHandler.DefaultModule();
        fightHandler.DefaultModule();
    }

    private void DefaultSet()
    {
        // npc_main comes from the base class. Copying Lived here means an NPC re-enabled while
        // dead starts marked as not alive.
        npc_main.npc_Alive = character.LifeControl.Lived;
        npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
    }
    #endregion
    #region PublicFunction
    /// <summary>
    /// The relevant state, task and force are applied by StartRelevant after 0.1 s of TimeManager
    /// time.
    /// </summary>
    public void GoRelevant()
    {
        count = 0;
        startRelevant = true;
    }
    private void PlusEvents(bool state)
    {
        // Removing before adding means repeated PlusEvents(true) calls leave exactly one
        // subscription.
        ShootsController.Instance.Shoots -= NPC_EventFearShooting;
        if (state)
            ShootsController.Instance.Shoots += NPC_EventFearShooting;
    }
    #endregion

    private MasterTimer mt = new MasterTimer(0, 2, 1);
    private void ChaosMove()
    {
        // Only an NPC set to movable idle (SetMovableIdle) wanders while it has a fight target.
        if(FightTarget!=null && m_CharacterAIControl != null)
        {
            // Each component of insideUnitSphere lies in -1 to 1, so after subtracting 0.5 and
            // doubling, each axis offset lies in -3 to 1. A zero sphere point gives an offset of
            // (-1, -1, -1). The height is then replaced with 20.
            Vector3 pos = (UnityEngine.Random.insideUnitSphere - Vector3.one / 2) * 2 + m_IdlePoint;
            pos.y = 20f;
            m_CharacterAIControl.TypeMove = TypeLinearMove.Walk;
            m_CharacterAIControl.SetTarget(pos);

            // NextDouble in 0 to 1 gives a delay of 3 to 6 s before the next wander step.
            float nextTime = (float)MasterScript.rand.NextDouble() * 3 + 3;
            mt = new MasterTimer(nextTime, nextTime, 1);
        }
    }

    public void SetMovableIdle(bool flag = true)
    {
        // The idle anchor for ChaosMove, which waits for this call.
        m_IdlePoint = transform.position;

        if (m_CharacterAIControl == null)
            m_CharacterAIControl = GetComponent<ImprovedAICharacterControl>();
    }

    /// <summary>
    /// Detaches itself from WasReachedTarget, so each subscription fires once, and arms the next
    /// wander in 3 to 6 s.
    /// </summary>
    private void EndMoveableIdleAction()
    {
        m_CharacterAIControl.WasReachedTarget -= EndMoveableIdleAction;

        float nextTime = (float)MasterScript.rand.NextDouble() * 3 + 3;
        mt = new MasterTimer(nextTime, nextTime, 1);

    }

    #region NPC_Order()
    /// <summary>
    /// Task numbers mean something only to the task manager; this component just forwards them.
    /// </summary>
    public void NPC_Order(AI_NPC_States typo, int task, bool force)
    {
        taskManager.TM_TaskSet(typo, task, force);
    }

    public void NPC_OrderExitTaskManager(AI_NPC_States typo, int task, AI_NPC_ExitOrderTypo exitTypo)
    {
        taskManager.TM_ExitProcess(typo, task, exitTypo);
    }
    #endregion

    /// <summary>
    /// If sender is not an ILifeControl, abj is null and ChangeTarget falls back to detaching from
    /// the current targetTF. Either way the target is cleared.
    /// </summary>
    private void Lc_AfterDeath(object sender, DeathArgs e)
    {
        var abj = sender as ILifeControl;
        ChangeTarget(abj);
        fightHandler.targetTF = null;
    }

    #region Event
    /// <summary>
    /// Only a Player-tagged object with VisualGetInCar that is not in a vehicle counts. It becomes
    /// the freedom target, adds push agro and requests freedom task 4 without force.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            VisualGetInCar veiCl = col.gameObject.GetComponent<VisualGetInCar>();
            if (veiCl != null)
            {
                if (veiCl.CharInVehicle)
                    return;

                freedomHandler.freedomTargetTF = Player.CurrentObjectPlayerControl;
                fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_PushHim);
                taskManager.TM_TaskSet(AI_NPC_States.FreedomState, 4, false); 
            }
        }
    }

    /// <summary>
    /// Counts only shots within ShootsController's distance check that come from the current player
    /// object and not from this NPC. Each one adds massive-panic fear and heard-shot agro.
    /// </summary>
    private void NPC_EventFearShooting(GameObject sender)
    {
        if(sender!=null && ShootsController.Instance.CheckDistance(character.TF, sender.transform))
        {
            if (sender == gameObject)
                return;

            if(sender.transform != Player.CurrentObjectPlayerControl)
                return;

            fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_MassivePanic,fearPoints);
            fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_HearsShoot);
        }
    }

    private void NPC_EventTakeDamage(object sender,DamageArgs args)
    {        
        // Damage is accepted when the source GameObject is Player-tagged. If there is no source
        // GameObject, the owner's object is checked instead. With neither, the damage is accepted.
        var owner = args.Dmg.Source as GameObject;
        // The float damage is truncated, so 12.9 becomes 12 in both point counters.
        int dmg = (int)args.Dmg.ReceivedDmg;

        if (owner != null)
        {
            if (owner.tag != "Player")
                return;
        }
        else if (args.Dmg.Owner != null)
        {
            GameObject evOwner = args.Dmg.Owner.GameObj;
            if (evOwner.tag != "Player")
                return;
        }

        fearHandler.points.takeDamage = dmg;
        fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_TakeDamage, fearPoints);
        // An absolute HP threshold, checked after the damage was applied, that adds low-HP fear on
        // top of the take-damage fear.
        if (character.LifeControl.HealthPoints.Value <= 25)
        {
            fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_LowHP, fearPoints);
        }
        fightHandler.points.takeDamage = dmg;
        fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_TakeDMG);
        fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_FirstDMG);

        npc_SoundController.SoundPlayHurt();
    }

    /// <summary>
    /// Forces the CurrentState task 0 at once, then deactivates the object 3 s later. Invoke finds
    /// SetDead by its name string, so renaming SetDead breaks this.
    /// </summary>
    private void NPC_EventDeath()
    {
        taskManager.TM_TaskSet(AI_NPC_States.CurrentState, 0, true);
        Invoke("SetDead", 3);
    }

    private void SetDead()
    {
        gameObject.SetActive(false);
    }
    #endregion
    #region Exit From Car
    public void NPC_ExitFromCar()
    {
        count = 0;
        exitCar = true;
    }
    /// <summary>
    /// After 2.5 s the flag clears. The paused task resumes only if irresistibleForceActive was set
    /// and the NPC is still alive.
    /// </summary>
    private void PushCar()
    {
        pushCount += TimeManager.TimeDeltaTime;
        if (pushCount >= 2.5f)
        {
            pushCar = false;
            pushCount = 0;
            if (irresistibleForceActive && character.LifeControl.Lived)
            {
                irresistibleForceActive = false;
                taskManager.TM_ResumeTask();
            }
        }
    }
    /// <summary>
    /// After 3.4 s the NPC is handed back to the walker system and lane movement, given its
    /// relevant task, and credited with vehicle-theft fear and agro.
    /// </summary>
    private void ExitCar()
    {
        count += TimeManager.TimeDeltaTime;
        if (count >= 3.4f)
        {
            exitCar = false;
            WalkerMetaController.I.InsertPeople(gameObject);
            lines.enabled = true;
            character.MoveControl.SetDefault();
            lines.MoveNearLane();
            taskManager.TM_TaskSet(relevantState, relevantTaskName, relevantForce);
            fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_StealVehicle,fearPoints);
            fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_StealVenchile);
        }
    }
    #endregion

    #region StartRelevant
    /// <summary>
    /// The 0.1 s delay uses count, which GoRelevant reset to 0.
    /// </summary>
    private void StartRelevant()
    {
        count += TimeManager.TimeDeltaTime;
        if(count>=0.1f)
        {
            startRelevant = false;
            taskManager.TM_TaskSet(relevantState, relevantTaskName, relevantForce);
        }
    }
    #endregion
}
