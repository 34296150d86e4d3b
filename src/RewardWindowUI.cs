/*
 * View for the reward window. It shows the two amounts and a random screenshot with a rotating
 * bubble text. It turns button releases into the integer ids the controller assigns through
 * SetCallbackIds and raises them via ClickEvent. It switches between the main reward panel and an
 * after-skip panel, and the exit button's meaning depends on which panel is open. Bubble texts
 * rotate per key through PlayerPrefs, each shown once in order before random picks begin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardWindowUI : IPanelElementUI
{
    public event Action<int> ClickEvent;

    [SerializeField] UIPointerDownUpElements m_Buttons;
    [SerializeField] PauseTopPanelSettings m_TopPanel;
    [SerializeField] Sprite[] m_AdsButtonSprites;
    [SerializeField] Image m_AdsButton;
    [SerializeField] Image m_Coin;
    [SerializeField] Image m_AdsIcon;

    [SerializeField] Image m_Screen;
    [SerializeField] Text m_Revard;
    [SerializeField] Text m_BonusReward;
    [SerializeField] Text m_BubbleText;
    [SerializeField] RectTransform m_Bubble;
    [SerializeField] BubbleOnScreen m_Screens;
    [SerializeField] GameObject m_RewardWindow;
    [SerializeField] GameObject m_AfterSkipWindow;

    private string m_FormatValue;

    /// <summary>
    /// -1 until SetCallbackIds runs; an unset id is sent as -1.
    /// </summary>
    private int m_RewardId = -1;
    private int m_AdsRewardId = -1;
    private int m_AdsSkipId = -1;

    private const int RewardWindow = 1;
    private const int AfterSkipWindow = 2;

    /// <summary>
    /// Which panel is open. Before the first ShowRewardWindow it is -1, and exit then sends -1.
    /// </summary>
    private int m_CurrentWindow = -1;

    public void SetFormatValue(string format)
    {
        m_FormatValue = format;
    }

    private string GetFormatValue(int value)
    {
        // SetFormatValue must run first; the controller does this in InitUI.
        return string.Format(m_FormatValue, value);
    }

    public void SetValues(int valueNoAds, int valueWithAds)
    {
        m_Revard.text = GetFormatValue(valueNoAds);
        m_BonusReward.text = GetFormatValue(valueWithAds);
    }

    public void ShowRewardWindow(bool activeAdsButton)
    {
        m_CurrentWindow = RewardWindow;

        m_RewardWindow.SetActive(true);
        m_AfterSkipWindow.SetActive(false);

        // Sprites 0 and 1 are the ad button's available and unavailable looks, and 2 and 3 the
        // coin's, so the array needs four entries. The ad icon is hidden when no ad is available.
        m_AdsButton.sprite = activeAdsButton ? m_AdsButtonSprites[0] : m_AdsButtonSprites[1];
        m_Coin.sprite = activeAdsButton ? m_AdsButtonSprites[2] : m_AdsButtonSprites[3];
        m_AdsIcon.enabled = activeAdsButton;

        BlurCamAndHideHUD(true);
        Active(true);
    }

    /// <summary>
    /// Only swaps panels; the window stays active and the HUD stays hidden.
    /// </summary>
    public void ShowAfterSkip()
    {
        m_CurrentWindow = AfterSkipWindow;

        m_RewardWindow.SetActive(false);
        m_AfterSkipWindow.SetActive(true);
    }

    public void SetScreenAndBubble()
    {
        // Next's upper bound is exclusive, so every index from 0 to Length-1 can be chosen.
        int index = MasterScript.rand.Next(0, m_Screens.m_ScreensParameters.Length);
        m_Screen.sprite = m_Screens.m_ScreensParameters[index].ScreenSprite;
        m_BubbleText.text = m_Screens.GetText(m_Screens.m_ScreensParameters[index]).ToLower();
        m_Bubble.anchoredPosition = m_Screens.m_ScreensParameters[index].Position.anchoredPosition;
    }

    private void Awake()
    {
        m_Buttons.Callback += OnClickButton;
        m_TopPanel.m_ExitButton.Callback += OnClickExit;

        // Top panel buttons get a half-transparent white tint.
        m_TopPanel.SetColorForButton(new Color(1f, 1f, 1f, 0.5f));
    }

    public void SetCallbackIds(int reward, int adsReward, int skip)
    {
        m_RewardId = reward;
        m_AdsRewardId = adsReward;
        m_AdsSkipId = skip;
    }

    /// <summary>
    /// Acts only when state is false. Buttons 0, 1 and 2 map to the reward, ad and skip ids, and
    /// any other id sends -1.
    /// </summary>
    private void OnClickButton(int id, bool state)
    {
        if(state)
        {
            return;
        }
        int res = -1;

        if(id == 0)
        {
            res = m_RewardId;
        }
        else if(id == 1)
        {
            res = m_AdsRewardId;
        }
        else if(id == 2)
        {
            res = m_AdsSkipId;
        }

        CallEvent(res);
    }

    private void CallEvent(int res)
    {
        if(ClickEvent != null)
        {
            ClickEvent(res);
        }
    }

    private void OnClickExit(int id, bool state)
    {
        if (state)
        {
            return;
        }

        int res = -1;
        // Exit on the main panel takes the plain reward. On the after-skip panel it counts as
        // skip, letting the controller reopen the window or pay.
        if(m_CurrentWindow == RewardWindow)
        {
            res = m_RewardId;
        }
        else if(m_CurrentWindow == AfterSkipWindow)
        {
            res = m_AdsSkipId;
        }
        CallEvent(res);
    }

    public void SetOff()
    {
        BlurCamAndHideHUD(false);
        Active(false);
    }

    void BlurCamAndHideHUD(bool state)
    {
        if (UIGamePanel.Can)
        {
            UIGamePanel.I.BlurCamAndHideHUD(state);
        }
    }

    [Serializable]
    class BubbleOnScreen
    {
        private const string m_UniversalKey = "Universal";
        private const string m_KeyBase = "RewardBubble_";

        public BubbleOnScreenParameters[] m_ScreensParameters;
        public RuEnDescription[] m_UniversalDescriptions;

        public string GetText(BubbleOnScreenParameters param)
        {
            // A null param, or one marked UseUniversalDescription, uses the shared list under the
            // Universal key. Otherwise the screen's own list is used with its Name as key, so each
            // screen rotates separately.
            bool personal = param != null && !param.UseUniversalDescription;
            int elementNumber = GetTextElementNumber(personal ? param.Name : m_UniversalKey, personal ? param.Descriptions.Length : m_UniversalDescriptions.Length);

            return personal ? param.Descriptions[elementNumber].Get : m_UniversalDescriptions[elementNumber].Get;
        }

        /// <summary>
        /// A stored value below max means the ordered pass is still running. Once it ends, the last
        /// index plus max is stored to mark random mode.
        /// </summary>
        private static int GetTextElementNumber(string key, int max)
        {
            int elementNumber = PlayerPrefs.GetInt(m_KeyBase + key, -1);
            // On the first call elementNumber is -1, so it becomes 0.
            if (elementNumber + 1 < max)
            {
                elementNumber++;
                PlayerPrefs.SetInt(m_KeyBase + key, elementNumber);
            }
            else
            {
                // In random mode, subtracting max recovers the last index so it can be excluded.
                // Example with max 3: calls give 0, 1, 2. Then stored 2 leads to a pick from {0,
                // 1}, say 0, stored as 3. Next, 3 becomes 0 and the pick is from {1, 2}.
                if (elementNumber - max >= 0)
                {
                    elementNumber -= max;
                }
                List<int> candidates = new List<int>(max);
                for (int i = 0; i < max; i++)
                {
                    if (i != elementNumber)
                    {
                        candidates.Add(i);
                    }
                }
                // With max 1 the list is empty and elementNumber stays as it was; with max 0 it
                // returns -1 and the caller's indexing throws.
                if (candidates.Count > 0)
                {
                    elementNumber = candidates[MasterScript.rand.Next(0, candidates.Count)];
                }
                PlayerPrefs.SetInt(m_KeyBase + key, elementNumber + max);
            }
            return elementNumber;
        }

        [Serializable]
        public class BubbleOnScreenParameters
        {
            public string Name;
            public Sprite ScreenSprite;
            public RectTransform Position;
            public bool UseUniversalDescription;
            public RuEnDescription[] Descriptions;
        }

        [Serializable]
        public class RuEnDescription
        {
            [SerializeField] private string RU;
            [SerializeField] private string EN;

            public string Get
            {
                // Returns the RU text when StaticData.RUL is true, otherwise EN.
                get { return StaticData.RUL ? RU : EN; }
            }
        }
    }
}
