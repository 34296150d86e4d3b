/*
 * Holds the game-wide player and mission actions, and the singleton that connects the player's
 * character to input, camera, health, money, weapons, clothes and vehicles. On Awake the
 * controller copies level and experience from the target character. Start hands that character to
 * each subsystem, turns on user movement and subscribes to the Player activity event. Update then
 * feeds touch-pad look and joystick move into the camera and the movement control every frame.
 * HealthControl and CurrencyControl mirror their values into StaticData.PD and re-raise changes as
 * events, and HealthControl forwards death and resurrection into GlobalEventInGame. Destroy resets
 * those global actions to empty lambdas, dropping every handler added to them.
 */
using System;
using UnityEngine;

public static class GlobalEventInGame
{
    /// <summary>
    /// Each action starts as an empty lambda, so callers invoke it without a null check; handlers
    /// are added with += and are all discarded by SetDefault.
    /// </summary>
    public static Action PlayerIsDeath = () => { }; // смерть игрока

    public static Action PlayerRespawn = () => { }; // возрождение игрока

    public static Action MissionFail = () => { }; // провал миссии

    public static Action MissionComplete = () => { }; // завершение миссии

    /// <summary>
    /// Replaces all four actions with fresh empty lambdas, discarding every handler attached so
    /// far; PlayerController.Destroy calls it.
    /// </summary>
    public static void SetDefault()
    {
        PlayerIsDeath = () => { };
        PlayerRespawn = () => { };
        MissionFail = () => { };
        MissionComplete = () => { };
    }
}
/// <summary>
/// Reusable payload for currency events: CurrencyControl keeps one instance per currency and
/// overwrites it before each raise, so a handler that needs the values later must copy them rather
/// than keep the object.
/// </summary>
public class CurrencyEventArgs
{
    public int Value;

    public int LastAddValue;

    public CurrencyEventArgs()
    {
    }

    /// <summary>
    /// Value is the stored amount after the change and diff is the signed step from the previous
    /// amount; money going from 100 to 150 gives Set(150, 50).
    /// </summary>
    public void Set(int value, int diff)
    {
        Value = value;
        LastAddValue = diff;
    }
}
public class PlayerController : MonoSingleton<PlayerController>
{

    /// <summary>
    /// The character this controller drives; it must be assigned in the scene before Awake, because
    /// InitOnAwake reads its Level and Experience.
    /// </summary>
    public CharacterInfo PlayerTarget;
    /// <summary>
    /// Filled in from PlayerTarget during OnAwake, not from serialized data.
    /// </summary>
    [NonSerialized]
    public ExpThing Experience;

    [NonSerialized]
    public Level Level;

    /// <summary>
    /// When set, Start gives the player a G_17 with unlimited ammo and makes it the current weapon.
    /// </summary>
    [SerializeField]
    private bool m_UnlimitPistol;

    public HealthControl ControlHealth = new HealthControl();

    private MediatorDeath deathPlayer = new MediatorDeath();

    public CurrencyControl ControlCurrency = new CurrencyControl();

    public PlayerWeaponControl ControlWeapon = new PlayerWeaponControl();

    public ClothControl ControlCloth = new ClothControl();

    /// <summary>
    /// Movement input sink: Update passes it a CharacterMoveData every frame, and its Active flag
    /// is switched by SetUserControl, SetAIControl and DeactiveMoveControl.
    /// </summary>
    public IUserMoveControl<CharacterInfo, CharacterMoveData> MoveControl = new ThirdPersonUserControl();

    // Контроль транспорта
    public VehicleUserMover VehicleControl = new VehicleUserMover();

    private FreeLookCam freeLookCam;

    private Vector2 look;

    private Vector2 move;
    /// <summary>
    /// Start grants the start pack only when this flag is set and MainTestPanel.IsTestMode is also
    /// true.
    /// </summary>
    [SerializeField]
    private bool AddInStartPack = true;

    /// <summary>
    /// A single instance reused every frame; Update overwrites its fields before each MoveUpdate
    /// call.
    /// </summary>
    private CharacterMoveData moveData = new CharacterMoveData();
    protected override void OnAwake()
    {
        InitOnAwake();
    }

