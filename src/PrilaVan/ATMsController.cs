/*
 * Runs one shared cooldown cycle for every registered ATM that pays a reward for watching an ad.
 * Each ATM registers once and gets an index ID plus a callback to invoke when the player steps on
 * it. A pooled world-space timer label follows the ATM while the player is within range. On each
 * polling tick, Update checks whether any ad can be shown, moves idle ATMs to Available or
 * Unavailable, and counts down ATMs in Expectation. Stepping on an available ATM opens the panel;
 * a finished ad adds money, starts that ATM's cooldown and raises events through the static
 * MainEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    /// <summary>
    /// Контролирует состояние и прочее для банкоматов. Срабатывает каждые 1 секунду. Если на банкомат можно наступить - банкомат
    /// перходит в "ожидание" для просмотра рекламы с обменом денег. (не смотря на то, сколько банкоматов зарегистрировано, ожидание будет только для одного - на то он и "классический", единодушный, централизованный, менеджер).
    /// ДЛЯ ДРУГИХ                                                                                                                                              
    /// Что бы банкомат атоматически заработал необходимо: да же самого банкомата не существовало до этого ("обнаружения" игроком):
    /// 1). В начале работы у банкомата вызвать функцию регистрации: ATMsController.RegisterNewATM(m_ID, this, out m_OnEnter);
    /// В параметрах указать ID банкомата\банка - передадим это всё в сообщении при вызове MainEvents
    /// Указать this (объект, где инициализируется) и out переменную действия, которое вызовется при наступлении на пресет на банкомат
    /// 
    /// 2). Сделать классическую процедуру наступления.
    /// 
    /// Результат вызова его функции - обратная регистрация, "укажи мне пресет, на который наступили"... Код укажет... Если хочешь получить сообщение - 
    /// подпишись как банкомат на MainEvents)
    /// 
    /// MainEvents-Event при наступлении на любой зарегистрированный банкомат:
    ///             1). ATMsController.ATMEvent.Enter    - игрок наступил на пресет
    ///             2). ATMsController.ATMEvent.Exit     - игрок вышел из банкомата, не смотря ни на какую рекламу
    ///             3). ATMsController.ATMEvent.GetMoney - игрок получил вознаграждение...Что получил игрок - в аргументе события...
    ///                                                    Аргументы: .GetMoneyResult (Finish, Skip., Error) - результат рекламы
    ///                                                               .ID - id регистрации банкомата
    /// </summary>
    public class ATMsController : MonoSingleton<ATMsController>  // контроллер периодических просмотров рекламы
    {
        public enum ATMEvent
        {
            None,
            Enter,      // игрок вошёл в банк
            Exit,       // игрок вышел из банкомата, не смотря ни на какую рекламу
            GetMoney    // игрок получил вознаграждение...Что получил игрок - в аргументе...
        }

        public struct Args                                         // агрументы к событию
        {
            public ATMEvent   Event;                               // причина вызова
            public AdStateResult GetMoneyResult;                   // результат рекламы, если EventID = ATMEvent.GetMoney
            public string     ID;                                  // указали ID банкомата в регистрации...

            public Args(ATMEvent _event)
            {
                Event = _event;
                GetMoneyResult = AdStateResult.None;
                ID = null;
            }
        }

        /// <summary>
        /// Static, so listeners can subscribe without holding the instance; Destroy clears every
        /// subscriber.
        /// </summary>
        public static event Action<Args> MainEvents;                 // главные события

        #region Static Methods
        /// <summary>
        /// Returns the new ATM's ID and hands out EnterTrigger as enter; when no controller
        /// instance exists it returns -1 with a null enter, so the caller's trigger then does
        /// nothing.
        /// </summary>
        public static int RegisterNewATM(string sid, ATMsReceiver rec, out Action<int> enter) // используется объектом, который использует функциональность
        {
            if (MonoSingleton<ATMsController>.Can)
                return MonoSingleton<ATMsController>.m_I.InnerRegister(sid, rec, out enter);

            enter = null;

            return -1;
        }

        /// <summary>
        /// Cooldown length from the instance, or 0 when none exists; ATMData reads it because it
        /// holds no reference to the controller.
        /// </summary>
        static private float TimeForAvailableAds
        {
            get
            {
                return MonoSingleton<ATMsController>.Can ? MonoSingleton<ATMsController>.m_I.m_TimeForAvailableAds : 0.0f;
            }
        }

        /// <summary>
        /// Adds a distance-checked target; it assumes the instance exists, which holds because it
        /// is reached only from InnerRegister.
        /// </summary>
        private static void RegisterExecutor(IExecutableWithParameter obj, Vector3 pos)
        {
            MonoSingleton<ATMsController>.m_I.m_Distance.Add(new ExecuteAndPosition(obj, pos));
        }

        private void TempCheckDistance()
        {
            for(int i = m_Distance.Count - 1;i>=0;i--)
            {
                // Compares squared distance with 400, so within 20 world units of the player the
                // label is shown and beyond it is hidden; checked once per polling tick.
                m_Distance[i].Obj.Execute((m_Distance[i].Position - Player.CurrentPosition).sqrMagnitude <= 400.0f ? EnableID : DisableID);
            }
        }
        #endregion
        #region Local regs
        private int InnerRegister(string sid, ATMsReceiver rec, out Action<int> enter)
        {
            // The ID equals the ATM's index in m_ATMs, because m_LastID starts at 0, grows by one
            // per add, and nothing is removed; EnterTrigger indexes the list with it. sID keeps
            // the part after the first underscore ("B_12" gives "12"); a sid with no underscore
            // splits into one element and index 1 throws.
            ATMData data = new ATMData()
            {
                ID = m_LastID,
                sID = sid.Split('_')[1],
                ATMReceiver = rec,
                State = ATMState.Unavailable,
                Timer = default(float),
            };

            m_LastID++;

            m_ATMs.Add(data);

            // Registers the label holder with the ATM's UI point, so the distance check can show
            // the countdown near it.
            m_BankomatsControlView.AddObject(data);

            enter = EnterTrigger;

            return data.ID;
        }

        /// <summary>
        /// Codes passed to Execute: EnableID shows the label, DisableID hides it; any other value
        /// is ignored.
        /// </summary>
        public const int DisableID = 100;
        public const int EnableID = 200;

        public interface IExecutableWithParameter
        {
            void Execute(int id);
        }

        public interface IUniversalUI
        {
            void Show(bool state);
        }

        /// <summary>
        /// Cooldown in seconds that starts after a finished ad; the reward below is paid once per
        /// finished ad.
        /// </summary>
        [SerializeField] private float m_TimeForAvailableAds = 180.0f;
        [SerializeField] private int m_RewardValue = 5000;
        [SerializeField] private ATMsUI m_UI;

        private float m_GlobalTimer;
        private ATMState m_GlobalState = ATMState.Unavailable;
        private int m_LastID;
        /// <summary>
        /// ID of the ATM the player last entered, -1 until one is entered; events and the reward
        /// use it.
        /// </summary>
        private int m_CurrentEnterID = -1;
        private List<ATMData> m_ATMs;
        /// <summary>
        /// Set while an ad request is pending, so a repeated Watch tap starts no second ad.
        /// </summary>
        private bool m_WatchingAd;

        private MasterTimer m_1Second = new MasterTimer(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Per-ATM state; its setters push every change to the receiver and, through callbacks set
        /// by UIObjects, to the floating label.
        /// </summary>
        private class ATMData
        {
            public Action<string> OnRefreshUI;
            public Action<bool> OnSetActiveUI;
            public int ID;
            public string sID;
            public ATMsReceiver ATMReceiver;
            private ATMState m_State;
            private float m_Timer;

            private float m_LastTimer;
            private float m_Difference = 0.9f;

            public ATMState State
            {
                get
                {
                    return m_State;
                }

                set
                {
                    m_State = value;

                    // Every assignment updates the receiver, even when the value is unchanged; the
                    // label is visible only while the ATM is in Expectation.
                    ATMReceiver.SetNewState(value);

                    if (OnSetActiveUI != null)
                        OnSetActiveUI(value == ATMState.Expectation);
                    
                }
            }

            public float Timer
            {
                get
                {
                    return m_Timer;
                }

                set
                {
                    m_Timer = value;

                    // Throttles label text: it is rebuilt only when the timer has moved at least
                    // 0.9 s since the last shown value, about once per one-second tick.
                    if(Math.Abs(m_Timer - m_LastTimer)>=m_Difference)
                    {
                        m_LastTimer = m_Timer;

                        // The shown time is clamped to the cooldown length: a timer of 180.4 with
                        // a 180 s cooldown shows 180.
                        float tmpTFAds = TimeForAvailableAds;

                        if (OnRefreshUI != null)
                            OnRefreshUI(GetTime(m_Timer > tmpTFAds ? tmpTFAds : m_Timer));
                    }
                    
                }
            }

            private string GetTime(float time)
            {
                return MissionUI.UIUniversalUtilities.GetStringTime(time);
            }

            /// <summary>
            /// Unthrottled full refresh, used when a label is newly attached.
            /// </summary>
            public void RefreshUI()
            {
                float tmpTFAds = TimeForAvailableAds;

                if (OnRefreshUI != null)
                    OnRefreshUI(GetTime(m_Timer > tmpTFAds ? tmpTFAds : m_Timer));

                if (OnSetActiveUI != null)
                    OnSetActiveUI(m_State == ATMState.Expectation);
            }
        }

        /// <summary>
        /// Keeps one label holder per ATM; each holder also registers with its position for the
        /// distance check.
        /// </summary>
        class BankomatsControllerView
        {
            private List<UIObjects> m_Objects;

            private int m_UIType;

            public BankomatsControllerView()
            {
                m_Objects = new List<UIObjects>(20);
            }

            public void AddObject(ATMData data)
            {
                UIObjects buff = new UIObjects(data, m_UIType);

                // The position is read once at registration, so the range check keeps using where
                // the UI point was then.
                RegisterExecutor(buff, data.ATMReceiver.GetUIPoint().position);

                m_Objects.Add(buff);
            }

            class UIObjects : IExecutableWithParameter
            {
                private ATMData Data;

                private int m_UIType;

                private UIUniversalContainer m_UI;

                private Text m_TimerText;                

                public UIObjects(ATMData data, int uiKey)
                {
                    Data = data;

                    m_UIType = uiKey;

                    // Takes over ATMData's callbacks; a later holder for the same data would
                    // replace them.
                    Data.OnRefreshUI = RefreshUI;
                    Data.OnSetActiveUI = SetActiveUI;
                }

                public void Execute(int id)
                {
                    if (id == DisableID || id == EnableID)
                        Show(id == EnableID);
                }

                private void Show(bool state)
                {
                    // Takes a label from the pool only when coming into range without one, and
                    // returns it only when leaving with one, so repeated Enable or Disable calls
                    // change nothing.
                    if(state && m_UI == null)
                    {
                        m_UI = UIPoolWrapper.GetObject<UIUniversalContainer>(m_UIType);
                        SetPositionUI(m_UI);
                        UnboxUI(m_UI);
                        // Fills the text and visibility at once instead of waiting for the
                        // throttled timer.
                        Data.RefreshUI();

                    }
                    else if(!state && m_UI !=null)
                    {
                        var buff = m_UI;
                        // References are cleared before the object goes back to the pool, so later
                        // callbacks from ATMData find no label and skip.
                        UnregisterUI();                        
                        UIPoolWrapper.ReturnObject(buff);
                    }
                }

                private void SetPositionUI(UIUniversalContainer ui)
                {
                    var target = Data.ATMReceiver.GetUIPoint();

                    ui.TF.position = target.position;
                    ui.TF.rotation = target.rotation;                    
                }

                private void UnboxUI(UIUniversalContainer ui)
                {
                    // The container's first element must carry a Text; it shows the countdown.
                    m_TimerText = ui.Elements[0].GetComponent<Text>();
                }

                private void UnregisterUI()
                {
                    m_TimerText = null;
                    m_UI = null;
                }

                private void RefreshUI(string s)
                {
                    if (m_TimerText != null)
                        m_TimerText.text = s;
                }

                private void SetActiveUI(bool state)
                {
                    if (m_UI != null)
                        m_UI.GO.SetActive(state);
                }
            }
        }

        private BankomatsControllerView m_BankomatsControlView;

        private struct ExecuteAndPosition
        {
            public IExecutableWithParameter Obj;
            public Vector3 Position;

            public ExecuteAndPosition(IExecutableWithParameter obj, Vector3 pos)
            {
                Obj = obj;
                Position = pos;
            }
        } 

        private List<ExecuteAndPosition> m_Distance = new List<ExecuteAndPosition>(20);

        #endregion

        protected override void OnAwake()
        {
            // Panel buttons: watch starts an ad, close reports exit, skip reopens the offer or the
            // not-loaded screen.
            m_UI.InitActions(ShowAds, OnExit, OnAfterSkip);

            // The list and the view must exist before any InnerRegister call, which uses both.
            m_ATMs = new List<ATMData>(20);

            m_BankomatsControlView = new BankomatsControllerView();
        }

        protected override void Destroy()
        {
            MainEvents = null;
        }

        private void EnterTrigger(int id)
        {
            // IDs are list indices, so any value outside 0..Count-1 is rejected.
            if(id<0 || id >= m_ATMs.Count)
            {
                SetError("Неверный ID");
                return;
            }

            // Stepping on an ATM that is cooling down or has no ad does nothing; the receiver also
            // keeps its trigger zone active only while Available.
            if(m_ATMs[id].State == ATMState.Available)
            {
                m_UI.ShowWindow(m_RewardValue);
                m_CurrentEnterID = id;
                CallMainEvent(new Args(ATMEvent.Enter));
            }
        }

        private static void SetError(string str = null)
        {
            if (string.IsNullOrEmpty(str))
                str = string.Empty;
        }

        /// <summary>
        /// Главный метод модуля - опрос состояний и сигнализация при переходах в 1 секунду
        /// </summary>
        private void Update()
        {
            // Unscaled time accumulates between ticks, so the cooldown ignores time scaling; each
            // tick subtracts the whole accumulated amount.
            m_GlobalTimer += TimeManager.UnscaledDeltaTime; // суммируем время

            if (m_1Second.ImprovedTick()) // если дельта в 1 секунду - можно опрашивать
            {
                TempCheckDistance();

                // One ad-availability check per tick decides the state for every idle ATM at once.
                m_GlobalState = CheckAvailableAds() ? ATMState.Available : ATMState.Unavailable; // проверяем характеристику

                // ATMs cooling down count down, and when the timer runs out they take the global
                // state, so one goes straight to Unavailable if no ad can be shown. Idle ATMs
                // follow the global state, assigned only on change so receivers are not refreshed
                // every tick.
                for (int i = m_ATMs.Count - 1;i>=0;i--)
                {                    
                    if (m_ATMs[i].State == ATMState.Expectation) // если ожидание, выполняем таймеры
                    {
                        m_ATMs[i].Timer -= m_GlobalTimer; // выполняем локальный таймер

                        if (m_ATMs[i].ID == m_CurrentEnterID)
                            m_UI.RefreshTimer = MissionUI.UIUniversalUtilities.GetStringTime(m_ATMs[i].Timer);

                        if (m_ATMs[i].Timer <= 0.0f) // кулдаун истёк
                            m_ATMs[i].State = m_GlobalState;     // current state                        
                    }
                    else if (m_ATMs[i].State != m_GlobalState) // cостояние изменилось
                        m_ATMs[i].State = m_GlobalState;    // current state                                        
                }

                m_GlobalTimer = 0.0f; // сбрасываем таймер глобальных секунд
            }
        }

        private void OnExit()
        {
            Args tmp = new Args(ATMEvent.Exit);
            // Leaving the panel always reports Error as its result, since no ad was completed.
            tmp.GetMoneyResult = AdStateResult.Error;
            CallMainEvent(tmp);
        }

        private bool CheckAvailableAds()
        {
            return AdGenerator.Static_CanShowAnyAD(true, -1);
        }

        private void ShowAds()  // handler
        {
            if(!m_WatchingAd)
            {
                m_WatchingAd = true;

                AdGenerator.Static_ShowAnyAD(true, 1, AdCallback);
            }
        }

        private void OnAfterSkip()
        {
            // After a skip the offer shows again if an ad can still be played; otherwise the
            // not-loaded screen shows.
            if (CheckAvailableAds())
                m_UI.ShowWindow(m_RewardValue);
            else
                m_UI.ShowNotLoaded();
        }

        private void CallMainEvent(Args args)
        {
            if (MainEvents != null)
            {
                // The ID is looked up only when someone listens; it is the sID of the last entered
                // ATM, and GetDataByID returns null when no ATM has that ID.
                args.ID = GetDataByID(m_CurrentEnterID).sID;
                MainEvents(args);
            }
        }

        private void AdCallback(AdStateResult state)
        {
            // Clears the guard first, so a new request is possible whatever the result.
            m_WatchingAd = false;

            if (state == AdStateResult.Skip)
                m_UI.ShowSkip();

            if (state == AdStateResult.Finish)
            {
                MonoSingleton<PlayerController>.I.ControlCurrency.Money += m_RewardValue;

                var data = GetDataByID(m_CurrentEnterID);
                // Adds back the time already accumulated since the last tick, because the next
                // tick subtracts all of it. With 0.4 s accumulated, 180.4 becomes 179.4 after a
                // further 0.6 s, so exactly 0.6 s of cooldown is spent.
                data.Timer = m_TimeForAvailableAds + m_GlobalTimer;
                data.State = ATMState.Expectation;
            }

            // GetMoney is raised for every result, before Exit, so listeners see the outcome
            // first.
            CallMainEvent(new Args(ATMEvent.GetMoney) { GetMoneyResult = state });

            if(state == AdStateResult.Finish)
            {
                // Only a finished ad closes the panel here; after a skip the panel stays on the
                // skip screen.
                CallMainEvent(new Args(ATMEvent.Exit));
                m_UI.Active(false);
            }
        }

        private ATMData GetDataByID(int id)
        {
            // Linear search by ID; returns null when nothing matches.
            return m_ATMs.Find(x => x.ID == id);
        }
    }
}
