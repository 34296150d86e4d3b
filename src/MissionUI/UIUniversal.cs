/*
 * Small UI widgets that wrap Unity UI components behind setter methods, all deriving from
 * UIUniversalBase so any of them can be toggled through SetActive. UIUniversalTextBox shows a
 * timed message: Show starts a fade-in coroutine that chains into Delay and then a fade-out, and
 * m_Coroutine marks a message in progress. The bar widgets disable their colour tweens in Awake
 * and enable them only through SetBlinking. Several setters return this so calls can be chained,
 * and GetStringTime formats seconds for the text bars.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MyTween;

/// <summary>
/// Sits outside the MissionUI namespace but still derives from its base, so it gets the same
/// SetActive toggle.
/// </summary>
public class UIUniversalContainer : MissionUI.UIUniversalBase
{
    public GameObject GO;
    public Transform TF;

    public GameObject[] Elements;
}

namespace MissionUI
{
    public class UIUniversalUtilities
    {
        /// <summary>
        /// Truncates to whole seconds and shows minutes with two-digit seconds, e.g. 125.7 becomes
        /// 125, giving "2:05". Zero, negative and NaN input fall through to "0:00".
        /// </summary>
        public static string GetStringTime(float time)
        {
            if (time > 0f)
            {
                return ((int)time / 60).ToString() + ":" + ((int)time % 60).ToString("d2");
            }
            return "0:00";
        }
    }

    public abstract class UIUniversalBase : MonoBehaviour
    {
        public virtual void SetActive(bool state)
        {
            gameObject.SetActive(state);
        }
    }

    public class UIUniversalTextBox : UIUniversalBase
    {
        [SerializeField]
        private Text m_Text;
        [SerializeField]
        private Outline m_Outline;

        [SerializeField]
        private float m_FadeTime = 0.5f;
        [SerializeField]
        private float m_ShowTime = 5f;

        /// <summary>
        /// Non-null while a Show sequence or a soft PrematurelyHide fade is running; Show returns
        /// early as long as it is set.
        /// </summary>
        private Coroutine m_Coroutine;

        private void Awake()
        {
            m_Text.text = string.Empty;
        }

        public override void SetActive(bool state)
        {
            if (!state)
            {
                StopAllCoroutines();
            }

            base.SetActive(state);
        }

        public void Show(string message, float fadeTime = -1, float showTime = -1)
        {
            // A new message is dropped, not queued, while the previous one is still in progress.
            if (m_Coroutine != null)
            {
                return;
            }
       
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            m_Text.text = message;
            // Negative arguments select the serialized defaults. An explicit show time of 0 skips
            // the wait and the fade-out, leaving the message fully visible.
            m_Coroutine = StartCoroutine(Fade(fadeTime < 0f ? m_FadeTime : fadeTime,
                showTime >= 0f ? showTime : m_ShowTime, true));
        }

        /// <summary>
        /// Stopping coroutines here also clears m_Coroutine, so later Show calls are not blocked
        /// when force is true.
        /// </summary>
        public void PrematurelyHide(bool force = false, float fadeTime = -1)
        {
            StopAllCoroutines();
            m_Coroutine = null;
            if (force)
            {
                if (m_Text != null)
                {
                    var color = m_Text.color;
                    color.a = 0f;
                    m_Text.color = color;
                }
                else
                {
                    Debug.LogError(GetType() + " error: Text is null");
                }
            }
            else
            {
                // A soft hide runs only a fade-out, and its completion clears m_Coroutine again.
                m_Coroutine = StartCoroutine(Fade(fadeTime < 0f ? m_FadeTime : fadeTime));
            }
        }

        public UIUniversalTextBox SetTextColor(Color color)
        {
            m_Text.color = color;
            return this;
        }

        public UIUniversalTextBox SetOutlineColor(Color color)
        {
            m_Outline.effectColor = color;
            return this;
        }

        private IEnumerator Fade(float fadeTime, float showTime = 0f, bool fadeIn = false)
        {
            Color clrText = m_Text.color;
            float timer = 0f;
            // The timer runs from 0 to 1 at 1/fadeTime per second, so fadeTime 0.5 takes about 0.5
            // s, or 30 frames at 60 fps. A zero fadeTime uses float.MaxValue, so the first step
            // clamps to 1 and the fade finishes in one frame.
            float speed = fadeTime == 0 ? float.MaxValue : 1f / fadeTime;
            while (timer < 1f)
            {
                timer += TimeManager.TimeDeltaTime * speed;
                if (timer >= 1f)
                {
                    // Clamping keeps alpha exactly at 0 or 1 on the last frame instead of
                    // overshooting.
                    timer = 1f;
                }
                clrText.a = fadeIn ? timer : 1f - timer;
                m_Text.color = clrText;

                yield return null;
            }

            // A fade-in continues into Delay. A fade-out, or a fade-in with showTime 0, ends the
            // sequence and clears the marker that blocks Show.
            if (fadeIn && showTime != 0)
            {
                m_Coroutine = StartCoroutine(Delay(fadeTime, showTime));
            }
            else
            {
                m_Coroutine = null;
            }
        }

        private IEnumerator Delay(float fadeTime, float showTime)
        {
            // WaitForSeconds uses scaled game time, while Fade steps with
            // TimeManager.TimeDeltaTime.
            yield return new WaitForSeconds(showTime);
            m_Coroutine = StartCoroutine(Fade(fadeTime));
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }

    public class UIUniversalTextBar : UIUniversalBase
    {
        [SerializeField]
        private Text m_Text;
        [SerializeField]
        private Image m_Icon;
        [SerializeField]
        private MyTweenColor[] m_TweenColor;

        private void Awake()
        {
            // Blinking tweens start disabled, so the bar stays static until SetBlinking(true).
            for (int i = 0; i < m_TweenColor.Length; ++i)
            {
                m_TweenColor[i].enabled = false;
            }
        }

        public void SetIcon(Sprite icon)
        {
            if (icon != null)
            {
                m_Icon.sprite = icon;
            }
        }

        public void SetValue(string value)
        {
            m_Text.text = value;
        }

        public void SetBlinking(bool state)
        {
            for (int i = 0; i < m_TweenColor.Length; ++i)
            {
                // Skips the write when a tween's enabled state already matches.
                if (m_TweenColor[i].enabled != state)
                {
                    m_TweenColor[i].enabled = state;
                }
            }
        }
    }

    public class UIUniversalSliderBar : UIUniversalBase
    {
        [SerializeField]
        private Image m_Slider;
        [SerializeField]
        private Image m_Icon;
        [SerializeField]
        private MyTweenColor[] m_TweenColor;

        private void Awake()
        {
            for (int i = 0; i < m_TweenColor.Length; ++i)
            {
                m_TweenColor[i].enabled = false;
            }
        }

        public void SetIcon(Sprite icon)
        {
            if (icon != null)
            {
                m_Icon.sprite = icon;
            }
        }

        public void SetValue(float value)
        {
            try
            {
                // Unity clamps fillAmount to 0..1. Any exception from the assignment is caught and
                // ignored, leaving the bar as it was.
                m_Slider.fillAmount = value;
            }
            catch (Exception) { }
        }

        public void SetBlinking(bool state)
        {
            for (int i = 0; i < m_TweenColor.Length; ++i)
            {
                if (m_TweenColor[i].enabled != state)
                {
                    m_TweenColor[i].enabled = state;
                }
            }
        }
    }

    public class UIUniversalBigSliderBar : UIUniversalBase
    {
        [SerializeField]
        private Slider m_Slider;
        [SerializeField]
        private Text m_Text;

        public UIUniversalBigSliderBar SetText(string text)
        {
            m_Text.text = text;
            return this;
        }

        public UIUniversalBigSliderBar SetValue(float value)
        {
            // Unity clamps Slider.value to the slider's min and max.
            m_Slider.value = value;
            return this;
        }
    }

    public class UIUniversalImage : UIUniversalBase
    {
        [SerializeField]
        private Image m_Image;

        public UIUniversalImage SetSprite(Sprite sprite)
        {
            m_Image.sprite = sprite;
            return this;
        }

        public Color Color
        {
            get { return m_Image.color; }
            set { m_Image.color = value; }
        }

        public UIUniversalImage SetRaycastTarget(bool state)
        {
            m_Image.raycastTarget = state;
            return this;
        }
    }
}