    /// <summary>
    /// Removes this controller's Player.Active handler and clears every handler on the global game
    /// actions, including those of other objects.
    /// </summary>
    protected override void Destroy()
    {
        Player.Active -= OnPlayerActive;
        GlobalEventInGame.SetDefault();
    }


    private void InitOnAwake()
    {
        Level = PlayerTarget.Level;
        Experience = PlayerTarget.Experience;
    }

    // Use this for initialization
    void Start()
    {
        // FreeLookCam.I is cached because Update uses it every frame; Start runs after the scene's
        // Awake calls, so that singleton and Player.Info are set by then.
        freeLookCam = FreeLookCam.I;

        ControlHealth.SetPlayerHealth(PlayerTarget.LifeControl);
        MoveControl.Init();
        MoveControl.SetTarget(PlayerTarget);
        VehicleControl.Init(PlayerTarget);
        ControlWeapon.Init(PlayerTarget);
        ControlCloth.Init(PlayerTarget);
        ControlCurrency.Init();
        SetUserControl();
        PlayerTarget.MultiPercentDamageForAllLimb(0.3f);
        // Player.Active is raised from Player.OnEnable and OnDisable and toggles user movement;
        // Destroy removes this handler.
        Player.Active += OnPlayerActive;
        // Stops the music when the player's LifeControl raises EmptyDeath.
        Player.Info.LifeControl.EmptyDeath += StopMusic;
        if (m_UnlimitPistol)
        {
            ControlWeapon.AddWeapon(WeaponsKinds.G_17);
            ControlWeapon.SetUnlimitedAmmo(WeaponsKinds.G_17, true);
            ControlWeapon.SetCurrentWeapon(WeaponsKinds.G_17);
        }
        if (AddInStartPack && MainTestPanel.IsTestMode)
        {

            StartPack();
        }

    }

    private void StopMusic()
    {
        MusicController.Stop(true);
    }

    /// <summary>
    /// Test-mode grant: the 50000 money goes through the Money setter, so currency listeners fire.
    /// Ammo and kits are added only when the character has an inventory.
    /// </summary>
    private void StartPack()
    {
        Debug.Log("Add_StartPack");
        ControlCurrency.Money += 50000;
        if (PlayerTarget.Inventory != null)
        {
            ControlWeapon.AddWeaponAmmo(WeaponsKinds.G_17, 3000);
            ControlWeapon.AddWeaponAmmo(WeaponsKinds.ShotShower, 3000);
            ControlWeapon.AddWeaponAmmo(WeaponsKinds.M_2004, 3000);
            ControlWeapon.AddWeaponAmmo(WeaponsKinds.Stack_1798, 3000);

            MonoSingleton<PackagesControl>.I.AddPackage(TypePackage.ArmorKit, 5);
            MonoSingleton<PackagesControl>.I.AddPackage(TypePackage.AidKit, 5);

        }
    }

    /// <summary>
    /// Handler for Player.Active. Enabling the player object restores user movement, and disabling
    /// it turns off both user and AI movement.
    /// </summary>
    private void OnPlayerActive(bool state)
    {
        if (state)
        {
            SetUserControl();
        }
        else
        {
            DeactiveMoveControl();
        }
    }

    public void DeactiveMoveControl()
    {
        PlayerTarget.AI.Active(false);
        MoveControl.Active = false;
    }

    /// <summary>
    /// The three control modes differ only in which of the two switches is on. AI is turned off
    /// before user control is turned on, and user control is turned off before AI is turned on, so
    /// at most one drives the character at a time.
    /// </summary>
    public void SetUserControl()
    {
        PlayerTarget.AI.Active(false);
        MoveControl.Active = true;
    }

    public void SetAIControl()
    {
        MoveControl.Active = false;
        PlayerTarget.AI.Active(true);
    }

    /// <summary>
    /// OnEnable runs before Start, so on the first enable HealthControl has no LifeControl yet and
    /// keeps isActive false; SetPlayerHealth in Start then activates it.
    /// </summary>
    void OnEnable()
    {
        ControlHealth.Active(true);
        deathPlayer.Active(true);
    }

