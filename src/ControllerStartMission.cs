/*
 * Runs the popup flow that precedes a mission start. ShowWindow finds the configured entry for a
 * mission name, fills the UI parameters from it, shows the start window and stores the caller's
 * confirm and cancel callbacks. Confirming moves to the gold bonus window when an ad can be shown;
 * otherwise the flow closes and runs the confirm callback. Choosing the bonus plays an ad, and its
 * result either grants gold and confirms or opens the skip window, which leads back to the gold
 * step. m_WindowType tracks the open window and is stamped, with OpenMissionName, onto every
 * MainEvents argument, and the same configured array also answers cost and reward queries.
 */
using System;
using UnityEngine;
using PrilaVan;

/// <summary>
/// Several methods search the configured array by MissionName, in different directions. With
/// duplicate names, ShowWindow and CanBuy use the last matching entry, while GetParams returns the
/// first.
/// </summary>
public class ControllerStartMission : MonoSingleton<ControllerStartMission>
{
    //Ссылки
    [SerializeField]
    UIStartMissionWindow m_UI;

    //Параметры

    [SerializeField]
    StartMissionParameters[] m_StartMissionParameters;
    /// <summary>
    /// Set only when a start window opens and never cleared, so events raised later in the flow
    /// still carry this name.
    /// </summary>
    string OpenMissionName { get; set; }
    /// <summary>
    /// Replaced on every ShowWindow call that reaches the search. They are read only through
    /// CallConfirm and CallCancel, which skip them when null.
    /// </summary>
    private Action m_Confirm;
    private Action m_Cancel;

    /// <summary>
    /// Текущее открытое окно
    /// </summary>
    private WindowType m_WindowType;


    /// <summary>
    /// Событие, вызывается при открытии окна и при нажатии кнопки.
    /// </summary>
    public event Action<Args> MainEvents;
    /// <summary>
    /// Overwrites Window and MissionName on the caller's Args, so a window passed to the Args
    /// constructor never reaches subscribers. With no subscribers nothing is built or sent.
    /// </summary>
    private void CallMainEvents(Args args)
    {
        if (MainEvents != null)
        {
            args.Window = m_WindowType;
            args.MissionName = OpenMissionName;
            MainEvents.Invoke(args);
        }
    }

    private void Start()
    {
        // The four button handlers are given to the UI once here, and every later button press
        // enters this controller through them.
        m_UI.InitActions(OnConfirm, OnCancel, OnEnableBonus, OnAfterSkipClick);
    }

    /// <summary>
    /// Показать окно
    /// </summary>
    public void ShowWindow(bool tutorial, string nameMission, Action confirm, Action cancel = null, bool haveExit = true)
    {
        // Hides the failed element of the mission UI whenever that controller reports Can, even if
        // no configured entry matches afterwards.
        if (MiniKostilMissionController.Can)
            MiniKostilMissionController.I.MissionUI.Failed.Active(false);

        // With an empty array the method returns before storing callbacks, so no window opens and
        // neither callback ever runs.
        if (m_StartMissionParameters.Length == 0) { return; }
        // The callbacks are stored before the search, so the OnCancel fallback for an unmatched
        // name runs this call's cancel callback.
        m_Confirm = confirm;
        m_Cancel = cancel;

        //Поиск необходимых мисии
        for (int i = m_StartMissionParameters.Length - 1; i >= 0; i--)
        {
            // The search scans from the last entry backwards, and the first equal name it finds
            // wins.
            var element = m_StartMissionParameters[i];
            if (string.Compare(nameMission, element.MissionName) == 0)
            {

                // Reward data comes from DailyMissionController. A null container makes the shown
                // Reward 0; otherwise the value is the MoneyReward of GetReward(false).
                MissionParameters.MissionParametersContainer misCont = DailyMissionController.I.GetMissionParameters(nameMission);

                // The text fields are resolved through the entry's localisation keys.
                // GoldScreenshot is picked by the entry's MonsterType.
                UIStartMissionParameters parameters = new UIStartMissionParameters()
                {
                    Tutorial = tutorial,
                    HaveExit = haveExit,
                    Name = element.GetDescription(element.S_NAME),
                    Description = element.GetDescription(element.S_DESCRIPTION),
                    Bonus = element.GetDescription(element.S_BONUS),
                    Icon = element.IconSprite,
                    Screenshot = element.ScreenshotSprite,

                    GoldScreenshot = SpriteData.I.GoldRewardScreenshots.GetSpriteByName(element.MonsterType),
                    GoldReward = GoldMonstersController.GetGoldReward(),
                    //                                                            получить стартовую награду
                    Reward = misCont == null ? 0 : misCont.Reward.GetReward(false).MoneyReward
                };


                // The window type and name are set before the Show event, so subscribers see
                // StartWindow and this mission.
                m_WindowType = WindowType.StartWindow;
                OpenMissionName = nameMission;

                m_UI.ShowStart(parameters);
                // The blur is turned on here, and every path that closes the UI calls
                // BlurCamAndHideHUD(false).
                BlurCamAndHideHUD(true);

                CallMainEvents(new Args(TypeAction.Show));
                return;
            }
        }

        // Reached only when no entry matches the name. The decline path then runs, and its result
        // depends on whatever m_WindowType is left, as described in OnCancel.
        OnCancel();
    }

