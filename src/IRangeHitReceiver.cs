using UnityEngine;

/// <summary>
/// Decides what a bullet hit does to the body it struck; returns true when the hit was absorbed
/// (impulse may be changed for the caller).
/// </summary>
public interface IRangeHitReceiver
{
    bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse);
}