    void OnDisable()
    {
        ControlHealth.Active(false);
        deathPlayer.Active(false);
    }

    // Update is called once per frame
    void Update()
    {
        // While the player drives, Player.CurrentObjectPlayerControl holds the vehicle's
        // transform, so the camera follows the vehicle. It falls back to the character's transform
        // when that field is null.
        look = TouchPad.I.PublicMotionPoint;
        move = MobileJoystick.I.MotionPoint;

        Transform curObj = Player.CurrentObjectPlayerControl;
        if (curObj == null)
            curObj = Player.Info.TF;

        if (curObj != null)
            freeLookCam.ManualUpdate(look, TimeManager.TimeDeltaTime, curObj);

        // Passes the joystick direction together with the camera rotation, after the camera has
        // been updated for this frame.
        moveData.MoveDir = move;
        moveData.Rot = freeLookCam.camTrans.rotation;

        MoveControl.MoveUpdate(moveData);

        ControlWeapon.ManualUpdate();
    }

    #region Subsystem
    //===============================================================//

    public class HealthControl
    {
        public int CountDeathInSession;

        public int LastTimeDeath;
        public event Action<ILifeControl> SwitchTarget;

        public event Action<FloatValue> ChangeHealth;

        public event Action<FloatValue> ChangeArmor;

        public event Action<int> OnTakeDamage;

        /// <summary>
        /// Null until SetPlayerHealth runs; every property below dereferences it, so reading any of
        /// them earlier throws NullReferenceException.
        /// </summary>
        public LifeControl lifeControl;

        private bool isActive;

        private bool isDeath;

        public HealthControl()
        {
            CountDeathInSession = 0;
            LastTimeDeath = -1;
        }

        public float CurrentHealth
        {
            get
            {
                return lifeControl.HealthPoints.Value;
            }
            set
            {
                lifeControl.SetHealth(value);
            }
        }

        public float CurrentArmor
        {
            get
            {
                return lifeControl.ArmorPoints.Value;
            }
            set
            {
                lifeControl.SetArmor(value);
            }
        }

        public float MaxHealth
        {
            get
            {
                return lifeControl.HealthPoints.Max;
            }
            set
            {
                // Keeps the current health and changes only the maximum through the three-argument
                // SetHealth.
                lifeControl.SetHealth(lifeControl.CurrentHealth, -1f, value);
            }
        }

        public float MaxArmor
        {

            get
            {
                return lifeControl.ArmorPoints.Max;
            }
            set
            {
                lifeControl.SetArmor(lifeControl.ArmorPoints.Value, -1f, value);
            }
        }

        /// <summary>
        /// A null argument is ignored and the previous target is kept. A previous target's handlers
        /// are removed before the reference is replaced. On the first call Active(true) then
        /// subscribes to the new target, and Set restores the saved values.
        /// </summary>
        public void SetPlayerHealth(LifeControl healther)
        {
            if (healther == null)
                return;

            if (lifeControl != null)
            { // Если был установлен раньше - отписать от эвентов с ним работающих					
                SetEvents(false);
            }

            lifeControl = healther;
            Active(true);
            Set();
        }

        private void Set()
        {
            // The saved values are read first: setting a maximum raises a change that writes the
            // current values to player data.
            float health = StaticData.PD.CurrentHealth;
            float armor = StaticData.PD.CurrentArmor;
            MaxHealth = StaticData.MaxPlayerHealth;
            MaxArmor = StaticData.MaxPlayerArmor;
            CurrentHealth = health;
            CurrentArmor = armor;
        }

        /// <summary>
        /// Both directions must run against the same lifeControl, which is why SetPlayerHealth
        /// unsubscribes before it swaps the reference.
        /// </summary>
        private void SetEvents(bool state)
        {
            if (state)
            {
                lifeControl.Change += OnChangeLife;
                lifeControl.EmptyDeath += DeathPlayer;
                lifeControl.AfterResurrection += PlayerRespawn;
                lifeControl.TakenDamage += OnTakenDamage;
            }
            else
            {
                lifeControl.Change -= OnChangeLife;
                lifeControl.EmptyDeath -= DeathPlayer;
                lifeControl.AfterResurrection -= PlayerRespawn;
                lifeControl.TakenDamage -= OnTakenDamage;
            }
        }

