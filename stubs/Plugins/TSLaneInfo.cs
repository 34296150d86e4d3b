// Stand-in for the traffic system asset's lane TSLaneInfo (third-party); not its code: it keeps the state its callers set and read.
using System;

/// <summary>
/// A lane: its points, its connectors, its speed limit (km/h), its length, and how full it is
/// (totalOcupation, a share of the length that spawners compare with trafficDensity).
/// </summary>
[Serializable]
public class TSLaneInfo
{
    public TSPoints[] points = new TSPoints[0];
    public TSLaneConnector[] connectors = new TSLaneConnector[0];
    public float maxSpeed;
    public float totalDistance;
    public float trafficDensity;
    [NonSerialized]
    public float totalOcupation;

    public int CountPoints { get { return points.Length; } }
}
