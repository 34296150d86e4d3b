using System;

/// <summary>
/// Where a walker is on the lane net: its lane, the index of the lane point it heads for, and
/// whether it walks towards the lane's start. A value type, so a spawner can fill one and hand
/// out copies.
/// </summary>
[Serializable]
public struct WalkerDirectionInfo
{
    public LaneController lane;
    public int curPoint;
    public bool inverseDirection;
}
