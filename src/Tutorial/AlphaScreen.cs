/*
 * Fades an Image from its current color to transparent and then deactivates its object. Awake
 * starts the fade; Fadeout restarts the delay timer from m_Delay and captures the current color.
 * Once the timer's Tick returns true, each Update lowers alpha by m_Speed per second. ChangeColor
 * updates both the image and the working color, so calling it mid-fade continues from that color's
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    [RequireComponent(typeof(Image))]
    public class AlphaScreen : MonoBehaviour
    {
        private Image m_Screen;
        [SerializeField]
        private float m_Speed = 1f;
        [SerializeField]
        private float m_Delay;
        private Color alpha;

        private MasterTimer m_TimerDelay;

        void Awake()
        {
            m_Screen = GetComponent<Image>();
            Fadeout(m_Delay, m_Speed);
        }

        public Image GetImage()
        {
            return m_Screen;
        }

        public void ChangeColor(Color color)
        {
            alpha = color;
            m_Screen.color = alpha;
        }

        public void Fadeout(float delay = 0f, float speed = 1f)
        {
            m_TimerDelay = new MasterTimer(m_Delay, m_Delay, 1f);
            alpha = m_Screen.color;
        }

        void Update()
        {
            if (m_TimerDelay.Tick())
            {
                // Example: with speed 1 starting from alpha 1, the image fades in about one
                // second, and the object hides once alpha drops below zero.
                alpha.a -= m_Speed * Time.deltaTime;
                m_Screen.color = alpha;
                if (alpha.a < 0f)
                {
                    gameObject.SetActive(false);
                }
            }
        }

    }

}
