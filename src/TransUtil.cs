using UnityEngine;

/// <summary>
/// Shared constant vectors and rotations, and small vector helpers.
/// </summary>
public static class TransUtil
{
    public static readonly Vector3 V3Zero = Vector3.zero;
    public static readonly Vector3 V3One = Vector3.one;
    public static readonly Vector3 V3Up = Vector3.up;
    public static readonly Vector3 V3Down = Vector3.down;
    public static readonly Vector3 V3Forward = Vector3.forward;
    public static readonly Vector2 V2Zero = Vector2.zero;
    public static readonly Vector2 V2One = Vector2.one;
    public static readonly Quaternion RotZero = Quaternion.identity;

    public static float SqrDistanceVector3(Vector3 a, Vector3 b)
    {
        return (a - b).sqrMagnitude;
    }

    /// <summary>
    /// The vector flattened onto the ground plane and normalized.
    /// </summary>
    public static Vector3 V3N_x0z(Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z).normalized;
    }

    /// <summary>
    /// A point of the plane (x, y) laid on the ground (x, 0, y).
    /// </summary>
    public static Vector3 V2toV3_x0y(this Vector2 v)
    {
        return new Vector3(v.x, 0f, v.y);
    }

    public static int Int<T>(this T value) where T : struct, System.Enum
    {
        return System.Convert.ToInt32(value);
    }
}
