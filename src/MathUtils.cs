using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// The point where the line through a1, a2 meets the line through b1, b2; zero for parallel lines.
    /// </summary>
    public static Vector2 LineIntersection2D(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
    {
        Vector2 a = a2 - a1, b = b2 - b1;
        float d = a.x * b.y - a.y * b.x;
        if (Mathf.Abs(d) < 1e-6f)
        {
            return Vector2.zero;
        }
        Vector2 c = b1 - a1;
        return a1 + a * ((c.x * b.y - c.y * b.x) / d);
    }

    /// <summary>
    /// A random unit direction no more than angle degrees away from forward.
    /// </summary>
    public static Vector3 RandomVectorInsideCone2(float angle)
    {
        return Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward)
            * Quaternion.AngleAxis(Random.Range(0f, angle), Vector3.right) * Vector3.forward;
    }
}

public static class ClosestPoint
{
    /// <summary>
    /// The point of the ray (origin, direction) nearest to p.
    /// </summary>
    public static Vector3 PointRay(Vector3 p, Vector3 origin, Vector3 direction)
    {
        float t = Vector3.Dot(p - origin, direction) / direction.sqrMagnitude;
        return origin + direction * Mathf.Max(t, 0f);
    }

    public static Vector3 PointSegment(Vector3 p, Vector3 s0, Vector3 s1)
    {
        Vector3 d = s1 - s0;
        float t = Vector3.Dot(p - s0, d) / d.sqrMagnitude;
        return s0 + d * Mathf.Clamp01(t);
    }
}

public static class INT
{
    public const int iMinus1 = -1;
}
