using UnityEngine;

public class PlayerDeathParameters : DeathParameters
{
    private int m_IDTimer = 0;
    private ITimer m_TimerModule = null;

    /// <summary>
    /// With a null timer the error is logged and m_TimerModule stays null, so later calls to Stop
    /// or Active with a positive delay will throw.
    /// </summary>
    public PlayerDeathParameters(ITimer timerModule)
    {
        if (timerModule == null) {
            Debug.LogError(GetType() + " error: TimerModule is null");
            return;
        }
        m_TimerModule = timerModule;
        m_IDTimer = timerModule.GetNullID;
    }

    public override void Stop() {
        m_IDTimer = m_TimerModule.StopTimer(m_IDTimer);
    }

    /// <summary>
    /// OnDeath always fires at once. NextAction fires after TimerNextAction seconds, or immediately
    /// when the delay is zero or negative. Any pending timer is stopped first so that two deaths in
    /// a row do not queue the action twice.
    /// </summary>
    public override void Active()
    {
        OnDeath?.Invoke();

        if (TimerNextAction > 0f) {
            m_IDTimer = m_TimerModule.StopTimer(m_IDTimer);
            // The id is let go when the timer fires: the controller hands it out again, and a
            // later Stop must not stop the timer that then holds it.
            m_IDTimer = m_TimerModule.AddTimer(TimerNextAction, () => { m_IDTimer = m_TimerModule.GetNullID; NextAction?.Invoke(); }, true);
        }
        else
            NextAction?.Invoke();
    }
}
