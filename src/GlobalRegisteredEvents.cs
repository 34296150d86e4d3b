/*
 * Keeps one int callback per string key, plus a stored int parameter per key. Each callback is
 * called with its parameter when it is first registered and again whenever that parameter changes.
 * The first instance to wake becomes the static m_I, and the static Register and ChangeParameter
 * forward to it. Both return false while no instance exists. Parameters are taken from
 * StaticData.PD in Awake, so Awake must run before any registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalRegisteredEvents : MonoBehaviour
{
    private static GlobalRegisteredEvents m_I;

    private Dictionary<string, System.Action<int>> m_EventsDictionary 
        = new Dictionary<string, System.Action<int>>(5, new StringEqualityComparer());
    private Dictionary<string, int> m_EventParams;

    /// <summary>
    /// Returns true whenever an instance exists, even when the key was already registered and
    /// nothing was replaced.
    /// </summary>
    public static bool Register(string key, System.Action<int> act, int defaultParam, bool replaceIfExist = false)
    {
        if (m_I != null)
        {
            m_I.InnerRegister(key, act, defaultParam, replaceIfExist);
        }
        return m_I != null;
    }

    public static bool ChangeParameter(string key, int param)
    {
        if (m_I != null)
        {
           return m_I.InnerChange(key, param);
        }
        return false;
    }

    void Awake()
    {
        GetParamsDictionary();

        if (m_I != null)
        {
            return;
        }
        m_I = this;
    }

    /// <summary>
    /// Обернул в отдельный метод, так как пока что пусть данные загружаются в awake
    /// </summary>
    private void GetParamsDictionary()
    {
        m_EventParams = StaticData.PD.GlobalRegisteredEventsKeys;
    }

    /// <summary>
    /// A new key runs its action at once with the stored parameter, or with defaultParam, which is
    /// then stored. A replaced action is not called.
    /// </summary>
    private void InnerRegister(string key, System.Action<int> act, int defaultParam, bool replaceIfExist = false)
    {
        System.Action<int> temp = null;
        if (m_EventsDictionary.TryGetValue(key, out temp))
        {
            if (replaceIfExist)
            {
                m_EventsDictionary[key] = act;
            }
        }
        else
        {
            m_EventsDictionary.Add(key, act);
            int tempParam = 0;
            if (!m_EventParams.TryGetValue(key, out tempParam))
            {
                m_EventParams.Add(key, defaultParam);
                tempParam = defaultParam;
            }
            act(tempParam);
        }
    }

    /// <summary>
    /// Updates the parameter only for keys already in m_EventParams. It returns true only when an
    /// action was also registered and called.
    /// </summary>
    private bool InnerChange(string key, int param)
    {
        if (m_EventParams.ContainsKey(key))
        {
            m_EventParams[key] = param;
            System.Action<int> temp = null;
            if (m_EventsDictionary.TryGetValue(key, out temp))
            {
                temp(param);
                return true;
            }
            return false;
        }
        return false;
    }
}
