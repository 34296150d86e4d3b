/// <summary>
/// A timed change from one state to the next. Start runs OnStart at once and Update calls Complete
/// when the time has passed; a time of 0 or less completes inside Start. Cancel stops a running
/// change and calls Break instead.
/// </summary>
public abstract class Transition
{
    private float duration;
    private float time;
    private bool isRun;

    public void Start(float duration)
    {
        this.duration = duration;
        time = 0f;
        isRun = true;
        OnStart();
        if (duration <= 0f)
        {
            Finish();
        }
    }

    public void Update()
    {
        if (!isRun)
        {
            return;
        }
        time += TimeManager.TimeDeltaTime;
        if (time >= duration)
        {
            Finish();
        }
    }

    public void Cancel()
    {
        if (!isRun)
        {
            return;
        }
        isRun = false;
        Break();
    }

    private void Finish()
    {
        isRun = false;
        Complete();
    }

    protected virtual void OnStart()
    {
    }

    public abstract void Break();

    public abstract void Complete();
}
