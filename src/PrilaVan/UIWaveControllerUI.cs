/*
 * Awake publishes a scene's wave text and wave bar controllers as static properties.
 * WaveBarController forwards wave calls to its WaveBarUI and switches that UI's object on and off.
 */
using UnityEngine;

namespace PrilaVan
{
    public class UIWaveController : MonoBehaviour
    {
        [SerializeField]
        private WaveTextController m_Text;
        [SerializeField]
        private WaveBarController m_Bar;

        /// <summary>
        /// Set only in Awake; each UIWaveController that runs Awake replaces the previous values.
        /// </summary>
        public static WaveTextController Text { get; private set; }
        public static WaveBarController Bar { get; private set; }

        private void Awake()
        {
            Text = m_Text;
            Bar = m_Bar;
        }
    }

    public class WaveBarController : MonoBehaviour
    {
        [SerializeField]
        private WaveBarUI m_UI;

        private void Awake()
        {
            // The bar starts hidden, and SetWavesAndActive fills it in before showing it.
            SetActive(false);
        }

        private void Start()
        {
            // Init runs in Start, after every Awake has run.
            m_UI.Init();
        }

        public void SetWaves(int wavesCount, bool boss)
        {
            m_UI.SetWaves(wavesCount, boss);
        }
        public void SetWavesAndActive(int wavesCount, bool boss)
        {
            SetWaves(wavesCount, boss);
            SetActive(true);
        }
        public void SetWave(int wave, int maxCounter)
        {
            m_UI.SetWave(wave, maxCounter);
        }
        public void IncrementCounter()
        {
            m_UI.IncrementCounter();
        }

        public void SetActive(bool state)
        {
            m_UI.gameObject.SetActive(state);
        }
    }
}
