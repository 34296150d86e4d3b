/*
 * Builds and drives the daily missions list: cells are cloned from a hidden template, their states
 * and countdowns are updated by list position, and clicks are routed back through the start and
 * buy callbacks given to Init. A details window shows one mission's cost and enables its buy
 * button only when the player's money covers it. Countdowns tick in Update in half-second steps of
 * unscaled time and switch a cell to state 1 when they run out. Init must run before AddCell,
 * since AddCell passes each cell the sprite array built there.
 */
using System;
using System.Collections.Generic;
using UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyMissions : IPanelElementUI
{
    [SerializeField]
    ScrollRect m_MissionScrollRect;
    [SerializeField]
    SelectableMissionCell m_TemplateCell;
    [SerializeField]
    PauseTopPanelSettings m_PauseTopPanel;

    [SerializeField]
    GameObject m_MoreInfoWindow;
    [SerializeField]
    GameObject m_MoreInfoTutorial;
    [SerializeField]
    Image m_ScreenShot;
    [SerializeField]
    Image m_Icon;
    [SerializeField]
    Image m_Coin;
    [SerializeField]
    Text m_NameText;
    [SerializeField]
    Text m_Description;
    [SerializeField]
    Text m_Cost;
    [SerializeField]
    Text m_TutorialCost;
    [SerializeField]
    UIPointerDownUpElements m_BuyButton;

    [SerializeField]
    Sprite m_GreenSpriteButton;
    [SerializeField]
    Sprite m_GraySpriteButton;
    [SerializeField]
    Sprite m_YellowSpriteButton;
    [SerializeField]
    Sprite m_ColorCoin;
    [SerializeField]
    Sprite m_GrayCoin;


    /// <summary>
    /// Cells in the order they were added; that position is the id used by ChangeCellState,
    /// SetCellTimer and SetTutorial.
    /// </summary>
    List<SelectableMissionCell> m_Cells = new List<SelectableMissionCell>(5);
    /// <summary>
    /// Holds at most one countdown per cell position, each with its own remaining seconds.
    /// </summary>
    List<CellTimer> m_TimerList = new List<CellTimer>(5);

    bool m_MoreInfoWindowState;
    Sprite[] m_StandartSprites;
    Action<int> m_StartMissionAction;
    Action<int> m_BuyMissionAction;

    /// <summary>
    /// Mission id of the cell whose details are open; OnClickBuy also uses it as an index into
    /// m_Cells.
    /// </summary>
    int m_MoreInfoCurrent;
    /// <summary>
    /// Time gathered toward the next half-second tick.
    /// </summary>
    float m_InnerTimer;

    public void Init(Action<int> start, Action<int> buy)
    {
        m_StartMissionAction = start;
        m_BuyMissionAction = buy;

        // The order here is the order every cell receives in its Init.
        m_StandartSprites = new Sprite[]
        {
            m_GreenSpriteButton,
            m_YellowSpriteButton,
            m_GraySpriteButton,
            m_ColorCoin,
            m_GrayCoin,
        };
    }

    public void SetActiveExitButton(bool state)
    {
        m_PauseTopPanel.m_ExitButton.ActiveClickable(0, state);
        m_PauseTopPanel.SetActiveExitButton(state);
    }

    public void ShowMoreInfoWindow(CellParameters param)
    {
        m_MoreInfoWindowState = true;
        m_MoreInfoWindow.SetActive(true);

        m_ScreenShot.sprite = param.Screenshot;
        m_Icon.sprite = param.Icon;
        m_NameText.text = param.Title;
        m_Description.text = param.FullDescription;
        // The normal and tutorial cost labels show the same value.
        m_TutorialCost.text = m_Cost.text = param.Cost.ToString();

        // Equal amounts count as enough, so cost 50 with 50 coins allows buying; otherwise button
        // and coin turn gray and the button ignores clicks.
        bool enough = param.Cost <= MonoSingleton<PlayerController>.I.ControlCurrency.Money;
        m_BuyButton.SetTriggerSprite(0, enough ? m_GreenSpriteButton : m_GraySpriteButton);
        m_BuyButton.ActiveClickable(0, enough);
        m_Coin.sprite = enough ? m_ColorCoin : m_GrayCoin;
    }

    public void AddCell(CellParameters param, int state)
    {
        SelectableMissionCell cell = Instantiate(m_TemplateCell);
        // Clones sit beside the template under its parent; false keeps local layout values instead
        // of the world position.
        cell.transform.SetParent(m_TemplateCell.transform.parent, false);
        // The template is deactivated in Awake, so each clone must be switched on.
        cell.gameObject.SetActive(true);
        cell.transform.localScale = TransUtil.V3One;

        m_Cells.Add(cell);
        cell.Init(OnClickInCell, OnClickInCellTutorial, Scroll, m_StandartSprites, param);
        cell.State = state;
    }

    public void ChangeCellState(int id, int state)
    {
        // Ids past the end are ignored.
        if (id >= m_Cells.Count)
            return;
        m_Cells[id].State = state;
    }

    public void SetCellTimer(int id, float time)
    {
        if (id >= m_Cells.Count)
            return;

        m_Cells[id].TimerTotalSeconds = time;

        // An existing countdown for this cell is kept: with 30 s left, SetCellTimer(id, 100) shows
        // 100 only until the next tick rewrites it to 29.5.
        for (int i = m_TimerList.Count - 1; i >= 0; i--)
            if (m_TimerList[i].ListPosition == id)
                return;
        m_TimerList.Add(new CellTimer(time, id));
    }

    public void SetTutorial(int id, bool state = true)
    {
        for (int i = m_Cells.Count - 1; i >= 0; i--)
        {
            // Every cell learns the tutorial state and whether it is the chosen one; id -1 marks
            // none.
            m_Cells[i].SetInTutorial(state, id == i);
        }

        if (state)
        {
            // Only an active tutorial scrolls, so with state false the id is never used as an
            // index.
            ScrollToCenter(m_Cells[id].GetComponent<RectTransform>());
        }
    }

    public void ScrollToCenter(RectTransform cell)
    {
        // Layout is rebuilt first so a just-added cell has its final rect before the scroll is
        // computed.
        Canvas.ForceUpdateCanvases();
        m_MissionScrollRect.ScrollToCeneter(cell);
    }

    public void SetScrollRectNormalizedVertical(float value)
    {
        m_MissionScrollRect.verticalNormalizedPosition = value;
    }

    class CellTimer
    {
        public float Time;
        public int ListPosition;

        public CellTimer(float time, int listPosition)
        {
            Time = time;
            ListPosition = listPosition;
        }
    }

    void OnClickInCell(int missionID)
    {
        for (int i = m_Cells.Count - 1; i >= 0; i--)
        {
            if (m_Cells[i].MissionID == missionID)
            {
                // Only state 1 starts a mission and state 3 opens the details; clicks in any other
                // state do nothing.
                if (m_Cells[i].State == 1)
                {
                    if (m_StartMissionAction != null)
                    {
                        m_StartMissionAction(missionID);
                    }
                }
                else if (m_Cells[i].State == 3)
                {
                    m_MoreInfoCurrent = missionID;
                    ShowMoreInfoWindow(m_Cells[i].CellParameters);
                }
                // The first match from the end ends the search.
                return;
            }
        }
    }

    void OnClickInCellTutorial(int missionID)
    {
        for (int i = m_Cells.Count - 1; i >= 0; i--)
        {
            if (m_Cells[i].MissionID == missionID)
            {
                m_MoreInfoCurrent = missionID;
                // Tutorial clicks open the details with the tutorial overlay whatever the cell's
                // state.
                m_MoreInfoTutorial.SetActive(true);
                ShowMoreInfoWindow(m_Cells[i].CellParameters);
                return;
            }
        }
    }

    void Awake()
    {
        m_TemplateCell.gameObject.SetActive(false);
        m_PauseTopPanel.m_ExitButton.Callback += OnClickClose;
        m_BuyButton.Callback += OnClickBuy;
        // Panel activation changes feed Close, which drops timers when the panel is turned off.
        OnActive += Close;
    }

    void Close(int id, bool state)
    {
        // After this, countdowns resume only when SetCellTimer is called again.
        if (!state)
            m_TimerList.Clear();
    }

    void Update()
    {
        int listCount = m_TimerList.Count;
        if (listCount > 0)
        {
            m_InnerTimer += TimeManager.UnscaledDeltaTime;

            // At most one tick per frame: a 1.2 s frame ticks once and carries 0.7 s into the
            // next.
            if (m_InnerTimer > 0.5f)
            {
                // Walks backwards so RemoveAt does not skip the following entry.
                for (int i = listCount - 1; i >= 0; i--)
                {
                    m_TimerList[i].Time -= 0.5f;
                    if (m_TimerList[i].Time <= 0)
                    {
                        ChangeCellState(m_TimerList[i].ListPosition, 1);
                        m_TimerList.RemoveAt(i);
                    }
                    else
                    {
                        m_Cells[m_TimerList[i].ListPosition].TimerTotalSeconds = m_TimerList[i].Time;
                    }
                }
                // Subtracting instead of zeroing keeps the leftover time.
                m_InnerTimer -= 0.5f;
            }
        }
    }

    void Scroll(bool resume)
    {
        // Pausing stops current inertia before the ScrollRect is disabled; resuming only
        // re-enables it.
        if (!resume)
            m_MissionScrollRect.StopMovement();
        m_MissionScrollRect.enabled = resume;
    }

    void OnClickClose(int id, bool state)
    {
        // Buttons act only on the false state; the true call is ignored.
        if (state)
            return;

        // Close first dismisses an open details window; only with none open does it hide the whole
        // list.
        if (!m_MoreInfoWindowState)
            MonoSingleton<DailyMissionController>.I.HideList();
        else
        {
            m_MoreInfoWindowState = false;
            m_MoreInfoWindow.SetActive(false);
        }
    }

    void OnClickBuy(int id, bool state)
    {
        if (state)
            return;

        m_MoreInfoWindowState = false;
        m_MoreInfoWindow.SetActive(false);

        // Button id 1 also leaves the tutorial: overlay off and no cell marked.
        if (id == 1)
        {
            m_MoreInfoTutorial.SetActive(false);
            SetTutorial(-1, false);
        }

        if (m_BuyMissionAction != null)
        {
            m_BuyMissionAction(m_MoreInfoCurrent);
        }
        // Scrolls to the cell at index m_MoreInfoCurrent, the mission id, after the buy callback
        // has run.
        ScrollToCenter(m_Cells[m_MoreInfoCurrent].GetComponent<RectTransform>());
    }
}