    /// <summary>
    /// Показать попап голда
    /// </summary>
    private void ShowGold()
    {
        // The gold window opens only when an ad is available. Otherwise the flow ends at once: the
        // window type is reset, the UI and blur are closed and the confirm callback runs, with no
        // Close event raised.
        if (CheckAvailableAds())
        {
            m_WindowType = WindowType.GoldBonusWindow;
            m_UI.ShowGold();
            CallMainEvents(new Args(TypeAction.Show));
        }
        else
        {
            m_WindowType = WindowType.None;
            BlurCamAndHideHUD(false);
            m_UI.Active(false);
            CallConfirm();
        }
    }

    private void CallConfirm()
    {
        // A local copy is read and checked for null before the call.
        Action confirm = m_Confirm;

        if (confirm != null)
        {
            confirm();
        }
    }

    private void CallCancel()
    {
        Action cancel = m_Cancel;

        if (cancel != null)
        {
            cancel();
        }
    }

    /// <summary>
    /// Показать попап, в котором нужно подтвердить или отменить пропуск истории.
    /// </summary>
    private void ShowAfterSkip()
    {
        // Unlike the start and gold windows, no Show event is raised when this window opens.
        m_WindowType = WindowType.SkipWindow;
        m_UI.ShowAfterSkipWindow();
    }

    /// <summary>
    /// Событие, когда отменяется запуск истории
    /// </summary>
    private void OnCancel()
    {
        // Cancelling on the skip window acts like its main button and returns to the gold step
        // instead of closing.
        if (m_WindowType == WindowType.SkipWindow)
        {
            OnAfterSkipClick();
            return;
        }

        BlurCamAndHideHUD(false);
        // UsingGold is cleared on every close that passes through this method.
        GoldMonstersController.I.UsingGold = false;
        m_UI.Active(false);

        // Declining the gold bonus still starts the mission: Close is raised first, while the
        // window type still reads GoldBonusWindow, and then the confirm callback runs. Cancelling
        // from any other window raises Close and runs the cancel callback.
        if (m_WindowType == WindowType.GoldBonusWindow)
        {
            CallMainEvents(new Args(TypeAction.Close));
            m_WindowType = WindowType.None;
            CallConfirm();
        }
        else
        {
            CallMainEvents(new Args(TypeAction.Close));
            CallCancel();
        }
    }

    //Событие, когда подтверждается запуск истории
    private void OnConfirm()
    {
        // Confirming on the start window always goes to the gold step.
        ShowGold();
    }

    //Событие, когда нажата кнопка выполнить за голду
    private void OnEnableBonus()
    {
        // The Click event is raised before the ad starts, so it reports the gold bonus window. The
        // ad outcome arrives later in OnAdShowed.
        CallMainEvents(new Args(TypeAction.Click));
        
        AdGenerator.Static_ShowAnyAD(true, 1, OnAdShowed);    
    }

    //Событие, когда нажата кнопка загрузить оружие после пропуска
    private void OnAfterSkipClick()
    {
        ShowGold();
    }

