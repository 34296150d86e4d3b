using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for objects set off by what enters their trigger collider. The sender is the body that
/// entered (the GameObject of its Rigidbody, else of its collider); EnterToTrigger runs when a
/// sender that Conditions accepts (any sender while Conditions is null) comes in, ExitFromTrigger
/// when it has left with all its colliders. Nothing reacts while IgnoreMessage is set.
/// </summary>
public abstract class TriggerElement : MonoBehaviour
{
    protected Predicate<GameObject> Conditions;

    public bool IgnoreMessage { get; set; }

    /// <summary>
    /// Senders inside, with the number of their colliders that overlap the trigger.
    /// </summary>
    private readonly Dictionary<GameObject, int> m_Inside = new Dictionary<GameObject, int>();

    protected virtual void EnterToTrigger(GameObject sender)
    {
    }

    protected virtual void ExitFromTrigger()
    {
    }

    /// <summary>
    /// Acts as if everything inside had left: forgets it and runs the exit once.
    /// </summary>
    public void UseExit()
    {
        if (m_Inside.Count == 0)
            return;

        m_Inside.Clear();
        ExitFromTrigger();
    }

    private static GameObject Sender(Collider other)
    {
        Rigidbody body = other.attachedRigidbody;
        return body != null ? body.gameObject : other.gameObject;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (IgnoreMessage || other == null)
            return;

        GameObject sender = Sender(other);
        if (m_Inside.TryGetValue(sender, out int count))
        {
            m_Inside[sender] = count + 1;
            return;
        }

        if (Conditions != null && !Conditions(sender))
            return;

        m_Inside.Add(sender, 1);
        EnterToTrigger(sender);
    }

    private void OnTriggerExit(Collider other)
    {
        // A destroyed collider leaves without an exit, as in Unity.
        if (IgnoreMessage || other == null)
            return;

        GameObject sender = Sender(other);
        if (!m_Inside.TryGetValue(sender, out int count))
            return;

        if (count > 1)
        {
            m_Inside[sender] = count - 1;
            return;
        }

        m_Inside.Remove(sender);
        ExitFromTrigger();
    }

    /// <summary>
    /// A disabled trigger gets no messages, so what is inside is forgotten; it enters anew when
    /// the trigger is back.
    /// </summary>
    private void OnDisable()
    {
        m_Inside.Clear();
    }
}
