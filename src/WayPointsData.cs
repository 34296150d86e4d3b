using System;

/// <summary>
/// One point of a WayPointsPathData path.
/// </summary>
[Serializable]
public class WayPointsData
{
}
