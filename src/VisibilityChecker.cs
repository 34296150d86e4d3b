/*
 * Line-of-sight checks. A point is available when it lies within dist, is not blocked by any layer
 * except the named one, and is within angle degrees of from's forward. The two visibility methods
 * then cast another ray toward the point and require the first hit to carry the tag and report
 * Lived. They differ only in the interface they query.
 */
using UnityEngine;

public class VisibilityChecker
{
    public static bool IsVisibleObject(Transform from, Vector3 point, GameObject target, float angle, float dist, int mask, string tag, string layer)
    {
        bool r = false;

        if (IsAvailablePoint(from, point, angle, dist, layer))
        {
            Vector3 direction = point - from.position;
            Ray ray = new Ray(from.position, direction);
            RaycastHit hit;

            // This ray has no layer mask, so the first hit can be on the layer that the
            // availability check ignored.
            if (Physics.Raycast(ray, out hit, dist))
            {
                if (hit.collider.gameObject.CompareTag(tag) && hit.collider.GetComponentInChildren<ILifeControl>().Lived)
                {
                    r = true;
                }
            }
        }

        return r;
    }

    public static bool IsVisibleCar(Transform from, Vector3 point, GameObject target, float angle, float dist, int mask, string tag, string layer)
    {
        bool r = false;

        if (IsAvailablePoint(from, point, angle, dist, layer))
        {
            Vector3 direction = point - from.position;
            Ray ray = new Ray(from.position, direction);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, dist))
            {
                if (hit.collider.gameObject.CompareTag(tag) && hit.collider.GetComponentInChildren<ILife>().Lived)
                {
                    r = true;
                }
            }
        }

        return r;
    }

    public static bool IsAvailablePoint(Transform from, Vector3 point, float angle, float dist, string layerName)
    {
        bool res = false;

        if (from != null)
        {
            // Squared distances avoid a square root; with dist 10, points up to 100 squared units
            // away pass.
            if ((from.position - point).sqrMagnitude <= dist * dist)
            {
                Vector3 direction = point - from.position;
                Ray ray = new Ray(from.position, direction);
                RaycastHit hit;

                // The mask excludes only layerName; a hit on any other layer before the point
                // blocks it.
                if (!Physics.Raycast(ray, out hit, direction.magnitude, (~(1 << LayerMask.NameToLayer(layerName)))))
                {
                    // For unit vectors the dot product is the cosine. For example, 0.5 means 60°,
                    // which passes an angle of 90.
                    float curAngle = Vector3.Dot(from.forward, direction.normalized);

                    // Values at or above 1, including rounding overshoot, mean straight ahead,
                    // which also keeps Acos from returning NaN.
                    if (curAngle < 1)
                    {
                        var curAgr = Mathf.Acos(curAngle);
                        var curAgrToDegree = curAgr * Mathf.Rad2Deg;

                        res = curAgrToDegree <= angle;
                    }
                    else
                    {
                        res = true;
                    }
                }
            }
        }

        return res;
    }
}
