/*
 * Draws a horizontal wave progress bar: numbered wave icons plus a boss slot, spread across a
 * fixed width scaled to the canvas, with a fill bar and a counter marker that slides between icon
 * positions. Init must run first to compute the scale and cache the icon widths and references.
 * SetWaves rebuilds the icons and precomputes their x positions. SetWave picks the segment for the
 * current wave, and IncrementCounter advances the counter and moves the marker and fill in
 * proportion within that segment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{

    public class WaveBarUI : MonoBehaviour
    {
        [SerializeField] Sprite m_BossOnSprite;
        [SerializeField] Sprite m_BossOffSprite;
        [SerializeField] Sprite m_WaveOnSprite;
        [SerializeField] Sprite m_WaveOffSprite;
        [SerializeField] GameObject m_TemplateWaveIcon;
        [SerializeField] GameObject m_BossIcon;            
        [SerializeField] RectTransform m_SliderFill;
        [SerializeField] RectTransform m_Counter;
        [SerializeField] HorizontalLayoutGroup m_Layout;

        Text m_CounterText;
        float m_Ratio;
        readonly float m_StaticWidthForLayout = 654f;
        float m_WidthForLayout;
        const string WAVE_ICON_NAME = "WaveIcon";
        readonly float m_AddingWidthWithoutBoss = 50f;
        readonly float m_LeftPaddingFill = 4f;


        float m_WaveIconWidth;
        float m_BossIconWidth;
        List<Image> m_WaveIcons = new List<Image>();
        Transform m_LayoutTf;
        Image m_LayoutBossImage;

        List<float> m_LayoutIconPositions = new List<float>();

        int m_WavesCount;
        int m_MaxCounter;
        int m_CurrentCounter;
        int m_Wave;
        bool m_Boss;

        float m_StartFill;
        float m_EndFill;


        public void Init()
        {
            // The scale is relative to a 1280-wide reference canvas and rounded to three decimals.
            // A 1920-wide canvas gives 1.5, which turns the 654 layout width into 981.
            Canvas canvas = GetComponentsInParent<Canvas>(true)[0];
            RectTransform rect = canvas.GetComponent<RectTransform>();
            m_Ratio = rect.sizeDelta.x / 1280f;
            m_Ratio = (float)System.Math.Round(m_Ratio, 3);

            m_WidthForLayout = m_StaticWidthForLayout * m_Ratio;
            m_BossIconWidth = m_BossIcon.GetComponent<LayoutElement>().minWidth;
            m_WaveIconWidth = m_TemplateWaveIcon.GetComponent<LayoutElement>().minWidth;
            m_LayoutTf = m_Layout.transform;
            m_CounterText = m_Counter.GetComponentInChildren<Text>(true);
        }

        public void SetWaves(int wavesCount, bool boss)
        {
            // Old icons are destroyed so every call starts from an empty row.
            int layoutChildCount = m_LayoutTf.childCount;
            if (layoutChildCount > 0)
            {
                for (int i = (layoutChildCount - 1); i >= 0; i--)
                {
                    Destroy(m_LayoutTf.GetChild(i).gameObject);
                }
            }

            m_WaveIcons.Clear();
            m_LayoutIconPositions.Clear();

            for (int i = 1; i <= wavesCount; i++)
            {
                GameObject waveIcon = Instantiate(m_TemplateWaveIcon);
                waveIcon.transform.SetParent(m_LayoutTf, false);
                Text number = waveIcon.GetComponentInChildren<Text>(true);
                number.text = i.ToString();
                m_WaveIcons.Add(waveIcon.GetComponent<Image>());
                waveIcon.name = WAVE_ICON_NAME + " " + i.ToString();
                waveIcon.SetActive(true);
            }

            // The boss icon is always created so it keeps its space in the layout; without a boss
            // only its image and number are hidden.
            GameObject bossIcon = Instantiate(m_BossIcon);
            bossIcon.transform.SetParent(m_LayoutTf, false);
            m_LayoutBossImage = bossIcon.GetComponent<Image>();
            if (!boss)
            {
                m_LayoutBossImage.enabled = false;
                var bossNumber = bossIcon.GetComponentInChildren<Text>(true);
                bossNumber.enabled = false;
            }
            bossIcon.SetActive(true);

            // Without a boss, 50 extra units of width go into the spacing between wave icons.
            float layoutWidthForLayout = boss ? m_WidthForLayout
                : m_WidthForLayout + m_AddingWidthWithoutBoss;

            // Example with width 654, boss icon 80, 5 wave icons of 60 and padding 10 + 10: (654 −
            // 80 − 300 − 20) / 5 = 50.8.
            float spacing = (layoutWidthForLayout
                - m_BossIconWidth
                - (wavesCount * m_WaveIconWidth)
                - m_Layout.padding.left - m_Layout.padding.right) /
                wavesCount;

            m_Layout.spacing = spacing;

            Vector2 sliderSize = m_SliderFill.sizeDelta;
            // The fill is sized through a negative sizeDelta.x, the same sign convention
            // SetCounterAndFillPosition uses.
            sliderSize.x = -m_WidthForLayout;
            m_SliderFill.sizeDelta = sliderSize;

            m_WavesCount = wavesCount;
            m_Boss = boss;

            GetPositions();
        }

        /// <summary>
        /// Fills the position list: index 0 is the scaled left start (4), indexes 1 to n are the
        /// wave icon centers, then comes the boss center when there is a boss, and the last entry
        /// is the full layout width. With padding 10, icon 60 and spacing 50.8, wave 1 sits at 40
        /// and wave 2 at 150.8.
        /// </summary>
        private void GetPositions()
        {
            m_LayoutIconPositions.Add(m_LeftPaddingFill * m_Ratio);

            float firstPosition = m_Layout.padding.left + m_WaveIconWidth / 2;
            for (int i = 0; i < m_WavesCount; i++)
            {
                m_LayoutIconPositions.Add(firstPosition + i * (m_Layout.spacing + m_WaveIconWidth));
            }

            if (m_Boss)
            {
                m_LayoutIconPositions.Add(m_Layout.padding.left + ((m_Layout.spacing + m_WaveIconWidth) * m_WavesCount)
                    + (m_BossIconWidth / 2));
            }

            m_LayoutIconPositions.Add(m_WidthForLayout);

            m_StartFill = m_EndFill = m_LeftPaddingFill * m_Ratio;

            SetTextCounter();
            SetCounterAndFillPosition();
        }

        /// <summary>
        /// Without a boss, waves past the last are ignored. With a boss, any wave above n + 1
        /// becomes n + 2. For 5 waves with a boss, 3 runs from icon 3 to icon 4, 6 pins the marker
        /// on the boss, and 9 becomes 7, running from the boss to the end.
        /// </summary>
        public void SetWave(int wave, int maxCounter)
        {
            if (!m_Boss && wave > m_WavesCount)
                return;

            if (m_Boss && wave > m_WavesCount + 1)
                wave = m_WavesCount + 2;

            m_Wave = wave;
            m_MaxCounter = maxCounter;
            m_CurrentCounter = 0;

            SetTextCounter();

            // либо волна либо босс
            if (wave > 0 && wave <= m_WavesCount)
                m_WaveIcons[wave - 1].sprite = m_WaveOnSprite;

            // Wave 0 runs from the left start to the first icon, and wave n runs from the last
            // icon to the boss center or the end.
            if (wave <= m_WavesCount)
            {
                m_StartFill = m_LayoutIconPositions[wave];
                m_EndFill = m_LayoutIconPositions[wave + 1];
            }
            else if (wave == m_WavesCount + 1)
            {
                m_LayoutBossImage.sprite = m_BossOnSprite;
                m_StartFill = m_EndFill = m_LayoutIconPositions[wave];
            }
            else
            {
                m_StartFill = m_LayoutIconPositions[wave - 1];
                m_EndFill = m_LayoutIconPositions[wave];
            }

            SetCounterAndFillPosition();
        }

        private void SetTextCounter()
        {
            m_CounterText.text = m_CurrentCounter.ToString() + "/" + m_MaxCounter.ToString();
        }

        /// <summary>
        /// The marker is interpolated by current / max: 3 of 10 between 150.8 and 261.6 gives about
        /// 184.0. A max of 0 forces the ratio to 0. The fill's sizeDelta.x becomes −(width − x), so
        /// with width 654 it is −469.96 and the fill reaches the marker; for wave 0 the fill
        /// reaches the segment end instead.
        /// </summary>
        private void SetCounterAndFillPosition()
        {
            float ratio = (float)m_CurrentCounter / m_MaxCounter;

            if (m_MaxCounter == 0)
                ratio = 0;

            Vector2 counterPos = m_Counter.anchoredPosition;
            counterPos.x = Mathf.Lerp(m_StartFill, m_EndFill, ratio);
            m_Counter.anchoredPosition = counterPos;

            Vector2 sliderFillSize = m_SliderFill.sizeDelta;

            if (m_Wave == 0)
                sliderFillSize.x = m_WidthForLayout - m_EndFill;
            else
                sliderFillSize.x = m_WidthForLayout - counterPos.x;

            m_SliderFill.sizeDelta = -sliderFillSize;
        }

        /// <summary>
        /// The counter stops at m_MaxCounter, so with a max of 0 it never moves.
        /// </summary>
        public void IncrementCounter()
        {
            if (m_CurrentCounter >= m_MaxCounter)
                return;

            m_CurrentCounter++;
            SetTextCounter();
            SetCounterAndFillPosition();
        }

    }
}
