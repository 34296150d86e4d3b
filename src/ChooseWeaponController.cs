/*
 * Lets the player switch weapons, either by stepping through subtypes in a fixed priority order
 * from the in-game buttons or by picking one on the pause panel, and keeps both panels showing the
 * weapon in use. Start takes the weapon control from the player, enters the Game state, subscribes
 * to pause panel and weapon control events, then equips fists. innerState routes change events: in
 * Game they refresh the in-game panel, in Pause they redraw single pause panel buttons. With
 * ChangeWeaponOnHeroAfterDeactivePausePanel set, a pause panel pick is only stored in
 * choosedSubtype and isChosen and is equipped when the panel closes.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChooseWeaponController : MonoSingleton<ChooseWeaponController>
{
    public bool ChangeWeaponOnHeroAfterDeactivePausePanel;

    [SerializeField]
    bool m_BlockChoosePanel;

    /*------Пользовательский интерфейс------*/
    [SerializeField]
    UIPanelChooseWeaponInPause UIPanelInPause;
    /*------Пользовательский интерфейс------*/

    /*-------События вовне-------*/
    public event UnityAction SniperRifleOn;
    public event UnityAction SniperRifleOff;
    /*-------События вовне-------*/

    enum TypeChooseWeapon { None, Game, Pause }
    TypeChooseWeapon innerState;

    //Компонент управления выбором оружия
    IChooseWeapon chooseWeaponControl;

    /// <summary>
    /// Pending pause panel pick in deferred mode; reset to the weapon in use each time the panel
    /// opens.
    /// </summary>
    int choosedSubtype;
    /// <summary>
    /// Set at the end of Start; OnEnable resubscribes only after that, because chooseWeaponControl
    /// is assigned in Start.
    /// </summary>
    bool isInit;
    /// <summary>
    /// True once a deferred pick was made; cleared when it is applied on close, so closing without
    /// a pick changes nothing.
    /// </summary>
    bool isChosen;
    /// <summary>
    /// Inverse lookup tables filled by InitPriority: cycle position to subtype and subtype to cycle
    /// position; both must change together.
    /// </summary>
    private int[] priorityToSubtype = new int[WeaponStaticData.CountSubtypes];
    private int[] subtypeToPriority = new int[WeaponStaticData.CountSubtypes];
    private int CountSubTypes = WeaponStaticData.CountSubtypes;
    GlobalWeapon[] weapons = new GlobalWeapon[WeaponStaticData.CountSubtypes];

    #region Методы пользовательского интерфейса

    /// <summary>
    /// Calls with state true are ignored, so only the false state acts: id 0 steps back, 1 steps
    /// forward, 2 opens the pause panel unless m_BlockChoosePanel is set.
    /// </summary>
    void OnClickChooseWeaponUI(int id, bool state)
    {
        if (state)
        {
            return;
        }

        switch (id)
        {
            case 0:
                ChoosePrevWeapon();
                break;
            case 1:
                ChooseNextWeapon();
                break;
            case 2:
                UIPanelInPause.Active(true && !m_BlockChoosePanel);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Writes positions 0 to 10, so both tables need at least eleven slots.
    /// </summary>
    void InitPriority()
    {
        priorityToSubtype[0] = WeaponsSubTypes.FISTS.Int();
        priorityToSubtype[1] = WeaponsSubTypes.Knife.Int();
        priorityToSubtype[2] = WeaponsSubTypes.Bat.Int();
        priorityToSubtype[3] = WeaponsSubTypes.AssaultRifles.Int();
        priorityToSubtype[4] = WeaponsSubTypes.Shotgun.Int();
        priorityToSubtype[5] = WeaponsSubTypes.Rifle.Int();
        priorityToSubtype[6] = WeaponsSubTypes.SUBMACHINE.Int();
        priorityToSubtype[7] = WeaponsSubTypes.MachineGun.Int();
        priorityToSubtype[8] = WeaponsSubTypes.Handguns.Int();
        priorityToSubtype[9] = WeaponsSubTypes.Minigun.Int();
        priorityToSubtype[10] = WeaponsSubTypes.RocketLaunchers.Int();

        subtypeToPriority[WeaponsSubTypes.FISTS.Int()] = 0;
        subtypeToPriority[WeaponsSubTypes.Knife.Int()] = 1;
        subtypeToPriority[WeaponsSubTypes.Bat.Int()] = 2;
        subtypeToPriority[WeaponsSubTypes.AssaultRifles.Int()] = 3;
        subtypeToPriority[WeaponsSubTypes.Shotgun.Int()] = 4;
        subtypeToPriority[WeaponsSubTypes.Rifle.Int()] = 5;
        subtypeToPriority[WeaponsSubTypes.SUBMACHINE.Int()] = 6;
        subtypeToPriority[WeaponsSubTypes.MachineGun.Int()] = 7;
        subtypeToPriority[WeaponsSubTypes.Handguns.Int()] = 8;
        subtypeToPriority[WeaponsSubTypes.Minigun.Int()] = 9;
        subtypeToPriority[WeaponsSubTypes.RocketLaunchers.Int()] = 10;
    }

    /// <summary>
    /// Walks the cycle from the current subtype, forward when dir is true, wrapping at both ends,
    /// and equips the first subtype that CheckChosenWeaponInFamily accepts. It takes at most
    /// CountSubTypes steps, the last landing back on the current subtype, and changes nothing if no
    /// step matches. Example with 11 subtypes: knife is position 1; going back gives 0 (fists), and
    /// if fists fail the next step wraps to 10 (rocket launchers).
    /// </summary>
    void ChooseDirectionWeapon(bool dir)
    {
        int countSubType = CountSubTypes;

        if (countSubType < 2)
        {
            return;
        }

        WeaponsSubTypes curSub = chooseWeaponControl.CurrentSubTypeWeapon;

        WeaponsSubTypes nextSub;

        int curPoint = subtypeToPriority[curSub.Int()];

        int pointer = 0;

        do
        {
            if (dir)
            {
                curPoint = (curPoint + 1) % countSubType;
            }
            else
            {
                curPoint--;
                if (curPoint < 0)
                {
                    curPoint = countSubType - 1;
                }
            }

            pointer++;

            nextSub = (WeaponsSubTypes)priorityToSubtype[curPoint];

            if (chooseWeaponControl.CheckChosenWeaponInFamily(nextSub))
            {
                chooseWeaponControl.SetCurrentWeapon(nextSub);
                break;
            }
        }
        while(pointer < countSubType);
    }

    /*
     * Методы UI
     */

    #region UI Methods
    public void ChooseNextWeapon()
    {
        ChooseDirectionWeapon(true);
    }

    public void ChoosePrevWeapon()
    {
        ChooseDirectionWeapon(false);
    }
    #endregion

    #region PauseUIEvents

    public void ActiveChooseWeaponPausePanel(bool state)
    {
        if (state)
        {
            OnActiveChoosePausePanel();
        }
        else
        {
            OnCloseChoosePausePanel();
        }
    }

    void OnActivityChooseWeaponPausePanel(int id, bool state)
    {
        ActiveChooseWeaponPausePanel(state);
    }
    #endregion
    /// <summary>
    /// For each subtype index it looks for a chosen weapon whose Info.Type equals that index and
    /// fills the data from it; with no match the button gets data with only SubType set. In
    /// deferred mode the pending pick is highlighted, otherwise the weapon in use.
    /// </summary>
    void UpdatePausePanel()
    {
        int curWeapons = chooseWeaponControl.GetChoosedInFamilies(ref weapons);

        int chSubType = ChangeWeaponOnHeroAfterDeactivePausePanel ? choosedSubtype : (int)chooseWeaponControl.CurrentSubTypeWeapon;

        ChooseWeaponData data;
        for (int i = 0; i < CountSubTypes; i++)
        {
            data = new ChooseWeaponData(){SubType = (WeaponsSubTypes)i} ;

            for (int j = 0; j < curWeapons; j++)
            {
                if(weapons[j].Info.Type == i)
                {
                    data.Set(weapons[j], chSubType);
                    break;
                }
            }

            UIPanelInPause.UpdateUIOneWeapon(data);
        }
    }

    void OnChangeWeaponInPause(GlobalWeapon weapon)
    {
        if (weapon == null)
        {
            return;
        }

        UIPanelInPause.UpdateUIOneWeapon(GetWeaponData(weapon));
    }

    void OnChangeWeaponInGame(GlobalWeapon weapon)
    {
        MonoSingleton<UIGamePanel>.I.ChangeWeapon(GetWeaponData(weapon));
    }

    ChooseWeaponData GetWeaponData(GlobalWeapon weapon)
    {
        ChooseWeaponData data = new ChooseWeaponData(){SubType = (WeaponsSubTypes)weapon.Info.Type};

        data.Set(weapon, (int)chooseWeaponControl.CurrentSubTypeWeapon);

        return data;
    }

    #region InnerMethods

    /// <summary>
    /// Also run once from Start to set the Game state; a pending deferred pick is equipped only
    /// after the in-game panel has been refreshed.
    /// </summary>
    void OnCloseChoosePausePanel()
    {
        innerState = TypeChooseWeapon.Game;

        ActiveButtonsCallbackInGame(true);

        OnChangeCurrentWeaponData();

        if (ChangeWeaponOnHeroAfterDeactivePausePanel && isChosen)
        {
            isChosen = false;

            chooseWeaponControl.SetCurrentWeapon((WeaponsSubTypes)choosedSubtype);
        }
    }

    void OnChangeWeapon(GlobalWeapon weapon)
    {
        switch (innerState)
        {
            case TypeChooseWeapon.Pause:
                OnChangeWeaponInPause(weapon);
            break;
        }
    }

    /// <summary>
    /// Acts only in Game state and does nothing when no weapon is current.
    /// </summary>
    public void OnChangeCurrentWeaponData()
    {
        GlobalWeapon weapon = chooseWeaponControl.CurrentWeapon;

        if(weapon == null)
        {
            return;
        }

        switch (innerState)
        {
            case TypeChooseWeapon.Game:
                OnChangeWeaponInGame(weapon);
                break;
        }
    }

    void OnActiveChoosePausePanel()
    {
        innerState = TypeChooseWeapon.Pause;

        choosedSubtype = (int)chooseWeaponControl.CurrentSubTypeWeapon;

        UpdatePausePanel();
    }
    #endregion

    /*
     * Методы класса
     */

    protected override void OnAwake()
    {
        InitPriority();
    }

    /// <summary>
    /// chooseWeaponControl must be set before OnCloseChoosePausePanel and Subscribe use it; fists
    /// are equipped after subscribing so any change event SetCurrentWeapon raises reaches the
    /// handlers.
    /// </summary>
    void Start()
    {
        chooseWeaponControl = MonoSingleton<PlayerController>.I.ControlWeapon;

        OnCloseChoosePausePanel();

        isInit = true;

        Subscribe(true);

        chooseWeaponControl.SetCurrentWeapon(WeaponsKinds.Fists);
    }

    /// <summary>
    /// Either way, the old button's highlight is cleared unless it is the same subtype, then the
    /// picked one is highlighted.
    /// </summary>
    void OnChooseWeaponInPause(int subtype)
    {
        int old;

        if (ChangeWeaponOnHeroAfterDeactivePausePanel)
        {
            old = choosedSubtype;
            choosedSubtype = subtype;
            isChosen = true;
        }
        else
        {
            old = (int)chooseWeaponControl.CurrentSubTypeWeapon;

            chooseWeaponControl.SetCurrentWeapon((WeaponsSubTypes)subtype);
        }

        if (subtype != old)
        {
            UIPanelInPause.SetChoosedButton(old, false);
        }

        UIPanelInPause.SetChoosedButton(subtype, true);
    }

    #region Подписки

    void OnEnable()
    {
        if (isInit)
        {
            Subscribe(true);
        }
    }

    void OnDisable()
    {
        Subscribe(false);
    }

    /// <summary>
    /// Every handler is removed first and re-added only when state is true, so repeated calls never
    /// register twice; nothing happens if the pause panel reference is missing.
    /// </summary>
    void Subscribe(bool state)
    {
		if (UIPanelInPause == null || UIPanelInPause.gameObject == null)
		{
			return;
		}

        UIPanelInPause.OnActive -= OnActivityChooseWeaponPausePanel;
        UIPanelInPause.ChooseWeapon -= OnChooseWeaponInPause;
        chooseWeaponControl.ChangeWeaponData -= OnChangeWeapon;
        chooseWeaponControl.ChangeCurrentWeapon -= OnChangeCurrentWeaponData;
        chooseWeaponControl.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;

        if (state)
        {
            chooseWeaponControl.ChangeWeaponData += OnChangeWeapon;
            UIPanelInPause.OnActive += OnActivityChooseWeaponPausePanel;
            UIPanelInPause.ChooseWeapon += OnChooseWeaponInPause;
            chooseWeaponControl.ChangeCurrentWeapon += OnChangeCurrentWeaponData;
            chooseWeaponControl.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
        }
    }

    /// <summary>
    /// Same remove-then-add pattern for the in-game buttons; skipped when no UIGamePanel instance
    /// exists.
    /// </summary>
    public void ActiveButtonsCallbackInGame(bool state)
    {
        UIGamePanel panGame = MonoSingleton<UIGamePanel>.I;

        if (panGame == null)
        {
            return;
        }

        panGame.UIChooseWeapon.ButtonsChooseWeapon.Callback -= OnClickChooseWeaponUI;

        if (state)
        {
            panGame.UIChooseWeapon.ButtonsChooseWeapon.Callback += OnClickChooseWeaponUI;
        }
    }
    #endregion
}
