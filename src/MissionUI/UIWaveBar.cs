/*
 * Draws a wave-progress bar: one numbered icon per wave, a trailing boss icon, a fill, and a
 * counter marker that slides between icons. SetWaves rebuilds the icons, spreads them across a
 * width scaled to the canvas and records the marker's x anchors in m_LayoutIconPositions. SetWave
 * picks the pair of anchors for the current wave and resets the counter, and IncrementCounter
 * moves the marker between them. Init runs from Awake before the other calls, and SetWave relies
 * on the list built by SetWaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MissionUI
{
    public class UIWaveBar : UIUniversalBase
    {
        [SerializeField]
        private Sprite m_BossOnSprite;
        [SerializeField]
        private Sprite m_BossOffSprite;
        [SerializeField]
        private Sprite m_WaveOnSprite;
        [SerializeField]
        private Sprite m_WaveOffSprite;

        [SerializeField]
        private GameObject m_TemplateWaveIcon;
        [SerializeField]
        private GameObject m_BossIcon;

        [SerializeField]
        private RectTransform m_SliderFill;
        [SerializeField]
        private RectTransform m_Counter;

        [SerializeField]
        private HorizontalLayoutGroup m_Layout;
        private Text m_CounterText;

        private List<Image> m_WaveIcons = new List<Image>();
        private List<float> m_LayoutIconPositions = new List<float>();
        /// <summary>
        /// Canvas width divided by 1280 and rounded to three decimals, e.g. a 1920-wide canvas
        /// gives 1.5; it scales the fixed widths below.
        /// </summary>
        private float m_Ratio;

        private readonly float m_StaticWidthForLayout = 654f;
        private readonly float m_AddingWidthWithoutBoss = 50f;
        private readonly float m_LeftPaddingFill = 4;

        private float m_WidthForLayout;
        private float m_WaveIconWidth;
        private float m_BossIconWidth;
        
        private Transform m_LayoutTf;
        private Image m_LayoutBossImage;

        private int m_WavesCount;
        private int m_MaxCounter;
        private int m_CurrentCounter;
        private int m_Wave;
        private bool m_Boss;

        private float m_StartFill;
        private float m_EndFill;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            Canvas _canvas = GetComponentInParent<Canvas>();
            RectTransform _rTfCanvas = _canvas.GetComponent<RectTransform>();
            m_Ratio = _rTfCanvas.sizeDelta.x / 1280f;
            m_Ratio = (float)Math.Round(m_Ratio, 3);

            m_WidthForLayout = m_StaticWidthForLayout * m_Ratio;
            m_BossIconWidth = m_BossIcon.GetComponent<LayoutElement>().minWidth;
            m_WaveIconWidth = m_TemplateWaveIcon.GetComponent<LayoutElement>().minWidth;
            m_LayoutTf = m_Layout.transform;

            m_CounterText = m_Counter.GetComponentInChildren<Text>();
        }

        public void SetWaves(int wavesCount, bool boss)
        {
            int n = m_LayoutTf.childCount;
            if (n > 0)
            {
                for (int i = n - 1; i >= 0; --i)
                {
                    // Removes the icons from any earlier SetWaves so the layout is rebuilt for the
                    // new wave count.
                    Destroy(m_LayoutTf.GetChild(i).gameObject);
                }
            }
            m_WaveIcons.Clear();
            m_LayoutIconPositions.Clear();

            for (int i = 1; i <= wavesCount; ++i)
            {
                GameObject go = Instantiate(m_TemplateWaveIcon);
                go.transform.SetParent(m_LayoutTf, false);
                Text t = go.GetComponentInChildren<Text>(true);
                t.text = i.ToString();
                m_WaveIcons.Add(go.GetComponent<Image>());
                go.name = "WaveIcon " + i.ToString();
                go.SetActive(true);
            }

            // The boss icon is always created. Without a boss only its image and text are
            // disabled, so it still takes up its layout width.
            GameObject b = Instantiate(m_BossIcon);
            b.transform.SetParent(m_LayoutTf, false);
            m_LayoutBossImage = b.GetComponent<Image>();
            if (!boss)
            {
                m_LayoutBossImage.enabled = false;
                b.GetComponentInChildren<Text>(true).enabled = false;
            }
            b.SetActive(true);
            
            float widthWithoutIcons = boss ? m_WidthForLayout : m_WidthForLayout + m_AddingWidthWithoutBoss;
            // Leftover width is spread evenly between icons. For example, width 654, boss icon 60,
            // five 40-wide icons and padding 10 on each side give (654 - 60 - 200 - 20) / 5 =
            // 74.8.
            float spacing = (widthWithoutIcons - m_BossIconWidth - wavesCount * m_WaveIconWidth - m_Layout.padding.left -
                             m_Layout.padding.right) / wavesCount;
            m_Layout.spacing = spacing;

            Vector2 _sizeDelta = m_SliderFill.sizeDelta;
            _sizeDelta.x = -m_WidthForLayout;
            m_SliderFill.sizeDelta = _sizeDelta;

            m_WavesCount = wavesCount;
            m_Boss = boss;

            GetPositions();
        }

        private void GetPositions()
        {
            // Index 0 is the bar's left start and indices 1..N are the wave icon centres. Next
            // comes the boss icon centre when there is a boss, and last the layout width. SetWave
            // indexes this list by wave number.
            m_LayoutIconPositions.Add(m_LeftPaddingFill * m_Ratio);
            float startPos = m_Layout.padding.left + m_WaveIconWidth / 2f;
            for (int i = 0; i < m_WavesCount; ++i)
            {
                // With padding 10, icon width 40 and spacing 74.8, wave 1's centre is at 30 and
                // wave 2's at 30 + 114.8 = 144.8.
                m_LayoutIconPositions.Add(startPos + i * (m_Layout.spacing + m_WaveIconWidth));
            }
            if (m_Boss)
            {
                m_LayoutIconPositions.Add(m_Layout.padding.left + (m_Layout.spacing + m_WaveIconWidth) * m_WavesCount + m_BossIconWidth / 2f);
            }
            m_LayoutIconPositions.Add(m_WidthForLayout);

            m_StartFill = m_EndFill = m_LeftPaddingFill * m_Ratio;
            SetTextCounter();
            SetCounterAndFillPosition();
        }

        public void SetWave(int wave, int maxCounter)
        {
            // Without a boss, waves past the last are ignored. With a boss, any wave beyond the
            // boss wave is set to N + 2, the stretch from the boss icon to the bar end.
            if (!m_Boss && wave > m_WavesCount)
            {
                return;
            }
            if (m_Boss && wave > m_WavesCount + 1)
            {
                wave = m_WavesCount + 2;
            }

            m_Wave = wave;
            m_MaxCounter = maxCounter;
            m_CurrentCounter = 0;
            SetTextCounter();

            // icon
            if (wave > 0 && wave <= m_WavesCount)
            {
                m_WaveIcons[wave - 1].sprite = m_WaveOnSprite;
            }
            
            // counter
            if (wave <= m_WavesCount)
            {
                m_StartFill = m_LayoutIconPositions[wave];
                m_EndFill = m_LayoutIconPositions[wave + 1];
            }
            else if (wave == m_WavesCount + 1)
            {
                m_LayoutBossImage.sprite = m_BossOnSprite;
                // The boss wave lights the boss icon and pins the marker on it, since start and
                // end are equal.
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

        private void SetCounterAndFillPosition()
        {
            // 0/0 would give NaN, so a zero maxCounter forces the ratio to 0. For example, 3 of 4
            // places the marker 75% of the way from m_StartFill to m_EndFill.
            float ratio = (float)m_CurrentCounter / m_MaxCounter;
            if (m_MaxCounter == 0)
            {
                ratio = 0f;
            }

            Vector2 cntPos = m_Counter.anchoredPosition;
            cntPos.x = Mathf.Lerp(m_StartFill, m_EndFill, ratio);
            m_Counter.anchoredPosition = cntPos;

            Vector2 fillSize = m_SliderFill.sizeDelta;
            // At wave 0 the fill reaches the end anchor, the first icon, rather than following the
            // marker.
            if (m_Wave == 0)
            {
                fillSize.x = m_WidthForLayout - m_EndFill;
            }
            else
            {
                fillSize.x = m_WidthForLayout - cntPos.x;
            }
            
            // The fill is sized through a negative sizeDelta, e.g. a marker at x = 200 on a 654
            // width gives 200 - 654 = -454.
            m_SliderFill.sizeDelta = -fillSize;
        }

        public void IncrementCounter()
        {
            // The counter stops at maxCounter, so extra increments cannot push the marker past the
            // end anchor.
            if (m_CurrentCounter >= m_MaxCounter)
            {
                return;
            }

            ++m_CurrentCounter;
            SetTextCounter();
            SetCounterAndFillPosition();
        }
    }
}
