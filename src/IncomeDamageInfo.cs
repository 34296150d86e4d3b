using UnityEngine;

/// <summary>
/// A hit as it reaches a damage receiver: InDmg is the damage dealt, ReceivedDmg what this
/// receiver takes (after limb multipliers); Source is the object that hit, Owner who is credited.
/// With IgnoreArmor the damage goes straight to health.
/// </summary>
public struct IncomeDamageInfo
{
    public float InDmg;
    public float ReceivedDmg;
    public GameObject Source;
    public IOwner Owner;
    public bool IgnoreArmor;
}
