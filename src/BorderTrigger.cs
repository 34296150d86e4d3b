/*
 * Raises OnOvercome once when the target moves to the side set by dirTrigger's sign on any watched
 * axis, and rearms only after it is back on the other side on every watched axis.
 */
using UnityEngine;
using UnityEngine.Events;

public class BorderTrigger : MonoBehaviour
{
    /// <summary>
    /// Tracking object
    /// </summary>
    [SerializeField]
    Transform target;

    /// <summary>
    /// Waching the axes
    /// </summary>
    [SerializeField]
    bool x, y, z;

    [SerializeField]
    Vector3 dirTrigger = TransUtil.V3One;

    [SerializeField]
    UnityEvent OnOvercome;

    bool isOvercoming;

    void Update()
    {
        if (target == null) return;
        Vector3 delta = target.position - transform.position;
        // The product is positive only when delta and dirTrigger share a sign, so dirTrigger.x =
        // -1 fires at a lower x; a zero delta never fires.
        if ((x && (delta.x * dirTrigger.x > 0)) ||
            (y && (delta.y * dirTrigger.y > 0)) ||
            (z && (delta.z * dirTrigger.z > 0)))
        {
            if (!isOvercoming)
            {
                isOvercoming = true;
                if (OnOvercome != null) OnOvercome.Invoke();
            }
        }
        else
        {
            if (isOvercoming) isOvercoming = false;
        }
    }
}
