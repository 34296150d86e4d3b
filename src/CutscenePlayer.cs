using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays a scene cutscene as its timeline does: on its first frame it raises StartEvent, then makes
/// each timed call (a method of the other scripts on this object, given its string or float parameter)
/// at its time, and raises PreEndEvent at the end. When the user skips the cutscene it raises
/// SkipEvent and ends at once, without the calls still to come.
/// </summary>
public class CutscenePlayer : MonoBehaviour, ICutsceneEvents
{
    /// <summary>
    /// A call of the timeline: Method is called at Time seconds with StringParameter or
    /// FloatParameter, whichever its parameter is, or with none.
    /// </summary>
    [Serializable]
    public class TimedCall
    {
        public float Time;
        public string Method;
        public string StringParameter;
        public float FloatParameter;
    }

    [SerializeField]
    private float m_Duration;

    /// <summary>
    /// In time order.
    /// </summary>
    [SerializeField]
    private TimedCall[] m_Calls = new TimedCall[0];

    public event Action StartEvent;
    public event Action SkipEvent;
    public event Action PreEndEvent;

    private float m_Time;
    private int m_Next;
    private bool m_Playing;
    private bool m_Ended;

    private void Update()
    {
        if (m_Ended)
            return;

        // Starts on its first frame, after the cutscene's Start has hooked the events.
        if (!m_Playing)
        {
            m_Playing = true;
            UserInterfaceCallback.SkipCutscene += Skip;
            if (StartEvent != null)
                StartEvent();
        }

        m_Time += Time.deltaTime;
        while (!m_Ended && m_Next < m_Calls.Length && m_Calls[m_Next].Time <= m_Time)
            Call(m_Calls[m_Next++]);

        if (!m_Ended && m_Time >= m_Duration)
            End();
    }

    private void OnDestroy()
    {
        UserInterfaceCallback.SkipCutscene -= Skip;
    }

    private void Skip()
    {
        if (m_Ended)
            return;

        if (SkipEvent != null)
            SkipEvent();
        End();
    }

    private void End()
    {
        m_Ended = true;
        UserInterfaceCallback.SkipCutscene -= Skip;
        if (PreEndEvent != null)
            PreEndEvent();
    }

    private void Call(TimedCall call)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
        {
            MethodInfo[] methods = script == this ? new MethodInfo[0] : Array.FindAll(script.GetType().GetMethods(flags), m => m.Name == call.Method);
            MethodInfo method = methods.Length == 1 ? methods[0] : Array.Find(methods, m => Fits(m, call));
            if (method == null)
                continue;

            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
                args = new[] { parameters[0].ParameterType == typeof(float) ? (object)call.FloatParameter : call.StringParameter };
            method.Invoke(script, args);
        }
    }

    /// <summary>
    /// Of a method's overloads, the one the call's parameter fits: a string where it gives one, else
    /// a float where it gives one, else none.
    /// </summary>
    private static bool Fits(MethodInfo method, TimedCall call)
    {
        ParameterInfo[] parameters = method.GetParameters();
        if (call.StringParameter != null)
            return parameters.Length == 1 && parameters[0].ParameterType == typeof(string);
        if (call.FloatParameter != 0f)
            return parameters.Length == 1 && parameters[0].ParameterType == typeof(float);
        return parameters.Length == 0;
    }
}
