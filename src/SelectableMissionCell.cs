/*
 * Draws one row of a mission list. Init fills the text and icons from CellParameters and stores
 * the click callbacks; the State setter redraws the row for one of four states; button presses
 * from m_Buttons are forwarded with the mission index. Pressing and releasing a button also
 * toggles scrolling, so a held button stops the list from moving.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectableMissionCell : MonoBehaviour {

    [SerializeField] private UIPointerDownUpElements m_Buttons;
    [SerializeField] private Image m_Icon;
    [SerializeField] private Image m_Coin;
    [SerializeField] private Image m_Lock;

    [SerializeField] private Text m_Title;
    [SerializeField] private Text m_Description;
    [SerializeField] private Text m_Cost;
    [SerializeField] private Text m_ButtonTimer;
    [SerializeField] private Text m_ButtonText;

    [SerializeField] private GameObject m_TutorialObject;
    [SerializeField] private GameObject m_TutorialButtons;

    private Action<int> m_OnClick;
    private Action<int> m_OnClickTutorial;
    private Action<bool> m_Scroll;
    /// <summary>
    /// Stays -1 until Init copies MissionIndex.
    /// </summary>
    private int m_CurrentNumber = -1;
    /// <summary>
    /// Starts at 0, which matches none of the four states, so the first State assignment always
    /// redraws.
    /// </summary>
    private int m_CurrentState;
    /// <summary>
    /// ChangeState indexes 0 to 4: 0 and 1 are the button sprites for Opened and CanBuy, 2 is for
    /// Timer and Closed, 3 and 4 are the coin sprites for CanBuy and the others. The array needs at
    /// least five entries.
    /// </summary>
    private Sprite[] m_StandartSprites;
    private Sprite m_IconSprite;
    private Sprite m_DIconSprite;
    private CellParameters m_CellParameters;

    public int State
    {
        get
        {
            return m_CurrentState;
        }
        set
        {
            ChangeState(value);
        }
    }
    public int MissionID
    {
        get
        {
            return m_CurrentNumber;
        }
    }
    public const int Opened = 1;
    public const int Timer = 2;
    public const int CanBuy = 3;
    public const int Closed = 4;

    public string TimerString {
        set {
            m_ButtonTimer.text = value;
        }
    }

    /// <summary>
    /// Formats a second count through the shared time formatter into the timer label.
    /// </summary>
    public float TimerTotalSeconds {
        set {
            m_ButtonTimer.text = MissionUI.UIUniversalUtilities.GetStringTime(value);
        }
    }

    public CellParameters CellParameters {
        get {
            return m_CellParameters;
        }
    }

    /// <summary>
    /// Must run before State is set, because ChangeState reads the sprites and icons stored here.
    /// </summary>
    public void Init(Action<int> click, Action<int> clickTutor, Action<bool> stopScroll, Sprite[] sprites, CellParameters param) {
        m_OnClick = click;
        m_OnClickTutorial = clickTutor;
        m_Scroll = stopScroll;
        m_CurrentNumber = param.MissionIndex;
        m_StandartSprites = sprites;
        m_CellParameters = param;

        m_IconSprite = param.Icon;
        m_DIconSprite = param.DIcon;
        m_Title.text = param.Title;
        m_Description.text = param.Description;
        m_Cost.text = param.Cost.ToString();
    }

    public void SetInTutorial(bool state, bool buttonsActive) {
        m_TutorialObject.SetActive(state);
        m_TutorialButtons.SetActive(buttonsActive);
    }

    /// <summary>
    /// Redraws only on change. Opened and CanBuy get the full icon, a full-alpha title and a
    /// clickable button. Timer and Closed get the dim icon, a half-alpha title and no click. The
    /// description shows only for Opened and Timer, at full alpha only when Opened; cost and coin
    /// show for CanBuy and Closed.
    /// </summary>
    private void ChangeState(int state) {
        if (state == m_CurrentState) {
            return;
        }

        m_CurrentState = state;
        m_Icon.sprite = (state == Opened || state == CanBuy) ? m_IconSprite : m_DIconSprite;
        m_Description.enabled = (state == Opened || state == Timer);
        m_Coin.enabled = m_Cost.enabled = (state == CanBuy || state == Closed);
        m_Coin.sprite = (state == CanBuy) ? m_StandartSprites[3] : m_StandartSprites[4];


        if (state == Timer || state == Closed) {
            m_Buttons.SetTriggerSprite(0, m_StandartSprites[2]);
        }
        else {
            m_Buttons.SetTriggerSprite(0, (state == Opened) ? m_StandartSprites[0] : m_StandartSprites[1]);
        }

        m_ButtonTimer.enabled = (state == Timer);
        m_ButtonText.enabled = (state == Opened || state == CanBuy);

        m_Lock.enabled = (state == Closed);
        m_Buttons.ActiveClickable(0, (state == Opened || state == CanBuy));

        if (state == CanBuy) {
            // StaticData.RUL selects which of the two label texts is shown.
            m_ButtonText.text = (StaticData.RUL) ? ("ПОДРОБЕЕ") : ("MORE INFO");
        }
        else {
            m_ButtonText.text = (StaticData.RUL) ? ("ПЕРЕЙТИ") : ("FOLLOW");
        }

        Color col = m_Title.color;
        col.a = (state == Opened || state == CanBuy) ? (1f) : (0.5f);
        m_Title.color = col;
        col = m_Description.color;
        col.a = (state == Opened) ? (1f) : (0.5f);
        m_Description.color = col;
    }

    private void Awake() {
        m_Buttons.Callback += OnClick;
    }

    /// <summary>
    /// state is true while the button is held: scrolling stops on press and resumes on release, and
    /// the action runs only on release. Button 0 triggers the mission click, button 1 the tutorial
    /// click.
    /// </summary>
    private void OnClick(int id, bool state) {
        if (m_Scroll != null) {
            m_Scroll(!state);
        }

        if (state) return;

        if (id == 0) {
            if (m_OnClick != null) {
                m_OnClick(m_CurrentNumber);
            }
            return;
        }
        if (id == 1) {
            if (m_OnClickTutorial != null) {
                m_OnClickTutorial(m_CurrentNumber);
            }
            return;
        }
    }
}
