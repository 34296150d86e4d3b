/*
 * Shows tutorial hint panels over a blurred view. Play clears the previous hint, shows the skip
 * and back objects, and activates the Node whose type matches. It also keeps the button
 * unclickable for a given time in unscaled seconds, and releasing the button clears everything.
 * Separately, Show and OnPressBtn form a pair: Show pauses the game behind the daily tutorial
 * button with a stored callback, and OnPressBtn runs that callback once and unpauses.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Tutorial
{
    public class TutorialPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so each new instance replaces the previous one.
        /// </summary>
        public static TutorialPanel I;

        public UIPointerDownUpElements Button;

        [SerializeField]
        private Node[] m_Panels;
        [SerializeField]
        private GameObject m_Back;
        [SerializeField]
        private GameObject m_SkipButton;
        [SerializeField]
        private GameObject m_TutorDailyBut;

        private Action OnBtnPress;
        private Node m_Last;

        public bool active;

        /// <summary>
        /// Links a panel type to the objects switched on or off for it; null slots are skipped.
        /// </summary>
        [System.Serializable]
        private class Node
        {
            public TypeTutorPanel Type;

            [SerializeField]
            private GameObject[] m_ActiveObjects;

            public void Active(bool state)
            {
                for (int i = 0; i < m_ActiveObjects.Length; i++)
                {
                    if (m_ActiveObjects[i] == null)
                        continue;

                    m_ActiveObjects[i].SetActive(state);
                }
            }
        }

        /// <summary>
        /// Activates the first node whose Type matches and remembers it so that Clear can hide it.
        /// An unknown type shows nothing.
        /// </summary>
        private void Set(TypeTutorPanel type)
        {
            int i;
            for(i = 0; i < m_Panels.Length; i++)
            {
                if(m_Panels[i].Type == type)
                {
                    m_Last = m_Panels[i];
                    m_Last.Active(true);
                    break;
                }
            }
        }

        private void Awake()
        {
            I = this;
        }

        public void Start()
        {
            Clear();
            Button.Callback += OnClick;
        }

        private void OnClick(int id, bool state)
        {
            // Only the release (state false) clears the panel; the press itself is ignored.
            if (state)
                return;
            Clear();
        }

        public void Play(TypeTutorPanel type, float timeWaitForClickActive)
        {
            // Clear must run first because it calls StopAllCoroutines; a wait started before it
            // would be cancelled at once.
            Clear();
            SetBlur(true);
            if (m_SkipButton)
            {
                m_SkipButton.SetActive(true);
            }
            if (m_Back)
            {
                m_Back.SetActive(true);
            }
            StartCoroutine(WaitForActiveClickable(timeWaitForClickActive));
            Set(type);
        }

        private IEnumerator WaitForActiveClickable(float time)
        {
            // With time 0 or less, the coroutine exits at once and the button keeps the
            // unclickable state set by Clear. Otherwise the button is disabled each frame until
            // time seconds pass, then enabled. For example, 1.5 locks it for about 1.5 unscaled
            // seconds, regardless of Time.timeScale.
            if (time <= 0f)
                yield break;

            float timer = time;
            while (timer > 0f)
            {
                Button.ActiveClickable(0, false);
                yield return null;
                timer -= Time.unscaledDeltaTime;
            }

            Button.ActiveClickable(0, true);
        }

        public void Clear()
        {
            if (m_SkipButton)
            {
                m_SkipButton.SetActive(false);
            }
            if (m_Back)
            {
                m_Back.SetActive(false);
            }

            if (m_Last != null)
            {
                m_Last.Active(false);
                m_Last = null;
            }
            SetBlur(false);
            active = false;

            Button.ActiveClickable(0, false); // На всякий случай, если начнут добавлять новые ключи-треиггерры

            StopAllCoroutines();
        }

        private void SetBlur(bool state)
        {
            CameraUtillity.MainBlur(state);
        }

        public void OnPressBtn()
        {
            if (OnBtnPress != null)
            {
                // The callback is cleared before it runs, so it fires only once even if it calls
                // Show or OnPressBtn again.
                var action = OnBtnPress;
                OnBtnPress = null;
                action.Invoke();
            }

            m_TutorDailyBut.SetActive(false);
            GameController.Pause(false);

            MonoSingleton<CutsceneControl>.I.ActiveUI(true);
        }

        /// <summary>
        /// Hides the cutscene UI, shows the daily tutorial button, stores the callback for
        /// OnPressBtn and pauses the game until that press.
        /// </summary>
        public void Show(Action callback)
        {
            MonoSingleton<CutsceneControl>.I.ActiveUI(false);

            m_TutorDailyBut.SetActive(true);

            OnBtnPress = callback;

            GameController.Pause(true);
        }
    }
}
