using System;
using UnityEngine;

/// <summary>
/// Zone that raises Enter (and EnterSender with what came in) when the player or the player's
/// car, both tagged "Player", enters its trigger collider, and Exit when it has left.
/// </summary>
public class TriggerZone : TriggerElement
{
    public event Action Enter;
    public event Action Exit;
    public event Action<GameObject> EnterSender;

    public Transform TF
    {
        get { return transform; }
    }

    private void Awake()
    {
        InitAwake();
    }

    protected virtual void InitAwake()
    {
        Conditions = sender => sender.CompareTag(TagsData.PlayerTag);
    }

    /// <summary>
    /// Switches the whole zone object on or off.
    /// </summary>
    public void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public void ClearEvents()
    {
        Enter = null;
        Exit = null;
        EnterSender = null;
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Enter != null)
            Enter();
        if (EnterSender != null)
            EnterSender(sender);
    }

    protected override void ExitFromTrigger()
    {
        if (Exit != null)
            Exit();
    }
}
