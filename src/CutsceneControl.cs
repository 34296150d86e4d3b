/*
 * Singleton that switches the screen between the main gameplay UI and the cutscene panel, and
 * shows timed speech bubbles. PrepareToCutScene and StartCutScene both hide the main UI and show
 * the panel with its black widgets; only the first also shows the tinted alpha panel. EndCutScene
 * stops all talk sounds, hides the panel and clears the bubble. ShowBubble arms a timer and plays
 * talk sound scaled by the word count. Update ticks that timer and hides the bubble when it fires.
 */
using PrilaVan;
using System;
using Tutorial;
using UnityEngine;

public class CutsceneControl : MonoSingleton<CutsceneControl>
{
    [SerializeField]
    private UICutscenePanel m_UICutscene;

    [Tooltip("Main епта(Костыль)")]
    [SerializeField]
    private GameObject m_UI;

    [SerializeField]
    private TutorialPanel m_TutorialPanel;

    protected override void OnAwake()
    {
        // Briefly activating the panel lets Unity run its Awake, which hooks the skip button,
        // before the panel is hidden again.
        m_UICutscene.SetActive(true);
        m_UICutscene.SetActive(false);
        // Going through the property also hides any bubble left on the panel.
        IsActiveBubble = false;
        m_UICutscene.SetCallBackOnSkip(() =>
        {
            UserInterfaceCallback.OnClickSkipCutscene();
        });

    }
    private void Update()
    {
        BubbleUpdate();
    }
    public void ActiveUI(bool state)
    {
        if (m_UI)
            m_UI.SetActive(state);
     
    }

    public void PrepareToGameScene2()
    {
        ActiveUI(true);
    }

    public void PrepareToGameScene()
    {
 
    }
    public void PrepareTutorPanel(TypeTutorPanel type, bool state, float timeWaitForClickable = 0)
    {
        if (state)
            m_TutorialPanel.Play(type, timeWaitForClickable);
        else
            m_TutorialPanel.Clear();

        // The tutorial panel and the main UI are shown alternately: playing a tutorial hides the
        // UI, and clearing it shows the UI again.
        ActiveUI(!state);
    }

    public void EndCutScene()
    {
        SimsTalkController.AllStop();
        m_UICutscene.SetActive(false);
        m_UICutscene.ActiveBlackWidgets(false);
        IsActiveBubble = false;
    }

    public void PrepareToCutScene(Color colorActivePanel, float speed = 0.2f)
    {
        SimsTalkController.AllStop();
        ActiveUI(false);
        m_UICutscene.SetActive(true);
        m_UICutscene.ActiveAlfaPanel(colorActivePanel, speed);
        m_UICutscene.ActiveBlackWidgets(true);
    }
    public void StartCutScene()
    {
        ActiveUI(false);
        m_UICutscene.SetActive(true);
        m_UICutscene.ActiveBlackWidgets(true);
    }

    private bool m_ActiveBubble = false;
    private bool IsActiveBubble
    {
        get
        {
            return m_ActiveBubble;
        }
        set
        {
            m_ActiveBubble = value;
            if (value == false)
            {
                m_UICutscene.DisableBubble();
            }
        }
    }
    private void SetVoice(string text, float time, InnerBubblePos options)
    {
        if (options.VoiceType != SimsTalkType.None)
        {   
            // Empty entries from repeated spaces are not counted. For example, "Go  now" splits
            // into "Go", "" and "now", which gives 2 words.
            string[] massStrins = text.Split(' ');
            int countWords = 0;
            for (int i = massStrins.Length - 1; i >= 0; --i)
            {
                if (massStrins[i].Length > 0)
                    ++countWords;
            }
            SimsTalkController.PlaySound2D(options.VoiceType, time, countWords);
        }
    }

    private MasterTimer m_TimerBubble;
    public void ShowBubble(string text, float time = 2, InnerBubblePos options = default(InnerBubblePos))
    {
        // A single timer is created on first use and reset for every later bubble, so a new bubble
        // restarts the countdown.
        if (m_TimerBubble == null)
            m_TimerBubble = new MasterTimer(time, time, 1f);
        else
            m_TimerBubble.Set(time, time, 1f);
        IsActiveBubble = true;
        m_UICutscene.SetBubble(text, options);
        SetVoice(text, time, options);

    }
    private void BubbleUpdate()
    {
        // Nothing is ticked while no bubble is shown, which also means m_TimerBubble is never
        // touched before the first ShowBubble.
        if (!IsActiveBubble)
            return;
        if (m_TimerBubble.Tick())
        {
            IsActiveBubble = false;
        }
    }
}
