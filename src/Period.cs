/*
 * Deadline timer: Start sets the end to the current clock plus a period, and CheckEnd reports once
 * the clock passes it, using unscaled real time when m_RealTime is set.
 */
using System;
using UnityEngine;

[Serializable]
public class Period
{
    [SerializeField]
    private float m_PeriodTime;
    [SerializeField]
    private bool m_RealTime;

    public Period() { }

    public Period(float PeriodTime)
    {
        m_PeriodTime = PeriodTime;
    }

    public void Start()
    {
        timer = (m_RealTime ? Time.realtimeSinceStartup : Time.time) + m_PeriodTime;
    }

    public void Start(float PeriodTime)
    {
        // Uses the given period once without storing it.
        timer = (m_RealTime ? Time.realtimeSinceStartup : Time.time) + PeriodTime;
    }

    public bool CheckEnd()
    {
        // Strictly later: with period 2 started at time 10, this turns true just after 12.
        return (m_RealTime ? Time.realtimeSinceStartup : Time.time) > timer;
    }

    private float timer;
}
