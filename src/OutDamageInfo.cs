using UnityEngine;

/// <summary>
/// The damage a unit took, as its damage and death events report it.
/// </summary>
public struct OutDamageInfo
{
    public float InDmg;
    public float ReceivedDmg;
    public GameObject Source;
    public IOwner Owner;
}
