/*
 * Runs a character's weapon-combat state machine. CurrentState and NextState are switched by
 * CombatTransition, which calls StartTransition, BreakTransition and CompleteTransition; these set
 * the aim IK weight and the weight of animator layer 1. Each Update first lets the active IState
 * read InputData, then clears the input. CheckAdditionalOptions and TargetUpdate then write new
 * equip, holster and aim requests before Transition.Update runs. Target tracking looks up an
 * "AimPoint" transform on the target, and FistFight applies melee damage around a hand.
 */
using UnityEngine;

public class CharacterCombat : MonoBehaviour
{
    /// <summary>
    /// Состояние транзишена для понимания во что переходим
    /// </summary>
    public CharacterWeaponCombat NextState;
    /// <summary>
    /// Текущее состояние
    /// </summary>
    public CharacterWeaponCombat CurrentState;
    /// <summary>
    /// Данные для ввода
    /// </summary>
    public InputCharacterCombat InputData;
    
    /// <summary>
    /// Runtime flags. OnValidate copies the inspector fields into this only in edit mode, so
    /// changes made during play do not overwrite it.
    /// </summary>
    public ParametersCharacterCombat Parameters;

    [System.NonSerialized]public Animator Anim;
    
    [SerializeField] private bool IsEquipWeapon;

    [SerializeField] private bool AutoEquipWeapon = true;

    [SerializeField] private bool AutoReload;

    private CharacterInfo character;

    /// <summary>
    /// Readonly, so it must be created in the constructor together with InputData.
    /// </summary>
    public readonly CombatTransition Transition;

    private IKController IK;
    /// <summary>
    /// Выключены ли все слои в состоянии покоя
    /// </summary>
    private bool disableLayerForRelax;

    private IRangeWeapon m_Weapon;

    private IRangeWeapon defaultWeapon;

    private IState defaultCombat;

    private IState currentCombat;
    
    public event System.Action ChangeWeapon;

    [SerializeField] private Transform Chest;
    [SerializeField] private Transform RightHand;
    [SerializeField] private Transform LeftHand;

    private int mask;


    public CharacterCombat()
    {
        InputData = new InputCharacterCombat();
        Transition = new CombatTransition(this);
        InitWeapon();
    }

    private void OnValidate()
    {
        if (Application.isPlaying)
            return;
        Parameters.AutoEquipWeapon = AutoEquipWeapon;
        Parameters.IsEquipWeapon = IsEquipWeapon;
        Parameters.AutoReload = AutoReload;
    }

