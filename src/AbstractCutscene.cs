/*
 * Base component for cutscenes. Start looks for an ICutsceneEvents source among the children,
 * inactive ones included, and then among the parents. It hooks that source's start, skip and
 * pre-end events and then runs the OnStart hook. A start raises the global Begin event, runs
 * StartSettings and opens the cutscene UI through CutsceneControl. A skip raises Skip and runs
 * SkipSettings. An end runs EndSettings, closes the cutscene UI, restores the main UI, hides the
 * black screen and raises End last. Subclasses change the behaviour through the virtual hooks and
 * m_PrepareOrStart.
 */
using PrilaVan;
using UnityEngine;

public abstract class AbstractCutscene : MonoBehaviour
{
    protected string m_InnerID;
    private BubbleController m_Bubble;

    protected Color m_WidgetColor = Color.black;
    protected float m_SpeedWidget = 0.2f;

    protected bool m_PrepareOrStart = true;

    protected void Start()
    {
        ICutsceneEvents cutsceneEvents = GetComponentInChildren<ICutsceneEvents>(true);
        if (cutsceneEvents == null)
            cutsceneEvents = GetComponentInParent<ICutsceneEvents>();

        if (cutsceneEvents != null)
        {
            // Removing the handlers before adding them keeps each one attached once, even if Start
            // is called a second time.
            cutsceneEvents.StartEvent -= OnStartCutscene;
            cutsceneEvents.SkipEvent -= OnSkipCutscene;
            cutsceneEvents.PreEndEvent -= OnEndCutscene;
            cutsceneEvents.StartEvent += OnStartCutscene;
            cutsceneEvents.SkipEvent += OnSkipCutscene;
            cutsceneEvents.PreEndEvent += OnEndCutscene;
        }

        OnStart();
    }

    protected virtual void StartSettings() { }
    protected virtual void EndSettings() { }
    protected virtual void SkipSettings() { }

    protected virtual void OnStart() { }
    private void CallGlobalEvent(GlobalMissionEvents.TypeCutsceneEvent _type)
    {
        GlobalMissionEvents.CallCutsceneEvent(GetType(), _type, m_InnerID);
    }
    protected void OnStartCutscene()
    {
        CallGlobalEvent(GlobalMissionEvents.TypeCutsceneEvent.Begin);
        StartSettings();
        CutscenePrepare();
    }
    protected void OnSkipCutscene()
    {
        CallGlobalEvent(GlobalMissionEvents.TypeCutsceneEvent.Skip);
        SkipSettings();
    }
    protected void OnEndCutscene()
    {
        EndSettings();
        CutsceneEnd();
        CallGlobalEvent(GlobalMissionEvents.TypeCutsceneEvent.End);
    }
    private void CutscenePrepare()
    {
        // When true, PrepareToCutScene also shows the alpha panel tinted with m_WidgetColor at
        // m_SpeedWidget. When false, the cutscene UI opens without that panel.
        if (m_PrepareOrStart)
            MonoSingleton<CutsceneControl>.I.PrepareToCutScene(m_WidgetColor, m_SpeedWidget);
        else
        {
            MonoSingleton<CutsceneControl>.I.StartCutScene();
        }
    }
    private void CutsceneEnd()
    {
        MonoSingleton<CutsceneControl>.I.EndCutScene();
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene2();
        BlackScreen.StaticHide(0.5f, null, true);
    }

    protected void ShowDialog(string text, float time = 2, string dialogID = null)
    {
        if (m_Bubble == null)
        {
            // The BubbleController is looked up on the first dialog and then cached, so one must
            // sit on this same GameObject.
            m_Bubble = GetComponent<BubbleController>();
        }
        MonoSingleton<CutsceneControl>.I.ShowBubble(text, time, m_Bubble.BubbleBase(dialogID));
    }
}
