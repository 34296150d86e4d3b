/*
 * Main in-game HUD that switches between on-foot and vehicle controls, turns button callbacks into
 * UserInterfaceCallback calls, and hides itself on player death, blur and when the info tab opens.
 * Start subscribes to buttons, the player's vehicle control and the global death/respawn events,
 * then creates three BindBase helpers. One links the look touch pad to the attack button, one
 * freezes the mobile joystick when a drag begins on the attack button, and one hands the info bar
 * sliders to the bar particles. Destroy removes the global handlers and unbinds the touch pad and
 * joystick helpers.
 */
using UnityEngine;
using System;

public class UIGamePanel: MonoSingleton<UIGamePanel>
{
    #region Declaration

    #region Car
    
    [Header("CarControl")]
    public GameObject Car;
    public UIPointerDownUpElements ButtonCar;
    public UIPointerDownUpElements ButtonsCarControl;
    public CarEnterButton CEB;

    #endregion

    #region Char

    [Header("CharControl")]
    public GameObject Char;
    public GameObject Aim;
    public UIPointerDownUpElements ButtonsCharControl;
    public ButtonAttack AttackButton;
    public TouchPad LookTouchPad;
    public SniperRifleUI UISniperRiflePanel;
    
    public UITargetInfo UITargetInfo;

    #endregion

    #region Map

    [Header("MapControl")]
    public UIPointerDownUpElements ButtonMiniMap;
    public GameObject MiniMap;
    public TabButtonsControl InfoGame;

    #endregion

    #region Mobile

    [Header("MobileControl")]

    #endregion

    [Header("Misc")]
    public InfoBar InfoBars;
    public InfoBarParticles BarParticles;
    public UIPanelPackage PackagesPanel;

    #region Events

    public event Action<bool> Activity;
    public event Action ClickButtonMiniMap;

    #endregion

    #endregion

    #region Meth

    #region Init

    private IBind m_BindWithTouchPad = null;
    private IBind m_BindWithJoystick = null;
    private IBind m_BindParticlesWithInfoBars = null;

    private void Start()
    {
        ButtonsCharControl.Callback += CharControl;
        AttackButton.Callback += AttackControl;
        
        //map
        ButtonMiniMap.Callback += OnClickButtonMiniMap;

        //car
        MonoSingleton<PlayerController>.I.VehicleControl.ActivityVehicle += OnActivityCar;
        ButtonCar.Callback += OnClickButtonCar;
        // OnSetVehicle is overloaded; each event gets the VehicleInfo or bool version that matches
        // its delegate type.
        MonoSingleton<PlayerController>.I.VehicleControl.SetVeh += OnSetVehicle;
        MonoSingleton<PlayerController>.I.VehicleControl.SetVehIcon += OnSetVehicle;

        if (InfoGame != null) InfoGame.OnActive += OnActiveInfoGame;
        
        GlobalEventInGame.PlayerIsDeath += OnDeathPlayer;
        GlobalEventInGame.PlayerRespawn += OnRespawnPlayer;

        // The car-enter button stays hidden until a vehicle is reported.
        CEB.Active(false);

        // Bind.
        m_BindWithTouchPad = new BindWithTouchPad(this, TouchPad.I);
        m_BindWithTouchPad.Bind(true);

        // The trailing 1 is the area index passed to AttackButton.CheckArea for joystick drags,
        // while the touch pad helper checks area 0.
        m_BindWithJoystick = new BindWithMobileJoystick(this, MobileJoystick.I, 1);
        m_BindWithJoystick.Bind(true);

        m_BindParticlesWithInfoBars = new BindParticlesWithInfoBars(BarParticles, InfoBars);
        m_BindParticlesWithInfoBars.Bind(true);
    }

    /// <summary>
    /// Unbinding removes the touch pad and joystick handlers, so those singletons stop holding
    /// delegates that lead back to this panel.
    /// </summary>
    protected override void Destroy()
    {
        GlobalEventInGame.PlayerIsDeath -= OnDeathPlayer;
        GlobalEventInGame.PlayerRespawn -= OnRespawnPlayer;

        m_BindWithTouchPad.Bind(false);

        m_BindWithJoystick.Bind(false);
    }

    private void AttackControl(bool state)
    {
        UserInterfaceCallback.OnClickAttack(state);
    }

    public void SetDefault()
    {
    }

    private void OnClickGemsLabel(int id,bool state)
    {
        if (state) return;
    }

    /// <summary>
    /// Every enable or disable of the HUD raises Activity, including those made by OnDeathPlayer,
    /// OnActiveInfoGame and BlurCamAndHideHUD.
    /// </summary>
    void OnEnable()
    {
        if (Activity != null) Activity(true);

        SetDefault();
    }

    void OnDisable()
    {
        if (Activity != null) Activity(false);
    }

    #endregion

    #region Events

    /// <summary>
    /// Dialogs are hidden before the HUD goes away; OnRespawnPlayer shows the HUD again.
    /// </summary>
    void OnDeathPlayer()
    {
        DialogViewer.I.Hide();

        gameObject.SetActive(false);
    }