    /// <summary>
    /// Отрабатывает, когда просмотр рекламы окончен
    /// </summary>
    /// <param name="state"></param>
    private void OnAdShowed(AdStateResult state)
    {
        // Gold is granted only when the ad finished.
        if (state == AdStateResult.Finish)
        {
            GoldMonstersController.SetGold();
        }

        // The Get event carries the ad result. It is raised before the window changes, so it still
        // reports GoldBonusWindow.
        Args argsCall = new Args(TypeAction.Get);
        argsCall.ResultGoldBonus = state;
        CallMainEvents(argsCall);

        // A skipped ad opens the skip window, from which ShowGold can offer the ad again. Every
        // other result closes the flow and confirms.
        if (state == AdStateResult.Skip)
        {
            ShowAfterSkip();
        }
        else
        {
            m_WindowType = WindowType.None;
            BlurCamAndHideHUD(false);
            m_UI.Active(false);
            CallConfirm();
        }
    }

    private bool CheckAvailableAds()
    {
        return AdGenerator.Static_CanShowAnyAD(true, -1);
    }

    private void BlurCamAndHideHUD(bool state)
    {
        // Skipped when no game panel reports Can.
        if (UIGamePanel.Can)
            UIGamePanel.I.BlurCamAndHideHUD(state);
    }

    /// <summary>
    /// Получить параметры миссии по её имени
    /// </summary>
    /// <param name="missionName">Название необходимой миссии</param>
    public StartMissionParameters GetParams(string missionName)
    {
        // Uses ordinal equality and scans from the first entry. Returns null when no entry has the
        // name.
        StartMissionParameters returnParams = null;
        for (int i = 0; i < m_StartMissionParameters.Length; i++)
        {
            if (m_StartMissionParameters[i].MissionName == missionName)
            {
                returnParams = m_StartMissionParameters[i];
                break;
            }
        }

        return returnParams;
    }

    public MissionParameters.MissionParametersContainer[] GetMissionParameters()
    {
        // Builds one container per configured entry, at the same index, from that entry's
        // NewReward.
        MissionParameters.MissionParametersContainer[] returnConts = new MissionParameters.MissionParametersContainer[m_StartMissionParameters.Length];
        for (int i = m_StartMissionParameters.Length - 1; i >= 0; i--)
        {
            // The loop runs backwards but writes by index, so the result keeps the configured
            // order.
            returnConts[i] = new MissionParameters.MissionParametersContainer(m_StartMissionParameters[i].MissionName).SetReward(GetMissionRewards(m_StartMissionParameters[i].NewReward));
        }

        return returnConts;
    }

    MissionParameters.RewardValues GetMissionRewards(StartMissionParameters.RewardInfo reward)
    {
        // Dictionary.Add throws on a duplicate key. Whether two reward items collide depends on
        // RewardIDContainer's equality, built from the item's id and ads flag.
        var values = new System.Collections.Generic.Dictionary<MissionParameters.RewardIDContainer, MissionParameters.RewardContainer>();
        var items = reward.GetAllRewards();
        for (int i = 0; i < items.Length; i++)
            values.Add(new MissionParameters.RewardIDContainer(items[i].id, items[i].ads), new MissionParameters.RewardContainer(items[i].reward));
        return new MissionParameters.RewardValues(values);
    }


    /// <summary>
    /// Может ли игрок купить необходимый сюжет.
    /// </summary>
    /// <param name="missionName">необходимый сюжет.</param>
    public bool CanBuy(string missionName)
    {
        int _;
        // The out cost is discarded.
        return CanBuy(missionName, out _);
    }

