/*
 * Returns squared distances from a point to a ray or segment, measured to the nearest point
 * ClosestPoint finds.
 */
using UnityEngine;

// Official name: SquareDistance
public class SquareDistance
{
    public static float PointRay(Vector3 P, Vector3 RayO, Vector3 RayD)
    {
        return (P - ClosestPoint.PointRay(P, RayO, RayD)).sqrMagnitude;
    }

    public static float PointSegment(Vector3 P, Vector3 S0, Vector3 S1)
    {
        return (P - ClosestPoint.PointSegment(P, S0, S1)).sqrMagnitude;
    }
}
