/*
 * Shows the ATM reward panel and switches among its four screens, keeping the last chosen screen
 * in State. InitActions stores the controller's watch, exit and skip handlers and subscribes the
 * two button groups, so it must run once before any click. Clicks go to those handlers, and the
 * controller calls back to pick the next screen or hide the panel.
 */
using UnityEngine;
using MissionUI;
using UnityEngine.UI;
using System;

namespace PrilaVan
{
    public class ATMsUI : IPanelElementUI            // общий класс работы с интерфейсом
    {
        [SerializeField]private UIPointerDownUpElements m_CloseButton;

        #region Show Watch
        [SerializeField] private Text m_MoneyText;
        private string m_GetMoneyString;
        [SerializeField] private Text m_TimerText;
        [SerializeField] private Sprite m_ActiveButton;
        [SerializeField] private Sprite m_DeactiveButton;
        #endregion

        [SerializeField] private UIPointerDownUpElements m_Buttons;

        [Header("Screens")]
        [SerializeField] private ATMScreenManager m_Screens;

        public string RefreshTimer
        {
            set
            {
                m_TimerText.text = value;
            }
        }

        [Serializable]
        public class ATMScreenManager
        {
            [SerializeField] private GameObject m_WatchScr;
            [SerializeField] private GameObject m_CoolDownScr;
            [SerializeField] private GameObject m_SkipScr;
            [SerializeField] private GameObject m_NotLoadedScr;

            /// <summary>
            /// Exactly one screen is active after each call; all four references must be assigned.
            /// </summary>
            public void Show(ScreenType type)
            {
                m_WatchScr.SetActive(type == ScreenType.Watch);
                m_CoolDownScr.SetActive(type == ScreenType.CoolDown);
                m_SkipScr.SetActive(type == ScreenType.Skip);
                m_NotLoadedScr.SetActive(type == ScreenType.NotLoaded);
            }

            public enum ScreenType
            {
                Watch,
                CoolDown,
                Skip,
                NotLoaded
            }
        }

        private Action OnWatchAds;
        private Action OnExit;
        private Action OnSkip;

        public void InitActions(Action watch, Action exit, Action skip)
        {
            OnWatchAds = watch;
            OnExit = exit;
            OnSkip = skip;

            m_Buttons.Callback += OnClick;
            m_CloseButton.Callback += OnClickClose;
        }

        /// <summary>
        /// The screen last chosen through these methods; the close button uses it to decide what
        /// closing means.
        /// </summary>
        ATMScreenManager.ScreenType State;

       
        /// <summary>
        /// Ignores the call when state is true and acts only when it is false.
        /// </summary>
        private void OnClickClose(int id, bool state)
        {
            if (state)
                return;

            // On the skip screen, closing reopens the offer through OnSkip and the panel stays
            // open; on any other screen it reports exit and hides the panel.
            if(State == ATMScreenManager.ScreenType.Skip)
            {
                if (OnSkip != null)
                    OnSkip();

                return;
            }

            if (OnExit != null)
                OnExit();

            Active(false);
        }

        public void ShowWindow(int reward)
        {
            m_MoneyText.text = reward.ToString();
            m_Screens.Show(ATMScreenManager.ScreenType.Watch);
            State = ATMScreenManager.ScreenType.Watch;
            Active(true);
        }

        public void ShowTimer(string time)
        {
            // Does nothing while the panel is hidden, so a hidden panel is not switched to the
            // cooldown screen.
            if (!gameObject.activeSelf)
                return;

            m_Screens.Show(ATMScreenManager.ScreenType.CoolDown);
            State = ATMScreenManager.ScreenType.CoolDown;
            m_TimerText.text = time;
        }

        public void ShowSkip()
        {
            m_Screens.Show(ATMScreenManager.ScreenType.Skip);
            State = ATMScreenManager.ScreenType.Skip;
        }

        public void ShowNotLoaded()
        {
            m_Screens.Show(ATMScreenManager.ScreenType.NotLoaded);
            State = ATMScreenManager.ScreenType.NotLoaded;
        }

        private void OnClick(int id, bool state)
        {
            if (state)
                return;

            // Button ids from the group: 0 starts an ad, 1 acts as skip, and any other id behaves
            // like close.
            switch(id)
            {
                case 0:
                    if (OnWatchAds != null)
                    {
                        OnWatchAds();
                        // State is left unchanged here, so it still reads Watch while the cooldown
                        // screen shows.
                        m_Screens.Show(ATMScreenManager.ScreenType.CoolDown);
                    }

                    break;
                case 1:
                    if (OnSkip != null)
                        OnSkip();

                    break;
                default:
                    OnClickClose(0, false);
                    break;
            }
        }
    }
}
