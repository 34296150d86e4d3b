/*
 * Cutscene panel that wraps the skip button, the black widgets, a speech bubble and an alpha
 * screen. Releasing the skip button runs the one callback stored through SetCallBackOnSkip. The
 * other methods switch the parts on and off, tint and fade the alpha screen, and fill the bubble
 * from its JSON options and text.
 */
using PrilaVan;
using System;
using Tutorial;
using UnityEngine;

public class UICutscenePanel : MonoBehaviour
{
    [SerializeField]
    private UIPointerDownUpElements m_SkipCutscene;
    [SerializeField]
    private BlackWidgets m_BlackWidgets;
    [SerializeField]
	private Bubble.Bubble m_Bubble;
    [SerializeField]
    private AlphaScreen m_AlfaPanel;


    void Awake()
    {
        // The skip button is hooked in Awake, so the panel must have been active once before
        // skipping works. CutsceneControl does this by toggling it.
        m_SkipCutscene.CallbackOnUp += OnCallbackUp;
    }

    private Action m_CallbackOnSkip;

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }
    private void OnCallbackUp(int id)
    {
        m_CallbackOnSkip?.Invoke();
    }
    public void SetCallBackOnSkip(Action act)
    {
        // A new callback replaces the old one rather than being added to it.
        m_CallbackOnSkip = act;
    }
    public void ActiveSkipButton(bool state)
    {
        m_SkipCutscene.SetActive(state);
    }

    public void ActiveBlackWidgets(bool state)
    {
        m_BlackWidgets.Active = state;
    }

    public void ActiveAlfaPanel(Color color, float speed = 0.2f)
    {
        // The alpha screen is switched on before it is tinted and faded.
        ActiveAlfaPanel(true);
        m_AlfaPanel.ChangeColor(color);
        m_AlfaPanel.Fadeout(0, speed);
    }
    public void ActiveAlfaPanel(bool state)
    {
        m_AlfaPanel.gameObject.SetActive(state);
    }

    public void DisableBubble()
    {
        m_Bubble.Hide();
    }
    public void SetBubble(string text, InnerBubblePos options)
    {
        m_Bubble.Open();
        // Layout is applied only when the JSON is longer than one character. Otherwise an error is
        // logged, but the bubble still opens and shows the text.
        if (options.JSON != null && options.JSON.Length > 1)
            m_Bubble.SetUp(options.JSON);
        else
            Debug.LogError("Выставь настройки бабла, балбес!");
        m_Bubble.SetText(text);
    }

}
