/*
 * Shows a mission portal as active or inactive depending on an unlock time that it reads through
 * GetUnlockPoint, with a pooled countdown text floating above it. The controller assigns the
 * delegate, calls CreateTimeWallText and later RefreshTimeWall; SetTimeWall picks the state, and
 * Update counts down in unscaled time, switching to active at zero.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


public class DailyMissionPortalInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ActivePortal;
    [SerializeField]
    private GameObject m_InactivePortal;
    [SerializeField]
    private TriggerZoneWithId m_Trigger;
    public TriggerZoneWithId Trigger { get { return m_Trigger; }  }

    Text m_TimerText;

    DateTime m_UnlockPoint = new DateTime();

    public Func<DateTime> GetUnlockPoint;

    /// <summary>
    /// The timer text is shown only while the portal is inactive.
    /// </summary>
    void SetActive(bool state)
    {
        m_ActivePortal.SetActive(state);
        m_InactivePortal.SetActive(!state);
        if (m_TimerText != null)
            m_TimerText.gameObject.SetActive(!state);
    }

    #region Time
    float timer = 0;
    bool needTimer = false;

    /// <summary>
    /// Recomputes the remaining time from the stored unlock point, so time that passed while the
    /// portal was disabled still counts.
    /// </summary>
    private void OnEnable()
    {
        if (needTimer)
            timer = (float)(m_UnlockPoint.Subtract(DateTime.UtcNow)).TotalSeconds;
        if (m_TimerText != null)
            m_TimerText.gameObject.SetActive(m_InactivePortal.activeSelf);
    }

    private void OnDisable()
    {
        if (m_TimerText != null)
            m_TimerText.gameObject.SetActive(false);
    }

    System.TimeSpan t;

    Coroutine waitEnableCoroutine;

    /// <summary>
    /// Both visuals stay hidden until the scheduled SetTimeWall picks one.
    /// </summary>
    public void RefreshTimeWall()
    {
        m_ActivePortal.SetActive(false);
        m_InactivePortal.SetActive(false);
        TimerController.StaticAddTimer(TimeManager.TimeDeltaTime, SetTimeWall, false);
    }

    IEnumerator WaitEnable()
    {
        yield return null;

        SetTimeWall();
    }

    public void SetTimeWall()
    {
        // Without an unlock source the portal is always open.
        if (GetUnlockPoint == null)
        {
            SetActive(true);
            return;
        }

        m_UnlockPoint = GetUnlockPoint();

        timer = (float)(m_UnlockPoint.Subtract(DateTime.UtcNow)).TotalSeconds;

        if (timer <= 0)
            SetActive(true);
        else
        {
            SetActive(false);
            needTimer = true;
        }
    }

    public void CreateTimeWallText()
    {
        // The pooled text is placed 2.1 units above the portal.
        m_TimerText = UIPoolWrapper.GetObject<Text>(1);
        m_TimerText.transform.position = transform.position + Vector3.up * 2.1f;
    }

    /// <summary>
    /// Shows hours, minutes and seconds of the remaining time, e.g. 3725 s gives 01:02:05; whole
    /// days are not shown.
    /// </summary>
    void Update()
    {
        if (needTimer && m_TimerText != null)
        {
            timer -= TimeManager.UnscaledDeltaTime;

            t = TimeSpan.FromSeconds(timer);

            if (timer > 0)
            {
                m_TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                 t.Hours,
                                 t.Minutes,
                                 t.Seconds);
            }
            else
            {
                SetActive(true);
                needTimer = false;
            }
        }
    }
    #endregion
}
