/*
 * Fades a full-screen Image in, out, or in and then out, changing only its alpha once per frame
 * from a coroutine, with scaled or unscaled delta time. Each public call goes through PlayState,
 * which first ends any running fade, then records the target state (1 for shown, 2 for hidden) and
 * a callback. When a fade ends, or when a zero or negative time is given, SetEnd sets the alpha
 * straight to its final value and Default runs the callback once. A finished show also clears
 * wrecked vehicles and fly views.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class BlackScreen : MonoSingleton<BlackScreen>
{
    /// <summary>
    /// A single instance serves as the yield for every fade, so each step runs once per frame at
    /// the end of the frame.
    /// </summary>
    private YieldInstruction yi2 = new WaitForEndOfFrame();

    private Action m_CallBack;

    [SerializeField]
    private Image Image;

    private Color defColor;
    private float _time;
    private Coroutine current;

    private int state;
    private bool m_Unscale;

    protected override void OnAwake()
    {
        // The serialized colour is kept as the base; fades keep its RGB and change only alpha.
        defColor = Image.color;
        Image.enabled = false;
    }

    private void OnBegin()
    {
    }

    private void OnEnd()
    {
        WreckedVehiclesController.Clear();
        ManagerTakenFlyView.StaticClear();
    }
    private float DeltaTime
    {
        get
        {
            return m_Unscale ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime;
        }
    }

    private IEnumerator SetBlackScreen()
    {
        OnBegin();
        Image.enabled = true;
        Color alpha = defColor; alpha.a = 0;
        Image.color = alpha;
        Image.enabled = true;

        // step = 1 / _time makes alpha reach 1 after _time seconds; with _time 0.5, step is 2, so
        // at 60 fps each frame adds about 0.033.
        float step = 1f / _time;
        while (alpha.a < 1)
        {
            alpha.a += step * DeltaTime;
            Image.color = alpha;
            yield return yi2;
        }
        Default();
    }

    private IEnumerator UnSetBlackScreen()
    {
        OnBegin();
        Image.enabled = true;
        // Hiding starts from the base colour's own alpha rather than 1, so with a translucent base
        // the fade-out finishes sooner.
        Color alpha = defColor;
        Image.color = alpha;

        float step = 1f / _time;
        while (alpha.a > 0)
        {
            alpha.a -= step * DeltaTime;
            Image.color = alpha;
            yield return yi2;
        }
        Default();
    }

    private IEnumerator ShowAndHideBlackScreen()
    {
        OnBegin();
        Color alpha = defColor;
        alpha.a = 0;
        Image.color = alpha;
        Image.enabled = true;

        // Each half gets half the time: ShowAndHide(2) fades in over 1 second and out over 1
        // second.
        float partTime = _time * .5f;
        float step = 1f / partTime;
        while (alpha.a < 1)
        {
            alpha.a += step * DeltaTime;
            Image.color = alpha;
            yield return yi2;
        }
        alpha.a = 1;
        Image.color = alpha;
        // Switching to state 2 halfway means that interrupting the fade-out ends it hidden, not
        // shown.
        state = 2;
        while (alpha.a > 0)
        {
            alpha.a -= step * DeltaTime;
            Image.color = alpha;
            yield return yi2;
        }
        Default();
    }

    private void SetAlpha(float value)
    {
        Color alpha = defColor;
        alpha.a = value;
        Image.color = alpha;
    }

    private void EndShow()
    {
        SetAlpha(1f);
    }

    private void EndHide()
    {
        SetAlpha(0f);
    }

    private void SetEnd()
    {
        if (current != null)
        {
            StopCoroutine(current);
            current = null;
        }
        // The Image stays enabled only for state 1; state 0 (nothing playing) and state 2 both
        // disable it.
        Image.enabled = state == 1;
        if (state == 1)
        {
            EndShow();
            // The clearing in OnEnd runs only when a show completes or is cut short, not after a
            // hide.
            OnEnd();
        }
        else if(state == 2)
        {
            EndHide();
        }
    }

    private void Default()
    {
        SetEnd();
        state = 0;
        CallAction();
    }

    private void CallAction()
    {
        if (m_CallBack != null)
        {
            // The callback is cleared before it runs, so a callback that starts another fade is
            // not run again by the nested Default and does not lose the new callback.
            var act = m_CallBack;
            m_CallBack = null;
            act();
        }
    }

    private void PlayState(int newState, float time, IEnumerator cor, Action act, bool unscale)
    {
        // Ending the previous fade first sets it to its final look and runs its callback before
        // the new state replaces it.
        Default();
        m_Unscale = unscale;
        state = newState;
        m_CallBack = act;
        if (time > 0f)
        {
            _time = time;
            current = StartCoroutine(cor);
        }
        else
        {
            // A non-positive time skips the coroutine: Default sets the end state at once and runs
            // the callback immediately.
            Default();
        }
    }

    public void Show(float time = -1f, Action action = null, bool unscale = true)
    {
        PlayState(1, time, SetBlackScreen(), action, unscale);
    }

    public void Hide(float time = -1f, Action action = null, bool unscale = true)
    {
        PlayState(2, time, UnSetBlackScreen(), action, unscale);
    }

    public void ShowAndHide(float time, Action action = null, bool unscale = true)
    {
        PlayState(1, time, ShowAndHideBlackScreen(), action, unscale);
    }

    public static void StaticShow(float time = -1, Action action = null, bool unscale = true)
    {
        // The static wrappers do nothing while Can is false.
        if (Can)
            m_I.Show(time, action, unscale);
    }

    public static void StaticHide(float time = -1, Action action = null, bool unscale = true)
    {
        if (Can)
            m_I.Hide(time, action, unscale);
    }

    public static void StaticShowAndHide(float time = -1, Action action = null, bool unscale = true)
    {
        if (Can)
            m_I.ShowAndHide(time, action, unscale);
    }

}
