/*
 * Acts as the hub component of a character. On Awake it caches the Unity components and sibling
 * controllers on its GameObject. It also gives itself to every child limb and to every child
 * IContainerInit<CharacterInfo>, and CharacterInventory uses that call to assign itself into
 * Inventory. On Start it wires event bindings between inventory, combat, AI and vehicle entry.
 * Other systems reach the character through the IReceiver and ITargetable members, which route
 * damage to LifeControl, effects to CharacterEffectReceiver and ranged hits to this class. Init
 * must complete before Start, because the bindings read Inventory, CombatControl, AI and
 * GetCarControl as Init leaves them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterInfo : MonoBehaviour, IOwner, IReceiver, IRangeHitReceiver, ITargetable {
    #region VARIABLES
    [System.NonSerialized, HideInInspector]
    public Transform TF;
    [System.NonSerialized, HideInInspector]
    public Transform Parent;
    [System.NonSerialized, HideInInspector]
    public GameObject GO;
    [System.NonSerialized, HideInInspector]
    public Rigidbody RB;
    [System.NonSerialized, HideInInspector]
    public Animator Anim;
    [System.NonSerialized, HideInInspector]
    public CapsuleCollider CLD;
    [System.NonSerialized, HideInInspector]
    public LifeControl LifeControl;
    [System.NonSerialized, HideInInspector]
    public ThirdPersonCharacter MoveControl;
    [System.NonSerialized, HideInInspector]
    public ImprovedAICharacterControl AI;
    [System.NonSerialized, HideInInspector]
    public VisualGetInCar GetCarControl;
    [System.NonSerialized, HideInInspector]
    public Character Character;
    [System.NonSerialized, HideInInspector]
    public IKController IK;
    [System.NonSerialized, HideInInspector]
    public AnimatorWrapper AW;
    [System.NonSerialized, HideInInspector]
    public CharacterCombat CombatControl;
    [System.NonSerialized, HideInInspector]
    public CharacterInventory Inventory;
    [System.NonSerialized, HideInInspector]
    public NPC_HumanAI_Controller NPC_AI;
    [System.NonSerialized, HideInInspector]
    public CharacterEffectReceiver CharacterEffectReceiver;
    /// <summary>
    /// Serialized switch reported through CanTakeEffects; the hidden fields around it are filled at
    /// runtime by Init rather than in the inspector.
    /// </summary>
    public bool TakeEffects = true;
    [System.NonSerialized, HideInInspector]
    public Level Level;
    [System.NonSerialized, HideInInspector]
    public ExpThing Experience;

    /// <summary>
    /// Set at the end of Init; Awake only calls Init while this is false, so a public Init call
    /// made before Awake is not repeated.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// Serialized targeting options, read and replaced through TargetOptions.
    /// </summary>
    [SerializeField]
    TargetableOptions m_CanTargetable;
    public TargetableOptions TargetOptions {
        get {
            return m_CanTargetable;
        }
        set {
            m_CanTargetable = value;
        }
    }

    /// <summary>
    /// Filled by GetLimbs, inactive children included; every limb lookup and damage method below
    /// iterates it, so they need Init to have run first.
    /// </summary>
    private CharacterLimb[] limbs;
    /// <summary>
    /// Cast to int and handed to the bullet hit pool when a ranged hit lands on one of the limbs.
    /// </summary>
    [SerializeField]
    ProjectileHitEffect m_HitEffect = ProjectileHitEffect.Blood;

    public TypeOwner GetTypeOwner {
        get {
            return TypeOwner.Character;
        }
    }

    /// <summary>
    /// Returns true when obj is this character's root GameObject or any limb GameObject, so callers
    /// can skip the character's own colliders; a null transform gives false.
    /// </summary>
    public bool CheckIgnoreObject(Transform obj) {
        if (obj == null)
            return false;

        GameObject col = obj.gameObject;
        if (col == GO)
            return true;

        for (int i = 0; i < limbs.Length; i++) {
            if (limbs[i].GO == col)
                return true;
        }
        return false;
    }

    #region PROPERTY
    public GameObject GameObj {
        get {
            return GO;
        }
    }

    public IOwner Owner {
        get {
            return this;
        }
    }

    public bool CanTakeEffects {
        get {
            return TakeEffects;
        }
    }

    /// <summary>
    /// Damage goes to the LifeControl found in Init, which may be null if the GameObject has none.
    /// </summary>
    public IDamageReceiver DamageReceiver {
        get {
            return LifeControl;
        }
    }

    /// <summary>
    /// Physics forces, collisions and melee hits are not handled at this level; these three return
    /// null.
    /// </summary>
    public IPhysicsForceReceiver PhysicsForceReceiver {
        get {
            return null;
        }
    }

    public ICollisionReceiver CollisionReceiver {
        get {
            return null;
        }
    }

    public IEffectReceiver EffectReceiver {
        get {
            return CharacterEffectReceiver;
        }
    }

    public IMeleeHitReceiver MeleeHitReceiver {
        get {
            return null;
        }
    }

    /// <summary>
    /// Returns this, so ranged hits reach SetRangeHitAbsorbLogicImpulse.
    /// </summary>
    public IRangeHitReceiver RangeHitReceiver {
        get {
            return this;
        }
    }
    #endregion
    #endregion VARIABLES

    /// <summary>
    /// Collects CharacterLimb components in all children, inactive ones included, and gives each
    /// this character as its main receiver, so limb receiver lookups forward back here.
    /// </summary>
    void GetLimbs() {
        limbs = GetComponentsInChildren<CharacterLimb>(true);
        for (int i = 0; i < limbs.Length; i++) {
            limbs[i].Init(this);
        }
    }

    /// <summary>
    /// Sets the multiplier on every limb whose type matches, so two limbs of the same type both
    /// change; the limb setter clamps negatives to 0.
    /// </summary>
    public void SetPercentDamageForLimb(TypeCharacterLimb limb, float percent) {
        for (int i = 0; i < limbs.Length; i++) {
            if (limbs[i].Limb == limb)
                limbs[i].PercentDamage = percent;
        }
    }

    /// <summary>
    /// Scales every limb's multiplier; zero or negative factors are ignored and change nothing.
    /// Example: a Head limb at its default 3 with multiPercent 0.5 becomes 1.5.
    /// </summary>
    public void MultiPercentDamageForAllLimb(float multiPercent) {
        if (multiPercent <= 0)
            return;

        for (int i = 0; i < limbs.Length; i++) {
            limbs[i].PercentDamage *= multiPercent;
        }
    }

    /// <summary>
    /// When the ray hit a limb collider, zeroes impulse through the ref parameter, spawns the
    /// configured hit effect from the hit data and direction, and returns true. For any other
    /// collider it returns false and leaves impulse unchanged. hit.collider must be non-null.
    /// </summary>
    public bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse) {
        GameObject col = hit.collider.gameObject;
        for (int i = limbs.Length - 1; i >= 0; i--) {
            if (limbs[i].GO == col) {
                impulse = 0;
                MonoSingleton<BulletHitPoolController>.I.CreateProjectileHitEffect((int)m_HitEffect, ref hit, ref dir);
                return true;
            }
        }
        return false;
    }

    #region CONTROL_CALLBACKS

    /// <summary>
    /// Attachment points come from the inventory, which is only assigned during Init's container
    /// pass.
    /// </summary>
    public IAnchor Anchor {
        get {
            return Inventory;
        }
    }
    #endregion CONTROL_CALLBACKS

    #region MONO
    void Awake() {
        if (!isInit) {
            Init();
        }
    }

    /// <summary>
    /// Bindings are made in Start, after Awake has run Init, so the references they read are
    /// already gathered.
    /// </summary>
    void Start() {
        CharacterBindsElements();
    }
    #endregion MONO

    // Metods Init
    #region INIT

    void CharacterInitModule() {
        // Each lookup yields null when the component is absent; the bind classes check several of
        // these before subscribing.
        IK = GO.GetComponent<IKController>();
        AW = GO.GetComponent<AnimatorWrapper>();
        MoveControl = GO.GetComponent<ThirdPersonCharacter>();
        AI = GO.GetComponent<ImprovedAICharacterControl>();
        Character = GO.GetComponent<Character>();
        CombatControl = GO.GetComponent<CharacterCombat>();
        CharacterEffectReceiver = GO.GetComponent<CharacterEffectReceiver>();
        NPC_AI = GO.GetComponent<NPC_HumanAI_Controller>();
        // Level and ExpThing may sit on child objects, inactive ones included.
        Level = GO.GetComponentInChildren<Level>(true);
        Experience = GO.GetComponentInChildren<ExpThing>(true);

        // CONTAINERS INIT
        IContainerInit<CharacterInfo>[] ContainerIs = GO.GetComponentsInChildren<IContainerInit<CharacterInfo>>(true);
        // Each child container receives this character; CharacterInventory builds itself here and
        // stores itself in Inventory, so Inventory stays null until this loop.
        for (int i = 0; i < ContainerIs.Length; i++) {
            ContainerIs[i].InitContainer(this);
        }
    }

    /// <summary>
    /// Creates each enabled binding, subscribes it with Bind(true) and keeps it in binds. The
    /// inventory binding's constructor adds Fists to the inventory before InitCombat runs, which
    /// InitCombat needs because it looks that weapon up in the inventory.
    /// </summary>
    void CharacterBindsElements() {
        IBind bind;
        if (BindInvVSCombat) {
            WeaponsKinds defW = WeaponsKinds.Fists;
            bind = new BindInventoryVSCombat(this, defW);
            InitCombat.Init(this, defW);
            bind.Bind(true);
            binds.Add(bind);
        }
        if (BindAIvsCombat) {
            bind = new BindAIControlVsCombat(this);
            bind.Bind(true);
            binds.Add(bind);
        }

        if (m_BindAIvsVehicleControl) {
            bind = new BindCharacterVSVehicleControl(this);
            bind.Bind(true);
            binds.Add(bind);
        }
    }

    /// <summary>
    /// Instantiates the prefab registered for kind and returns the IRangeWeapon found on it or its
    /// children; returns null when no prefab is registered.
    /// </summary>
    IRangeWeapon GetWeapon(WeaponsKinds kind) {
        GameObject go = StaticDataObjects.Weapons.GetPrefab((int)kind);
        if (go != null)
            go = Instantiate(go);

        return go != null ? go.GetComponentInChildren<IRangeWeapon>(true) : null;
    }

    /// <summary>
    /// Order matters: GetUnityComponents sets Anim and GO first, which CharacterInitModule and
    /// CharacterInventory read, and the module pass then sets Inventory.
    /// </summary>
    public void Init() {
        GetUnityComponents();
        LifeControl = GetComponent<LifeControl>();
        GetCarControl = GetComponent<VisualGetInCar>();
        GetLimbs();
        CharacterInitModule();
        isInit = true;
    }

    void GetUnityComponents() {
        GO = gameObject;
        TF = GO.transform;
        Parent = TF.parent;
        RB = GO.GetComponent<Rigidbody>();
        Anim = GO.GetComponent<Animator>();
        CLD = GO.GetComponent<CapsuleCollider>();
    }
    #endregion INIT

    #region LISTENERS

    /// <summary>
    /// Gives the combat control its default weapon by pairing the inventory entry for defWeapon
    /// with a new weapon instance and a CharacterFightCombat state. It does nothing without an
    /// inventory or when the inventory lacks that weapon.
    /// </summary>
    class InitCombat {
        public static void Init(CharacterInfo character, WeaponsKinds defWeapon) {
            if (character.Inventory == null)
                return;

            GlobalWeapon w = character.Inventory.Weapons.GetWeapon(defWeapon);
            if (w == null)
                return;

            IRangeWeapon rw = character.GetWeapon(defWeapon);
            rw.Initialize(character, w);
            character.CombatControl.SetDefault(rw, new CharacterFightCombat(character.CombatControl));
        }
    }

    /// <summary>
    /// Keeps the AI's rotate target in step with the combat control's target.
    /// </summary>
    class BindAIControlVsCombat : IBind {
        CharacterInfo character;
        public BindAIControlVsCombat(CharacterInfo chara) {
            character = chara;
        }

        /// <summary>
        /// Always unsubscribes first, so repeated Bind(true) never adds the handler twice and
        /// Bind(false) leaves it removed. It is skipped when combat or AI is missing.
        /// </summary>
        void IBind.Bind(bool state) {
            if (character.CombatControl == null || character.AI == null)
                return;

            character.CombatControl.ChangeTarget -= OnChangeTarget;
            if (state) {
                character.CombatControl.ChangeTarget += OnChangeTarget;
            }
        }

        void OnChangeTarget(Transform targ) {
            character.AI.SetRotateTarget(targ);
        }
    }

    /// <summary>
    /// Links inventory weapon selection with the combat control; the constructor adds the default
    /// weapon to the inventory.
    /// </summary>
    class BindInventoryVSCombat : IBind {
        CharacterInfo character;

        /// <summary>
        /// When true, inventory weapon changes no longer set ReturnInBackWeapon.
        /// </summary>
        public bool InstanceSwitchWeapon;
        public BindInventoryVSCombat(CharacterInfo chara, WeaponsKinds defWeapon) {
            character = chara;
            if (character.Inventory != null)
                character.Inventory.Weapons.AddWeapon(defWeapon);
        }

        void IBind.Bind(bool state) {
            if (character.Inventory == null)
                return;

            character.CombatControl.ChangeWeapon -= OnChangeWeapon;
            character.Inventory.Weapons.ChangeCurrentWeapon -= OnChangeCurrentWeaponFromInventory;
            if (state) {
                character.CombatControl.ChangeWeapon += OnChangeWeapon;
                character.Inventory.Weapons.ChangeCurrentWeapon += OnChangeCurrentWeaponFromInventory;
            }
        }

        /// <summary>
        /// Runs on the inventory's ChangeCurrentWeapon event and sets the combat input field
        /// ReturnInBackWeapon to 1 unless InstanceSwitchWeapon is set.
        /// </summary>
        void OnChangeCurrentWeaponFromInventory() {
            if (InstanceSwitchWeapon)
                return;

            character.CombatControl.InputData.ReturnInBackWeapon = 1;
        }

        void OnChangeWeapon2() {
        }

        /// <summary>
        /// Runs on the combat control's ChangeWeapon event. If the inventory weapon's type differs
        /// from combat's current type, or is type 0, it builds and equips a new weapon object and
        /// switches the combat state. Otherwise it only re-equips the slot. Example: holding type
        /// 3, switching to 3 takes the EquipSlot branch, while switching to 5 builds a new weapon.
        /// </summary>
        void OnChangeWeapon() {
            GlobalWeapon gw = character.Inventory.Weapons.CurrentWeapon;
            if (gw == null)
                return;

            int weapType = gw.TYPE;
            if (character.CombatControl.CurrentTypeWeapon != weapType || weapType == 0) {

                GameObject go = StaticDataObjects.Weapons.GetPrefab(weapType);
                if (go != null) {
                    // INSTANCE WEAPON
                    go = Instantiate(go);
                    character.Inventory.Weapons.Equip(gw.Info.SlotType, go);
                    IRangeWeapon rw = go.GetComponent<IRangeWeapon>();
                    rw.Initialize(character, gw);
                    // The combat state comes from the static weapon info for this type, not from
                    // the instantiated object.
                    IState ic = StaticDataObjects.Weapons.GetInfo(weapType).GetCombatControl;

                    // Instant attack is enabled only for the player's character and never for
                    // subtype 7.
                    gw.IsInstantAttack = Player.Info == character && gw.SUBTYPE != 7;

                    Transform aimPoint = null;
                    // ALTERNATIVE COMBAT
                    if (weapType == 0) // if Fist
                    {
                        // Fists have no aim point: the animator jumps straight into the first
                        // fight state, and no range combat or animation override is applied.
                        character.Anim.CrossFadeInFixedTime(CharAnimHashes.FightStates[0], 0);
                    }
                    else {
                        aimPoint = rw.View.AimPoint.GetPoint();
                        // For the player, the weapon's aim point is wrapped so its rotation
                        // follows the controller's FakeAimPoint. Subtype 6 gets the grenade
                        // wrapper and a null IK aim transform.
                        if (Player.Info == character) {
                            ITransform targetAimPoint = rw.View.AimPoint;
                            if (gw.SUBTYPE == 6) {
                                rw.View.AimPoint = new UserGrenadeAimPoint(targetAimPoint);
                                aimPoint = null;
                            }
                            else {
                                rw.View.AimPoint = new UserAimPoint(targetAimPoint);
                            }
                        }

                        // For every non-fist type, the state from weapon info must be a
                        // CharacterRangeCombat, since it is configured here with the combat
                        // control and weapon.
                        CharacterRangeCombat com = ic as CharacterRangeCombat;
                        com.Set(character.CombatControl, rw);
                        if (character.IK != null)
                            character.IK.AimIK.AimTransform = aimPoint;
                        // Loads the animation overrides for this weapon kind into the wrapper,
                        // then applies them.
                        character.AW.AddOverrideAnim(CharacterWeaponData.I.GetWeaponAnimations((WeaponsKinds)gw.TYPE).Anims);
                        character.AW.OverrideAnim();
                    }

                    // SET VIEW
                    character.CombatControl.ChangeCombat(ic);
                    character.CombatControl.Weapon = rw;
                }
            }
            else {
                // Combat already holds this weapon type, so only the inventory slot is equipped
                // again and no new object is made.
                character.Inventory.Slots.EquipSlot(gw.Info.SlotType);
            }
        }

        /// <summary>
        /// Player aim point whose position stays at the weapon's aim point. Its rotation looks
        /// toward FakeAimPoint and, while the current subtype is 6, is rotated by -30 degrees
        /// around the player's right axis.
        /// </summary>
        class UserAimPoint : ITransform, IPoint<Transform> {
            ITransform m_Default;
            public UserAimPoint(ITransform def) {
                m_Default = def;
            }

            void IPoint<Transform>.GetInfo(out Vector3 pos, out Quaternion rot) {
                pos = m_Default.GetPoint().position;
                rot = Quaternion.LookRotation(MonoSingleton<PlayerController>.I.ControlWeapon.FakeAimPoint - pos);
                if (Player.Info.Inventory.Weapons.CurrentSubTypeWeapon == 6) {
                    var rotUp = Quaternion.AngleAxis(-30, Player.CurrentObjectPlayerControl.right);
                    rot = rotUp * rot;
                }
            }

            Transform IPoint<Transform>.GetPoint() {
                return m_Default.GetPoint();
            }
        }

        /// <summary>
        /// Same as UserAimPoint, but it applies the -30 degree rotation around the player's right
        /// axis regardless of the current subtype.
        /// </summary>
        class UserGrenadeAimPoint : ITransform, IPoint<Transform> {
            ITransform m_Default;
            public UserGrenadeAimPoint(ITransform def) {
                m_Default = def;
            }


            void IPoint<Transform>.GetInfo(out Vector3 pos, out Quaternion rot) {
                pos = m_Default.GetPoint().position;
                rot = Quaternion.LookRotation(MonoSingleton<PlayerController>.I.ControlWeapon.FakeAimPoint - pos);
                var rotUp = Quaternion.AngleAxis(-30, Player.CurrentObjectPlayerControl.right);
                rot = rotUp * rot;
            }

            Transform IPoint<Transform>.GetPoint() {
                return m_Default.GetPoint();
            }
        }
    }

    /// <summary>
    /// On entering a vehicle the AI's navmesh check is switched off, and if this character drives a
    /// CarInfo its engine is set running; leaving reverses both.
    /// </summary>
    class BindCharacterVSVehicleControl : IBind {
        CharacterInfo character;
        public BindCharacterVSVehicleControl(CharacterInfo chara) {
            character = chara;
        }

        void OnInVehicle(VehicleInfo veh) {
            character.AI.ActiveCheckAgentOnNavmesh = false;
            if (veh.DetailsVehicle.GetDriver() == character.gameObject) {
                var car = veh as CarInfo;
                if (car != null) {
                    car.Controller.EngineRunning = true;
                }
            }
        }

        void OnOutVehicle(VehicleInfo veh) {
            character.AI.ActiveCheckAgentOnNavmesh = true;
            if (veh.DetailsVehicle.GetDriver() == character.gameObject) {
                var car = veh as CarInfo;
                if (car != null) {
                    car.Controller.EngineRunning = false;
                }
            }
        }

        /// <summary>
        /// Same unsubscribe-then-subscribe pattern as the other bindings; skipped without
        /// GetCarControl or AI.
        /// </summary>
        void IBind.Bind(bool state) {
            if (character == null || character.GetCarControl == null || character.AI == null)
                return;

            character.GetCarControl.InVehicle -= OnInVehicle;
            character.GetCarControl.OutVehicle -= OnOutVehicle;
            if (state) {
                character.GetCarControl.InVehicle += OnInVehicle;
                character.GetCarControl.OutVehicle += OnOutVehicle;
            }
        }

    }
    #endregion LISTENERS

    #region BINDS
    /// <summary>
    /// Holds each binding created in CharacterBindsElements.
    /// </summary>
    List<IBind> binds = new List<IBind>(10);
    /// <summary>
    /// Serialized toggles choosing which bindings Start creates.
    /// </summary>
    [SerializeField]
    bool
        BindInvVSCombat = true,
        BindAIvsCombat = true;
    [SerializeField]
    bool
        m_BindAIvsVehicleControl = true;

    /// <summary>
    /// Bind(true) subscribes a binding's handlers and Bind(false) removes them.
    /// </summary>
    interface IBind {
        void Bind(bool state);
    }
    #endregion BINDS
}