    /// <summary>
    /// Undoes the IK zeroing done by StartTransition when an aiming-group transition is cancelled.
    /// </summary>
    public void BreakTransition()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                IK.AimIK.IKPositionWeight = 1;
                break;
        }
    }

    public void StartTransition()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // Aim IK is switched off only when moving from Aim, Attack or BetweenAttacks to a
                // state outside that group. Moves inside the group keep it on.
                if (NextState != CharacterWeaponCombat.BetweenAttacks
                    && NextState != CharacterWeaponCombat.Aim
                    && NextState != CharacterWeaponCombat.Attack)
                {
                    IK.AimIK.IKPositionWeight = 0;
                }

                break;
            case CharacterWeaponCombat.Relax:
                if (disableLayerForRelax)
                    Anim.SetLayerWeight(1, 1);
                break;
        }

        switch (NextState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // Free2D movement is forced only when the held weapon type is not 0.
                if (character.CombatControl.CurrentTypeWeapon != 0)
                    character.MoveControl.Input.SetTypeMove(CharacterMoveType.Free2D);
                break;
            case CharacterWeaponCombat.PickUpWeapon:
                break;
            case CharacterWeaponCombat.ReturnBackWeapon:
                break;
        }
    }

    public void CompleteTransition()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.PickUpWeapon:
                break;
            case CharacterWeaponCombat.ReturnBackWeapon:
                // Finishing a holster marks the weapon unequipped. With auto-equip on,
                // ChangeWeapon then lets listeners supply the next weapon.
                Parameters.IsEquipWeapon = false;
                if (Parameters.AutoEquipWeapon && ChangeWeapon != null)
                    ChangeWeapon();
                break;
        }

        // CurrentState is updated before the entry effects for the new state are applied.
        CurrentState = NextState;
        switch (NextState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // IK is only fully on when an aim point exists, since TargetUpdate would otherwise
                // have nothing to point it at.
                IK.AimIK.IKPositionWeight = targAim == null ? 0 : 1;
                break;
            case CharacterWeaponCombat.Relax:
                if (disableLayerForRelax)
                    Anim.SetLayerWeight(1, 0);
                character.MoveControl.Input.SetTypeMove(CharacterMoveType.Free2D);
                break;
        }
    }

    /// <summary>
    /// Turning this off restores layer 1 at once. Turning it on only takes effect on the next entry
    /// into Relax.
    /// </summary>
    public void SetRelaxType(bool state)
    {
        disableLayerForRelax = state;
        if (!state)
        {
            Anim.SetLayerWeight(1, 1);
        }
    }

    public void UnequipWeapon()
    {
        // Only raises an input request, and only if the weapon is currently equipped; EquipWeapon
        // mirrors this for the unequipped case.
        if (Parameters.IsEquipWeapon)
            InputData.ReturnInBackWeapon = 1;
    }

    public void EquipWeapon()
    {
        if (!Parameters.IsEquipWeapon)
            InputData.PickUpWeapon = 1;
    }

    public IRangeWeapon Weapon
    {
        get { return m_Weapon; }
        set
        {
            // Null falls back to the weapon given to SetDefault.
            m_Weapon = value == null ? defaultWeapon : value;
        }
    }

    public int CurrentTypeWeapon { get { return m_Weapon.Info.TYPE; } }

    /// <summary>
    /// Sets the default and current state without calling Exit or Start, unlike ChangeCombat.
    /// </summary>
    public void SetDefault(IRangeWeapon defW, IState defCombat)
    {
        currentCombat = defaultCombat = defCombat;
        m_Weapon = defaultWeapon = defW;
    }

    /// <summary>
    /// Power 0 and 1 hit from the right and left hand for 5 damage; 2 and 3 use the same hands for
    /// 10. Each collider within 0.2 units of the hand (masked layers excluded) gets the same damage
    /// info sent to its first child IDamageReceiver.
    /// </summary>
    public void FistFight(int power)
    {
        Transform pos = null;
        int powerDmg = 1;
        switch (power)
        {
            case 0:
                pos = RightHand;
                break;
            case 1:
                pos = LeftHand;
                break;
            case 2:
                pos = RightHand;
                powerDmg = 2;
                break;
            case 3:
                pos = LeftHand;
                powerDmg = 2;
                break;
        }
        var mas = Physics.OverlapSphere(pos.position, 0.2f, mask, QueryTriggerInteraction.Ignore);

        IDamageReceiver temp;
        IncomeDamageInfo info;
        info = new IncomeDamageInfo();
        info.InDmg = 5 * powerDmg;
        info.ReceivedDmg = info.InDmg;
        info.Owner = character;
        for (int i = 0; i < mas.Length; i++)
        {
            temp = mas[i].GetComponentInChildren<IDamageReceiver>();
            if (temp != null)
            {
                temp.SetDamage( info );
            }
        }
    }

    private void Awake()
    {
        // The mask covers every layer except 28 and 30.
        mask = (1 << 28 | 1 << 30);
        mask = ~mask;
        Init();
    }

    private void Start()
    {
        if (currentCombat != null)
            currentCombat.Start();
    }

    private void OnEnable()
    {
        // Clears layer 1 when there is no weapons inventory or the current subtype is -1, fists,
        // knife or bat.
        OLOLO();
    }

    private void Update()
    {
        // A dead or fallen character gets its input cleared before the state update, so no
        // requests act on it.
        if (!character.LifeControl.Lived ||
            character.MoveControl.IsFallState)
        {
            InputData.Reset();
            character.MoveControl.Input.SetTypeMove(CharacterMoveType.Free2D);
        }
        if (currentCombat != null)
            currentCombat.Update();
        // Input is cleared after the state has consumed it. The checks below then write fresh
        // requests for Transition.Update and the next frame.
        InputData.Reset();
        CheckAdditionalOptions();
        TargetUpdate();
        Transition.Update();
    }

    /// <summary>
    /// Null selects the default state. The old state is exited before the new one starts.
    /// </summary>
    public void ChangeCombat(IState combat)
    {
        if (combat == null)
            combat = defaultCombat;
        if (currentCombat != null)
            currentCombat.Exit();
        currentCombat = combat;
        if (currentCombat != null)
            currentCombat.Start();
    }

    private void OLOLO()
    {
        bool b = false;
        b = character.Inventory.Weapons == null;
        if (!b)
        {
            int a = character.Inventory.Weapons.CurrentSubTypeWeapon;
            WeaponsSubTypes temp = (WeaponsSubTypes)a;

            b = a == -1 || temp == WeaponsSubTypes.FISTS || temp == WeaponsSubTypes.Knife || temp == WeaponsSubTypes.Bat;
        }
        if (b)
        {
            if (character.Anim.GetLayerWeight(1) > 0)
                character.Anim.SetLayerWeight(1, 0);
        }
    }

    private void CheckAdditionalOptions()
    {
        if (!character.LifeControl.Lived ||
            character.MoveControl.IsFallState)
        {
            if (IK != null)
                IK.AimIK.IKPositionWeight = 0;
        }
        else
        {
            if (Parameters.AutoEquipWeapon && !Parameters.IsEquipWeapon)
            {
                InputData.PickUpWeapon = 1;
            }
            if (NextState != CharacterWeaponCombat.ReturnBackWeapon &&
                m_Weapon != null &&
                CurrentTypeWeapon != character.Inventory.Weapons.CurrentTypeWeapon)
            {
                InputData.ReturnInBackWeapon = 1;
            }
        }
    }

    private void Init()
    {
        character = GetComponent<CharacterInfo>();
        Anim = character.Anim;
        IK = character.IK;
        SetAimPoint();
    }

    /// <summary>
    /// A humanoid gets an "AimPoint" on its chest bone. Otherwise a child of Chest is created and
    /// reparented to this transform; without Chest, an error is logged and no aim point exists.
    /// </summary>
    private void SetAimPoint()
    {
        if (Anim.isHuman)
        {
            Anim.SetObjectOnBone("AimPoint", HumanBodyBones.Chest, Vector3.zero, true);
        }
        else
        {
            if (Chest == null)
            {
                Debug.LogError("Animator is not human, then Chest need not null");
                return;
            }
            Chest.CreateChild("AimPoint", Vector3.zero).SetParent(transform);
        }
    }

    private void InitWeapon()
    {
    }

    /// <summary>
    /// CallBack метод для вызова действия при смене цели, если целью назначено null
    /// это значит, что цели нет
    /// </summary>
    public event System.Action<Transform> ChangeTarget;

    private Transform targObj;
    /// <summary>
    /// Данные @AimPoint() на цели
    /// </summary>
    private Transform targAim;

    /// <summary>
    /// Records that a null target has already been reported, so ChangeTarget fires once rather than
    /// every frame.
    /// </summary>
    private bool dirty_IsNullTarget;

    /// <summary>
    /// Цель для прицела
    /// </summary>
    public Transform Target
    {
        get
        {
            return targObj;
        }
        set
        {
            // Assigning the same target again does not re-fire ChangeTarget.
            if (targObj != value)
                InnerSetTarget(value);
        }
    }
    /// <summary>
    /// Точка для прицела персонажа. Если null - то цель нету
    /// </summary>
    public Transform AimTarget { get { return targAim; } }

    private void InnerSetTarget(Transform value)
    {
        targObj = value;
        var isNull = targObj == null;
        targAim = isNull ? null : targObj.FindAimTF("AimPoint");
        if (!isNull && targAim == null)
        {
            // Without an "AimPoint", the target's own transform is aimed at.
            targAim = targObj;
        }

        dirty_IsNullTarget = isNull;
        if (ChangeTarget != null)
            ChangeTarget(targObj);
    }

    private void TargetUpdate()
    {
        // Catches a target whose object was destroyed, where Unity's == null becomes true without
        // the setter being called, and reports it as null once.
        if (targObj == null && !dirty_IsNullTarget)
        {
            dirty_IsNullTarget = true;
            InnerSetTarget(null);
        }

        // Запрещен выстрел без цели и (без цели) АИ прицела
        if (targAim != null)
        {
            if (IK != null)
                IK.AimIK.IKPosition = targAim.position;
            // Aim input is requested on every frame that an aim point exists.
            InputData.Aim = 1;
        }
        else
        {
            if (CurrentState == CharacterWeaponCombat.Aim 
                && IK != null)
            {
                IK.AimIK.IKPositionWeight = 0;
            }
        }
    }

    /// <summary>
    /// Adapter that forwards the Transition hooks to the owning CharacterCombat.
    /// </summary>
    public sealed class CombatTransition : Transition
    {
        protected override void OnStart()
        {
            Combat.StartTransition();
        }

        private CharacterCombat Combat;

        public CombatTransition(CharacterCombat combat)
        {
            Combat = combat;
        }

        public override void Break()
        {
            Combat.BreakTransition();
        }

        public override void Complete()
        {
            Combat.CompleteTransition();
        }
    }
}
