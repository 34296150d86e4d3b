using UnityEngine;

/// <summary>
/// Sight checks for AI.
/// </summary>
public static class LookHelper
{
    /// <summary>
    /// True when point lies within distance of from, inside the view cone of the given full angle
    /// around from.forward (180 is the front half), and no collider of layerMask other than from's
    /// own and the one holding the point stands on the line between them.
    /// </summary>
    public static bool IsVisibleObject(Transform from, Vector3 point, float angle, float distance, int layerMask)
    {
        Vector3 dir = point - from.position;
        float sqrDist = dir.sqrMagnitude;
        if (sqrDist > distance * distance)
            return false;

        if (sqrDist > 0f && Vector3.Angle(from.forward, dir) > angle * 0.5f)
            return false;

        RaycastHit[] hits = Physics.RaycastAll(from.position, dir, Mathf.Sqrt(sqrDist), layerMask, QueryTriggerInteraction.Ignore);
        for (int i = 0; i < hits.Length; i++)
        {
            Collider col = hits[i].collider;
            if (IsPartOf(col.transform, from) || col.bounds.Contains(point))
                continue;
            return false;
        }
        return true;
    }

    private static bool IsPartOf(Transform t, Transform root)
    {
        for (; t != null; t = t.parent)
        {
            if (t == root)
                return true;
        }
        return false;
    }
}
