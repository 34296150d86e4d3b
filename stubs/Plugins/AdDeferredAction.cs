// Stand-in for the ad service's deferred reward action (outside code); not the real ad SDK.
using System;

public interface IDeferredBranchAction
{
    bool Can { get; }

    void CallAction(Action<AdStateResult> callback);
}

/// <summary>
/// A rewarded ad behind the branch: Can asks whether an ad is ready, CallAction shows it.
/// </summary>
public class AdDeferredAction : IDeferredBranchAction
{
    public bool Can
    {
        get { return AdGenerator.Static_CanShowAnyAD(true, -1); }
    }

    public void CallAction(Action<AdStateResult> callback)
    {
        AdGenerator.Static_ShowAnyAD(true, 1, callback);
    }
}
