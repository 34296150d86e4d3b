/*
 * Broadcasts an on/off status through the Activity event, riding on the FreeMonoBehaviourTemplate
 * hooks: 1 after Start and on each later enable, 0 on each disable.
 */
using System;

public class ActiveEventArgs : EventArgs
{
    public int Status;
}

public abstract class ActivityTemplate : FreeMonoBehaviourTemplate
{
    /// <summary>
    /// One args object is reused for every raise, so a handler that keeps it will see Status change
    /// later; handlers should copy the value instead.
    /// </summary>
    private ActiveEventArgs args = new ActiveEventArgs();

    public event ActiveEventHandler Activity;

    protected override void InitStart()
    {
        SetStatus(1);
    }

    protected override void SetDisable()
    {
        SetStatus(0);
    }

    protected override void SetEnable()
    {
        SetStatus(1);
    }

    public void SetStatus(int status)
    {
        args.Status = status;
        if (Activity != null)
        {
            Activity(this, args);
        }
    }
}
