/*
 * Shows a message by fading the text and outline alpha in, holding it, then fading it out, as a
 * chain of coroutines tracked in m_Coroutine. IsReady is true only when no step of that chain is
 * running. ForceHide stops the current step and sets both alphas to zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class WaveTextUI : MonoBehaviour
    {

        [SerializeField] Text m_Text;
        [SerializeField] Outline m_Outline;

        public bool IsReady
        {
            get { return m_Coroutine == null; }
        }

        Coroutine m_Coroutine = null;

        public void Show(string message, float fadeTime, float showTime)
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            m_Text.text = message;

            m_Coroutine = StartCoroutine(Fade(fadeTime, showTime, true));
        }

        public void ForceHide()
        {
            if (m_Coroutine != null)
                StopCoroutine(m_Coroutine);

            m_Coroutine = null;

            Color clr = m_Text.color;
            clr.a = 0f;
            m_Text.color = clr;

            clr = m_Outline.effectColor;
            clr.a = 0f;
            m_Outline.effectColor = clr;
        }

        /// <summary>
        /// The alpha follows a timer that grows by TimeManager.TimeDeltaTime / fadeTime and is
        /// clamped at 1, so with a fadeTime of 0.5 it reaches 1 after 0.5 s of that time. A fade-in
        /// then schedules the hold, and a fade-out clears m_Coroutine so the UI is ready again.
        /// </summary>
        IEnumerator Fade(float fadeTime, float showTime = 0f, bool fadeIn = false)
        {
            Color clrText = m_Text.color;
            Color clrOutline = m_Outline.effectColor;

            float timer = 0f;
            float speed = 1f / fadeTime;

            while (timer < 1f)
            {
                timer += TimeManager.TimeDeltaTime * speed;
                if (timer >= 1f)
                    timer = 1f;

                clrText.a = clrOutline.a = fadeIn ? timer : 1f - timer;

                m_Text.color = clrText;
                m_Outline.effectColor = clrOutline;

                yield return null;
            }

            if (fadeIn)
                m_Coroutine = StartCoroutine(Delay(fadeTime, showTime));
            else
                m_Coroutine = null;
        }

        /// <summary>
        /// The hold uses WaitForSeconds, and the following fade-out reuses the fade-in duration.
        /// </summary>
        IEnumerator Delay(float fadeTime, float showTime)
        {
            yield return new WaitForSeconds(showTime);

            m_Coroutine = StartCoroutine(Fade(fadeTime, 0f));
        }
    }
}
