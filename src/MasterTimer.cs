/*
 * Float countdown timer for game logic. The Tick variants subtract scaled, fixed or unscaled delta
 * time multiplied by Speed from Timer and report true once it drops below zero, while Tack counts
 * upward toward the maximum. Setting Stop freezes every tick method, which then returns false
 * without changing the value. ImprovedTick refills the timer to the maximum when it expires, for
 * repeating intervals. The static helpers turn dates and time spans into approximate second
 * counts.
 */
using System;
using UnityEngine;

public class MasterTimer
{
    float timer;
    float maxtimer;
    bool isStopped;
    float speed;

    public MasterTimer(float _timer, float _maxtimer, float _speed = 1f)
    {
        Set(_timer, _maxtimer, _speed);
    }

    public void Set(float _timer, float _maxtimer, float _speed = 1f)
    {
        timer = _timer;
        maxtimer = _maxtimer;
        speed = _speed;
        isStopped = false;
    }

    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    public void Reset()
    {
        SetTimerToMax();
        isStopped = false;
    }

    public void SetMax(float time)
    {
        maxtimer = time;
    }

    public void SetTimerToMax()
    {
        timer = maxtimer;
    }

    public float GetValueRatio()
    {
        // Fraction of time left; for example, 2.5 of 10 gives 0.25, and a zero or negative maximum
        // yields 0 instead of dividing by it.
        return (maxtimer > 0) ? timer/maxtimer : 0;
    }

    public bool FixedTick()
    {
        if (isStopped)
            return false;

        timer-= TimeManager.TimeFixedDeltaTime* speed;

        return (timer<0);
    }

    public bool TimeTick(TimeSpan time)
    {
        if (isStopped)
            return false;

        // Unlike the other ticks, this ignores Speed and subtracts only the whole seconds in the
        // span.
        timer -= TimeSpanToFloat(time);

        return (timer < 0);
    }

    public bool Tick()
    {
        if (isStopped)
            return false;

        timer-= TimeManager.TimeDeltaTime* speed;

        return (timer<0);
    }

    public bool ImprovedTick()
    {
        bool status = Tick();

        if (status)
            SetTimerToMax();

        return status;
    }

    public bool Tack()
    {
        if (isStopped)
            return false;

        timer += TimeManager.TimeDeltaTime* speed;

        return (timer >= maxtimer);
    }

    public bool TickTimeScale()
    {
        if (isStopped)
            return false;

        timer -= TimeManager.UnscaledDeltaTime* speed;

        return (timer<0);
    }

    public float Timer
    {
        get { return timer; }
        set { timer = value; }
    }

    public bool Stop
    {
        get { return isStopped; }
        set { isStopped = value; }
    }

    /* ------------------------ STATIC ---------------------------*/
    public static double DateTimeToFloat(DateTime time)
    {
        // Counts months as 30 days and years as 360 days; for example, each Month step adds
        // 2592000 seconds.
        return 
            time.Second + 
            (time.Minute * 60d) + 
            (time.Hour * 3600d) +
            (time.Day * 86400d) +
            (time.Month * 2592000d) +
            (time.Year * 31104000d);
    }

    public static float TimeSpanToFloat(TimeSpan delta)
    {
        // Fractional seconds are dropped; for example, a span of 1.5 seconds gives 1.
        return 
            delta.Seconds + 
            ( delta.Minutes * 60f ) + 
            ( delta.Hours * 3600f ) +
            ( delta.Days * 86400f );
    }

    public static float TimeSpanToHours(TimeSpan delta)
    {
        return TimeSpanToFloat(delta) / 3600f;
    }
}
