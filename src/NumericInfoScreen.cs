/*
 * Drives the timer and counter panels of a NumericInfoUI through a static instance set in Awake
 * and cleared in OnDestroy. Both panels start hidden. SetTimeLeft and SetCountOfAll show their
 * panel on first use and write its text, while the Active methods toggle a panel directly.
 */
using UnityEngine;


public class NumericInfoScreen : MonoBehaviour
{
    // Singleton
    private static NumericInfoScreen instance = null;
    public static NumericInfoScreen Instance
    {
        get
        {
            return instance;
        }
    }


    [SerializeField]
    private NumericInfoUI m_UI;

    private System.TimeSpan t;

    private bool m_IsBlinking;


    void Awake()
    {
        instance = this;
        Init();
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Init()
    {
        if (m_UI.timeLeftPanel)
            m_UI.timeLeftPanel.SetActive(false);

        if (m_UI.countOfAllPanel)
            m_UI.countOfAllPanel.SetActive(false);
    }

    public void SetTimeLeft(float seconds)
    {
        if (m_UI.timeLeftText)
        {
            if (!m_UI.timeLeftPanel.activeSelf)
                m_UI.timeLeftPanel.SetActive(true);

            // Only the minute and second components are shown: 125 seconds gives 02:05, and whole
            // hours are dropped.
            t = System.TimeSpan.FromSeconds(seconds);
            m_UI.timeLeftText.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }
    }

    public void Blinking(bool state)
    {
        // Calls with the current state return early, so the color tween is not restarted on every
        // call; turning blinking off resets the tween.
        if (state == m_IsBlinking)
            return;

        if (state)
        {
            m_UI.tweenColor.PlayForwrd(null);
            m_UI.tweenColor.PlayStyle = MyTween.MyTweenColor.Styles.PingPong;
        }
        else
            m_UI.tweenColor.ManualReset();

        m_IsBlinking = state;
    }

    public void ActiveTimeLeftPanel(bool value)
    {
        m_UI.timeLeftPanel.SetActive(value);
    }

    public void SetCountOfAll(int curCount, int allCount)
    {
        if (m_UI.countOfAllText)
        {
            if (!m_UI.countOfAllPanel.activeSelf)
                m_UI.countOfAllPanel.SetActive(true);

            // Shows the current count over the total, such as 3/10.
            m_UI.countOfAllText.text = string.Format("{0}/{1}", curCount, allCount);
        }
    }

    public void ActiveCountOfAllPanel(bool value)
    {
        m_UI.countOfAllPanel.SetActive(value);
    }
}