        /// <summary>
        /// Truncates the received damage to an int for OnTakeDamage; for example, 12.7 becomes 12.
        /// </summary>
        void OnTakenDamage(object sender, DamageArgs args)
        {
            if (OnTakeDamage != null)
            {
                OnTakeDamage((int)args.Dmg.ReceivedDmg);
            }
        }

        /// <summary>
        /// Repeated calls with the same state do nothing, so handlers are never attached twice.
        /// Without a LifeControl the flag stays false, so a later Active(true) tries again.
        /// </summary>
        public void Active(bool state)
        {
            if (state == isActive)
            {
                return;
            }

            if (lifeControl != null)
            {
                isActive = state;
                SetEvents(state);
            }
            else
                isActive = false;
        }

        /// <summary>
        /// Forwards to the global action, which reaches PlayerDeathController and any other
        /// subscriber.
        /// </summary>
        private void DeathPlayer()
        {
            GlobalEventInGame.PlayerIsDeath();
        }

        private void PlayerRespawn(object sender, ResurrectionArgs args)
        {
            GlobalEventInGame.PlayerRespawn();
        }

        /// <summary>
        /// One Change event may carry health, armor or both; each flagged part is saved and
        /// re-raised separately.
        /// </summary>
        private void OnChangeLife(MonoBehaviour sender, LifeArgs args)
        {
            if (args.ChangeHealth)
            {
                OnChangeHealth(args.Health);
            }
            if (args.ChangeArmor)
            {
                OnChangeArmor(args.Armor);
            }
        }

        /// <summary>
        /// The value is saved before the event is raised, so ChangeHealth handlers already find it
        /// in StaticData.PD.
        /// </summary>
        private void OnChangeHealth(FloatValue info)
        {
            StaticData.PD.CurrentHealth = info.Value;
            if (ChangeHealth != null)
            {
                ChangeHealth(info);
            }
        }

        private void OnChangeArmor(FloatValue info)
        {
            StaticData.PD.CurrentArmor = info.Value;
            if (ChangeArmor != null)
            {
                ChangeArmor(info);
            }
        }
    }

    public class MediatorDeath
    {
        private bool isActive;
        public MediatorDeath()
        {
        }

        /// <summary>
        /// Ignores repeated states; PlayerController toggles it from OnEnable and OnDisable.
        /// </summary>
        public void Active(bool state)
        {
            if (isActive == state)
            {
                return;
            }

            isActive = state;
            FailMission(state);
        }

        private void Death()
        {

        }

        private void FailMission(bool state)
        {
        }
    }

    /// <summary>
    /// Money and gems are stored only in StaticData.PD. Each property reads and writes there and,
    /// on every set, raises both an int event and an args event, even when the value is unchanged.
    /// </summary>
    public class CurrencyControl
    {
        public delegate void ChangeCurrency(CurrencyEventArgs args);
        public event ChangeCurrency ChangeMoneyWithArgs;
        public event Action<int> ChangeMoney;

        public event ChangeCurrency ChangeGemsWithArgs;
        public event Action<int> ChangeGems;

        private CurrencyEventArgs moneyArgs = new CurrencyEventArgs();

        private CurrencyEventArgs gemsArgs = new CurrencyEventArgs();

        public int Money
        {
            get
            {
                return StaticData.PD.Money;
            }
            set
            {
                int previous = StaticData.PD.Money;

                StaticData.PD.Money = value;
                // The events report the value read back from PD after the write, not the argument
                // that was passed in.
                int newValue = StaticData.PD.Money;
                if (ChangeMoney != null)
                {
                    ChangeMoney(newValue);
                }
                if (ChangeMoneyWithArgs != null)
                {
                    // diff is the new value minus the previous one; spending 30 out of 100 gives
                    // Set(70, -30).
                    moneyArgs.Set(newValue, newValue - previous);
                    ChangeMoneyWithArgs(moneyArgs);
                }
            }
        }

