/*
 * Pre-mission window with three views (start, gold and after-skip) that share one button group and
 * the top panel's exit button. InitActions stores four callbacks at the button-constant indexes.
 * Releasing a button in m_Buttons runs the callback at that button's index, and releasing the exit
 * button runs the cancel callback. ShowStart fills texts and images from the parameters and shows
 * the exit button only when HaveExit is set, while ShowGold and ShowAfterSkipWindow always enable
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStartMissionWindow : IPanelElementUI
{
    [SerializeField] PauseTopPanelSettings m_TopPanel;

    [SerializeField] GameObject m_StartWindow;
    [SerializeField] GameObject m_GoldWindow;
    [SerializeField] GameObject m_AfterSkipAdsWindow;

    [SerializeField] UIPointerDownUpElements m_Buttons;

    [SerializeField] Image m_Icon;
    [SerializeField] Image m_Screenshot;
    [SerializeField] Image m_GoldScreenShot;

    [SerializeField] Text m_NameMission;
    [SerializeField] Text m_Description;
    [SerializeField] Text m_Reward;
    [SerializeField] Text m_GoldReward;

    /// <summary>
    /// Indexed by the constants below, so each button index that m_Buttons reports must be one of
    /// 0–3.
    /// </summary>
    Action[] m_Actions;

    const int CONFIRM = 0;
    const int BONUS = 1;
    const int AFTERSKIP = 2;
    const int CANCEL = 3;

    private void Awake()
    {
        // These handlers read m_Actions, which stays null until InitActions runs, so InitActions
        // must come before any button release.
        m_Buttons.Callback += OnClickButton;
        m_TopPanel.m_ExitButton.Callback += OnClickExit;
    }

    public void InitActions(Action confirm, Action cancel, Action bonus,
        Action afterSkip)
    {
        m_Actions = new Action[4];
        m_Actions[CONFIRM] = confirm;
        m_Actions[CANCEL] = cancel;
        m_Actions[BONUS] = bonus;
        m_Actions[AFTERSKIP] = afterSkip;
    }

    public void ShowStart(UIStartMissionParameters param)
    {
        m_StartWindow.SetActive(true);
        m_GoldWindow.SetActive(false);
        m_AfterSkipAdsWindow.SetActive(false);

        // Each of these UI references is optional, and unassigned ones are skipped.
        if (m_Icon)
            m_Icon.sprite = param.Icon;

        if (m_Screenshot)
            m_Screenshot.sprite = param.Screenshot;

        if (m_GoldScreenShot)
            m_GoldScreenShot.sprite = param.GoldScreenshot;

        if (m_NameMission)
            m_NameMission.text = param.Name;

        if (m_Description)
            m_Description.text = param.Description;

        if (m_Reward)
            m_Reward.text = param.Reward.ToString();

        if (m_GoldReward)
            m_GoldReward.text = param.GoldReward.ToString();

        if (m_TopPanel)
        {
            // x bottun 0 вернуться в паузу 1 пропустить без реварда) x
            m_TopPanel.m_ExitButton.ActiveClickable(0, param.HaveExit);
            m_TopPanel.SetActiveExitButton(param.HaveExit);
        }

        m_TopPanel.SetColorForButton(Color.white);
        Active(true);
    }

    public void ShowGold()
    {
        m_StartWindow.SetActive(false);
        m_AfterSkipAdsWindow.SetActive(false);
        m_GoldWindow.SetActive(true);
        m_TopPanel.m_ExitButton.ActiveClickable(0, true);
        m_TopPanel.SetActiveExitButton(true);
    }

    public void ShowAfterSkipWindow()
    {
        m_StartWindow.SetActive(false);
        m_GoldWindow.SetActive(false);
        m_AfterSkipAdsWindow.SetActive(true);
        m_TopPanel.m_ExitButton.ActiveClickable(0, true);
        m_TopPanel.SetActiveExitButton(true);
    }

    private void OnClickButton(int button, bool state)
    {
        // false для нажатия кнопки (на отжатие)
        // true для выделение кнопки (на начало удержание)
        if (state)
            return;

        // Callbacks left null are skipped.
        if (m_Actions[button] != null)
            m_Actions[button]();
    }

    /// <summary>
    /// The index the exit button reports is ignored, and any release maps to cancel.
    /// </summary>
    private void OnClickExit(int button, bool state)
    {
        if (state)
            return;

        if (m_Actions[CANCEL] != null)
            m_Actions[CANCEL]();
    }
}