    void OnRespawnPlayer()
    {
        gameObject.SetActive(true);
    }

    void OnSetVehicle(VehicleInfo veh)
    {
        CEB.Active(veh != null);
    }

    void OnSetVehicle(bool enable)
    {
        CEB.Active(enable);
    }

    /// <summary>
    /// Like the other button handlers here, it acts only when state is false and ignores the true
    /// call.
    /// </summary>
    void OnClickButtonCar(int id, bool state)
    {
        if (state) return;

        UserInterfaceCallback.OnClickButtonCar();
    }

    /// <summary>
    /// Opening the info tab hides the HUD and raises ClickButtonMiniMap; closing it brings the HUD
    /// back.
    /// </summary>
    void OnActiveInfoGame(int id, bool status)
    {
        gameObject.SetActive(!status);
        if (status && ClickButtonMiniMap != null) ClickButtonMiniMap();
    }

    /// <summary>
    /// Opening InfoGame fires its OnActive, which lands in OnActiveInfoGame and hides this HUD.
    /// </summary>
    void OnClickButtonMiniMap(int id, bool state)
    {
        if (state) return;
        InfoGame.Active(true);
    }

    /// <summary>
    /// Resets to on-foot controls, with Char shown and Car hidden; the panel is switched on while
    /// this happens and then returned to its previous activeSelf.
    /// </summary>
    public void Init()
    {
        var cur = gameObject.activeSelf;
        gameObject.SetActive(true);
        Char.SetActive(true);
        Car.SetActive(false);
        gameObject.SetActive(cur);
    }

    /// <summary>
    /// Button ids map to 0 aim, 1 crouch, 2 jump and 3 reload; any other id does nothing.
    /// </summary>
    void CharControl(int id, bool state)
    {
        if (state) return;
        switch (id)
        {
            case 0: UserInterfaceCallback.OnClickAim(); break;
            case 1: UserInterfaceCallback.OnClickCrouch(); break;
            case 2: UserInterfaceCallback.OnClickJump(); break;
            case 3: UserInterfaceCallback.OnClickReload(); break;
        }
    }

    public UIPanelChooseWeaponInGame UIChooseWeapon;
    /// <summary>
    /// Fists put the attack button into hands mode and hide button 3 (reload in CharControl) and
    /// the aim bar; any other sub type switches to shooting and shows them.
    /// </summary>
    public void ChangeWeapon(ChooseWeaponData data)
    {
        UIChooseWeapon.Set(UIChooseWeapon.Center, (int)data.SubType, data.IsLabel,data.Description);

        if (data.SubType == WeaponsSubTypes.FISTS)
        {
            AttackButton.SetMeleeOrHands(false);
            ButtonsCharControl.ShowVisual(3, false);
            UITargetInfo.AimBar.EnableAim(false);
        }
        else
        {
            AttackButton.SetShoot();
            ButtonsCharControl.ShowVisual(3, true);
            UITargetInfo.AimBar.EnableAim(true);
        }
    }

    /// <summary>
    /// Entering a vehicle (true) swaps Char for Car controls, hides packages, the weapon chooser
    /// and target info, disables the weapon buttons and changes the enter button sprite; false
    /// reverses each step.
    /// </summary>
    void OnActivityCar(bool state)
    {
        Char.SetActive(!state);
        Car.SetActive(state);
        PackagesPanel.Active(!state);
        CEB.SetSprite(state);
        UIChooseWeapon.gameObject.SetActive(!state);

        MonoSingleton<ControllerTargetInfo>.I.Active(!state);

        UIChooseWeapon.ButtonsChooseWeapon.ActiveAllClickable(!state);
    }

    public void CarUI(bool state)
    {
        Car.SetActive(state);
    }

    /// <summary>
    /// Camera blur and HUD visibility move together; false removes the blur and shows the HUD.
    /// </summary>
    public void BlurCamAndHideHUD(bool state)
    {
        CameraUtillity.MainBlur(state);
        gameObject.SetActive(!state);
    }

    #endregion

    #endregion

    #region Bind

    /// <summary>
    /// A look touch that starts inside attack area 0 also presses attack and uses the attack
    /// sensitivities until the touch ends.
    /// </summary>
    private class BindWithTouchPad : BindBase
    {
        #region Implement

        public BindWithTouchPad(UIGamePanel panel, TouchPad pad)
        {
            m_Panel = panel;
            m_TouchPad = pad;

            CheckIsNull(m_Panel);
            CheckIsNull(m_TouchPad);
        }

        #endregion

        #region Components

        private UIGamePanel m_Panel;

        private TouchPad m_TouchPad;

        #endregion

        #region Common

        /// <summary>
        /// True when either reference is missing, and in that case InnerBind does nothing.
        /// </summary>
        private bool UnValidate
        {
            get { return CheckIsNull(m_Panel) || CheckIsNull(m_TouchPad); }
        }

        #endregion

        #region Events

