using System;

/// <summary>
/// Hub for hits: whoever lands a hit calls CreateHit(hit), and listeners (ManagerEffects) pass
/// the hit's effects on to the target. Starts empty, so calling it needs no null check.
/// </summary>
public static class ManagerHits
{
    public static Action<HitInfo> CreateHit = hit => { };
}
