/*
 * Trigger zone that also reports its inspector-set integer id to listeners on enter and exit.
 */
using System;
using UnityEngine;

public class TriggerZoneWithId : TriggerZone
{
    [SerializeField]
    int m_Id = -1;
    public int Id { get { return m_Id; } }

    protected override void EnterToTrigger(GameObject sender)
    {
        // Base handling runs first, then listeners receive the id.
        base.EnterToTrigger(sender);
        if (EnterId != null)
        {
            EnterId(m_Id);
        }
    }

    protected override void ExitFromTrigger()
    {
        base.ExitFromTrigger();
        if (ExitId != null)
        {
            ExitId(m_Id);
        }
    }

    public event Action<int> EnterId;
    public event Action<int> ExitId;
}
