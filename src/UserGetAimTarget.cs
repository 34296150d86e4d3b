/*
 * Finds the player's aim target by casting along the Target transform's forward direction, then
 * passes the chosen record to ControllerTargetInfo.
 */
using System;
using UnityEngine;

public class UserGetAimTarget : GetTarget
{
    [SerializeField]
    private ControllerTargetInfo targetInfo;

    private void Start()
    {
        // A null serialized reference falls back to the dummy dependency.
        TargetDependency = targetInfo;
    }

    /// <summary>
    /// Hits are walked nearest first. A non-targetable object sends an empty record at once and
    /// ends the scan, unless its collider is a trigger. Dead targets, and targets hit through a
    /// solid collider, are skipped; a live target hit through a trigger is taken. A solid object
    /// without the needed components ends the scan. Whatever record remains is sent at the end, and
    /// it is empty if nothing matched.
    /// </summary>
    protected override void SetTarget()
    {
        TargetInfo info = new TargetInfo();
        Transform target = Target;
        if (target == null)
        {
            targetDependency.SetTarget(info);
            return;
        }
        Vector3 pos = target.position;
        m_AimCastOptions.Position1 = pos;
        m_AimCastOptions.Direction = target.forward;
        m_AimCast.Cast(m_AimCastOptions);
        RaycastHit[] hits = m_AimCast.Hits;
        int count = m_AimCast.Count;
        if (count > 0)
        {
            // Sorts only the first count entries, which are the only ones the loop reads.
            Array.Sort(hits, 0, count, HitsUtility.CompareByDistance);
            for (int i = 0; i < count; i++)
            {
                Collider col = hits[i].collider;
                Rigidbody rb = col.attachedRigidbody;
                // A collider attached to a rigidbody resolves to the rigidbody's object.
                GameObject go = rb == null
                               ? col.gameObject
                               : rb.gameObject;
                if (go == null)
                {
                    continue;
                }
                bool trigger = col.isTrigger;
                if (info.Set(go))
                {
                    if (!(info.Targetable.TargetOptions != TargetableOptions.NonTargetable))
                    {
                        info.Clear();
                        targetDependency.SetTarget(info);
                        if (trigger)
                        {
                            continue;
                        }
                        return;
                    }
                    if (!info.LifeControl.Lived)
                    {
                        info.Clear();
                        continue;
                    }
                    if (!trigger)
                    {
                        info.Clear();
                        continue;
                    }

                    break;
                }
                else
                {
                    if (!trigger)
                    {
                        break;
                    }
                }

            }
        }
        targetDependency.SetTarget(info);
    }
}