        public int Gems
        {
            get
            {
                return StaticData.PD.Gems;
            }
            set
            {
                int previous = StaticData.PD.Gems;

                StaticData.PD.Gems = value;
                int newValue = StaticData.PD.Gems;
                if (ChangeGems != null)
                {
                    ChangeGems(newValue);
                }
                if (ChangeGemsWithArgs != null)
                {
                    gemsArgs.Set(newValue, newValue - previous);
                    ChangeGemsWithArgs(gemsArgs);
                }
            }
        }

        /// <summary>
        /// Assigns each stored amount to itself, which leaves the amounts unchanged but raises
        /// every currency event once with diff 0, so listeners receive the starting values.
        /// </summary>
        public void Init()
        {
            Money = StaticData.PD.Money;
            Gems = StaticData.PD.Gems;
        }
    }

    /// <summary>
    /// Keeps the clothing records in StaticData.PD in step with the character's clothes inventory:
    /// Init replays the saved records into the inventory, and later inventory events write back to
    /// them.
    /// </summary>
    public class ClothControl
    {
        private CharacterInfo character;

        public void SetInSlot(ClothKinds kind, bool state)
        {
            character.Inventory.Clothes.Dress(kind, state);
        }

        public void AddClothesAndSetInSlot(ClothKinds kind)
        {
            character.Inventory.Clothes.AddAndDress(kind);
        }

        public bool GetClothStatus(ClothKinds kind)
        {
            return character.Inventory.Clothes.GetClothStatus(kind);
        }

        public bool GetClothDressStatus(ClothKinds kind)
        {
            return character.Inventory.Clothes.GetClothDressStatus(kind);
        }

        /// <summary>
        /// Looks up keys 0 to Count-1 in PD.Clothes and adds each cloth whose value is 1. It then
        /// reads ClothesOnHero as slot to cloth ID, with -1 meaning empty; for example, a
        /// ClothesOnHero entry holding 7 dresses ClothKinds 7.
        /// </summary>
        private void CheckSlots()
        {
            for (int i = 0; i < StaticData.PD.Clothes.Count; i++)
            {
                int value = StaticData.PD.Clothes[i];

                if (value == 1)
                {
                    character.Inventory.Clothes.AddClothes((ClothKinds)i);
                }
            }

            for (int i = 0; i < StaticData.PD.ClothesOnHero.Count; i++)
            {
                int value = StaticData.PD.ClothesOnHero[i];

                if (value > -1)
                    character.Inventory.Clothes.Dress((ClothKinds)value, true);
            }
        }
        /// <summary>
        /// Passing the same character again does nothing. Handlers on the old character's clothes
        /// are removed before switching. The new character is subscribed and replayed only when it
        /// has an inventory with clothes.
        /// </summary>
        public void Init(CharacterInfo chara)
        {
            if (chara == character)
                return;

            if (character != null)
            { //Если нужно отписаться
                character.Inventory.Clothes.Change -= OnChange;
                character.Inventory.Clothes.AddCloth -= OnAddCloth;
            }

            character = chara;

            if (character != null && character.Inventory != null && character.Inventory.Clothes != null)
            { //Если нужно подписаться
                character.Inventory.Clothes.Change += OnChange;
                character.Inventory.Clothes.AddCloth += OnAddCloth;

                CheckSlots();
            }

        }

        /// <summary>
        /// Records ownership as 1 or 0 under the cloth kind's integer key, adding the key when it
        /// is missing.
        /// </summary>
        private void OnAddCloth(ClothKinds kind, bool state)
        {
            int key = (int)kind;

            if (StaticData.PD.Clothes.ContainsKey(key))
                StaticData.PD.Clothes[key] = (state) ? (1) : (0);
            else
                StaticData.PD.Clothes.Add(key, (state) ? (1) : (0));
        }

        /// <summary>
        /// Indexes ClothesOnHero by the cloth's slot and stores its ID, or -1 when it is taken off,
        /// which is the same encoding CheckSlots reads back.
        /// </summary>
        private void OnChange(ClothInfo cloth, bool state)
        {
            StaticData.PD.ClothesOnHero[(int)cloth.SlotType] = (state) ? (cloth.ID) : (-1);
        }
    }

    //===============================================================//

    #endregion

}
