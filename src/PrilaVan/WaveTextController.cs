/*
 * Front end for WaveTextUI. It uses the default fade time (0.5 s) and show time (5 s) for any
 * argument not above zero, and drops a message while another is still animating. Awake hides the
 * text at once.
 */
using UnityEngine;

namespace PrilaVan
{
    public class WaveTextController : MonoBehaviour
    {

        [SerializeField] WaveTextUI m_UI;
        [SerializeField] float m_FadeTime = .5f;
        [SerializeField] float m_ShowTime = 5f;

        public void ShowMessage(string message, float fadeTime = 0f, float showTime = 0f)
        {
            if (m_UI.IsReady)
                m_UI.Show(message, fadeTime > 0f ? fadeTime : m_FadeTime, showTime > 0f ? showTime : m_ShowTime);
        }

        public void ForceHide()
        {
            m_UI.ForceHide();
        }

        private void Awake()
        {
            ForceHide();
        }
    }
}
