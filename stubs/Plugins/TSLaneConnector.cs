// Stand-in for the traffic system asset's lane connector TSLaneConnector (third-party); not its code: it keeps the state its callers set and read.
using System;

/// <summary>
/// The points that join a lane to the next one, and whether a traffic light holds them.
/// </summary>
[Serializable]
public class TSLaneConnector
{
    public TSPoints[] points = new TSPoints[0];
    [NonSerialized]
    public bool connectorReservedByTrafficLight;
}