        private void OnStartLookTouch(TouchPad.TouchPadArgs args)
        {
            var attack = (m_Panel != null && m_Panel.AttackButton.CheckArea(0, args.StartPoint));
            if (attack) m_Panel.AttackButton.Click(0, true);

            SetSensitivityLook(attack);
        }

        /// <summary>
        /// Every touch end releases attack, even when the touch did not start on it, and restores
        /// the normal look sensitivity.
        /// </summary>
        private void OnEndLookTouch(TouchPad.TouchPadArgs args)
        {
            if (m_Panel != null) m_Panel.AttackButton.Click(0, false);

            SetSensitivityLook(false);
        }

        private void SetSensitivityLook(bool attack)
        {
            if (m_TouchPad != null)
            {
                m_TouchPad.SensitivityX = attack ? LookSensitivity.LookAttackX : LookSensitivity.LookX;
                m_TouchPad.SensitivityY = attack ? LookSensitivity.LookAttackY : LookSensitivity.LookY;
            }
        }

        #endregion

        #region Inher

        protected override void InnerBind(bool state)
        {
            if (UnValidate) return;

            // Removing before adding means repeated Bind(true) calls never attach twice, and
            // Bind(false) stops right after the removal.
            m_TouchPad.StartTouch -= OnStartLookTouch;
            m_TouchPad.EndTouch -= OnEndLookTouch;
            
            if (state)
            {
                m_TouchPad.StartTouch += OnStartLookTouch;
                m_TouchPad.EndTouch += OnEndLookTouch;
            }
        }

        #endregion
    }

    /// <summary>
    /// Sets the joystick's Stop flag while a drag that began inside attack area m_ID is in
    /// progress, and clears it when the joystick reports a stop.
    /// </summary>
    private class BindWithMobileJoystick : BindBase
    {
        #region Implement

        public BindWithMobileJoystick(UIGamePanel panel, MobileJoystick joy, int id)
        {
            m_Panel = panel;
            m_Joystick = joy;
            m_ID = id;

            CheckIsNull(m_Panel);
            CheckIsNull(m_Joystick);
        }

        #endregion

        #region Components

        private UIGamePanel m_Panel;

        private MobileJoystick m_Joystick;

        private int m_ID;

        #endregion

        #region Common

        private bool UnValidate
        {
            get { return CheckIsNull(m_Panel) || CheckIsNull(m_Joystick); }
        }

        #endregion

        #region Events

        private void OnStartJoystick(MobileJoystick.JoystickArgs args)
        {
            if (m_Panel.AttackButton.CheckArea(m_ID, args.StartPoint))
            {
                m_Joystick.Stop = true;
            }
        }

        private void OnEndJoystick()
        {
            m_Joystick.Stop = false;
        }

        #endregion

        #region Inher

        protected override void InnerBind(bool state)
        {
            if (UnValidate) return;

            // Uses the same remove-then-add order as the touch pad binding, so the handlers are
            // attached at most once.
            m_Joystick.JoystickLaunchedWithArgs -= OnStartJoystick;
            m_Joystick.JoystickStop -= OnEndJoystick;

            if (state)
            {
                m_Joystick.JoystickLaunchedWithArgs += OnStartJoystick;
                m_Joystick.JoystickStop += OnEndJoystick;
            }
        }

        #endregion
    }

    /// <summary>
    /// Gives InfoBarParticles a lookup from bar type to the matching info bar slider, then
    /// initialises it.
    /// </summary>
    private class BindParticlesWithInfoBars : BindBase
    {
        #region Implement

        public BindParticlesWithInfoBars(InfoBarParticles barParticles, InfoBar bars)
        {
            m_BarParticles = barParticles;
            m_InfoBars = bars;

            CheckIsNull(m_BarParticles);
            CheckIsNull(m_InfoBars);
        }

        #endregion

        #region Components

        private InfoBarParticles m_BarParticles;

        private InfoBar m_InfoBars;

        #endregion

        #region Common

        private bool UnValidate
        {
            get { return CheckIsNull(m_BarParticles) || CheckIsNull(m_InfoBars); }
        }

        /// <summary>
        /// Returns null for unknown types, when a reference is missing, or when the slider is not a
        /// UIImageSliderSmooth.
        /// </summary>
        private UIImageSliderSmooth GetBar(InfoBarParticles.BarType type)
        {
            if (UnValidate) return null;

            switch (type)
            {
                case InfoBarParticles.BarType.Health:
                    return m_InfoBars.HealthSlider as UIImageSliderSmooth;
                case InfoBarParticles.BarType.Armor:
                    return m_InfoBars.ArmorSlider as UIImageSliderSmooth;
                default:
                    return null;
            }
        }

        #endregion

        #region Inher

        /// <summary>
        /// state is not read; each call assigns GetBar and runs Init.
        /// </summary>
        protected override void InnerBind(bool state)
        {
            if (UnValidate) return;

            m_BarParticles.GetBar = GetBar;
            m_BarParticles.Init();
        }

        #endregion
    }

    #endregion
}
