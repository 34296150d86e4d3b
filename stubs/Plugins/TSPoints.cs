// Stand-in for the traffic system asset's lane point TSPoints (third-party); not its code: it keeps the state its callers set and read.
using System;
using UnityEngine;

/// <summary>
/// A point of a lane or connector. reservationID is 0 while free, else the id of the car
/// (TSNavigation.myID) or traffic light holding it.
/// </summary>
[Serializable]
public class TSPoints
{
    public Vector3 point;
    public float distanceToNextPoint;
    [NonSerialized]
    public int reservationID;
    [NonSerialized]
    public TSNavigation carwhoReserved;
}