    /// <summary>
    /// Может ли игрок купить необходимый сюжет.
    /// </summary>
    /// <param name="missionName">необходимый сюжет.</param>
    /// <param name="cost">Цена, если может.</param>
    public bool CanBuy(string missionName, out int cost)
    {
        // If no entry matches, cost stays int.MaxValue and the result is false.
        cost = int.MaxValue;

        for (int i = m_StartMissionParameters.Length - 1; i > -1; i--)
        {
            if (m_StartMissionParameters[i].MissionName == missionName)
            {
                // Cost is returned even when it is not affordable. For example, Cost 100 with
                // Money 80 gives false and cost 100.
                cost = m_StartMissionParameters[i].Cost;
                return Money >= cost;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads the player's money on every access, with nothing cached.
    /// </summary>
    private int Money { get { return PlayerController.I.ControlCurrency.Money; } }

    #region Helping classes

    /// <summary>
    /// Секция для запуска миссий
    /// </summary>
    [Serializable]
    public class StartMissionParameters
    {
        public string MissionName;
        /// <summary>
        /// Entries that are not overridden in the inspector cost 100.
        /// </summary>
        public int Cost = 100;
        public Sprite IconSprite;
        public Sprite IconUnactive;
        public Sprite ScreenshotSprite;
        public RewardInfo NewReward;
        public float DelayBeforeShowReward;

        public TempLocalization m_LocalizationTexts;

        public readonly string S_NAME = "Name";
        public readonly string S_DESCRIPTION = "Description";
        public readonly string S_FULLDESCRIPTION = "FullDescription";
        public readonly string S_BONUS = "Bonus";

        public MonstersType MonsterType;

        public string GetDescription(string key)
        {
            // The text lookup is delegated to the localisation object using one of the key strings
            // above.
            return m_LocalizationTexts.Get(key);
        }

        [Serializable]
        public class RewardInfo
        {
            [SerializeField]
            private RewardItem[] rewards;

            /// <summary>
            /// Falls back to 100 for an empty array or an out-of-range id. For example, with 3
            /// items, id 3 or -1 returns 100.
            /// </summary>
            public int GetReward(int id = 0)
            {
                if (rewards.Length > 0 && id > -1 && id < rewards.Length)
                {
                    return rewards[id].reward;
                }

                return 100;
            }

            /// <summary>
            /// Returns the reward of the first item whose id is equal. If none matches, the result
            /// is 100.
            /// </summary>
            public int GetReward(string id)
            {
                foreach (RewardItem item in rewards)
                {
                    if (item.id == id) return item.reward;
                }

                return 100;
            }

            public RewardItem[] GetAllRewards()
            {
                // Returns the serialized array itself, so callers see and share the same elements.
                return rewards;
            }

            [Serializable]
            public class RewardItem
            {
                public string id;
                /// <summary>
                /// Becomes part of the reward key in GetMissionRewards, alongside id.
                /// </summary>
                public bool ads;
                public int reward;
            }
        }
        public enum MonstersType
        {
            Mixed,
            Zombie,
            Ent,
            Bomber
        }
    }

    /// <summary>
    /// Аргументы события
    /// </summary>
    public struct Args
    {
        /// <summary>
        /// определяет действие, вызвавшее событие.
        /// </summary>
        public TypeAction Action;

        /// <summary>
        /// Тип открытого окна
        /// </summary>
        public WindowType Window;

        /// <summary>
        /// Название, именно тап делал попап.
        /// </summary>
        public string MissionName;

        /// <summary>
        /// Результат просмотра рекламы с бонусом.
        /// </summary>
        public AdStateResult ResultGoldBonus;

        /// <summary>
        /// Chains to the two-argument constructor with WindowType.None.
        /// </summary>
        public Args(TypeAction _event)
            : this(_event, WindowType.None)
        {

        }

        /// <summary>
        /// Assigns every field, as a struct constructor must. MissionName and Window are filled in
        /// later by CallMainEvents.
        /// </summary>
        public Args(TypeAction _event, WindowType window)
        {
            Window = window;
            Action = _event;
            MissionName = null;
            ResultGoldBonus = AdStateResult.None;
        }

        public bool IsStartWindow { get { return Window == WindowType.StartWindow; } }
        public bool IsGoldBonusWindow { get { return Window == WindowType.GoldBonusWindow; } }
        public bool IsSkipWindow { get { return Window == WindowType.SkipWindow; } }
    }

    /// <summary>
    /// Тип события
    /// </summary>
    public enum TypeAction
    {
        /// <summary>
        /// Show is raised when the start or gold window opens, Click when the bonus button is
        /// pressed, Get when an ad result arrives, and Close on a cancel that closes the UI.
        /// </summary>
        None,
        Click,
        Get,
        Show,
        Close
    }

    /// <summary>
    /// тип Окна
    /// </summary>
    public enum WindowType
    {
        /// <summary>
        /// The state left after the flow ends through the gold step or an ad result.
        /// </summary>
        None,
        /// <summary>
        /// Окно подтверждения запуска
        /// </summary>
        StartWindow,

        /// <summary>
        /// Окно с бонусом голды
        /// </summary>
        GoldBonusWindow,

        /// <summary>
        /// Окно подтверждения скипа
        /// </summary>
        SkipWindow
    }

    #endregion
}
