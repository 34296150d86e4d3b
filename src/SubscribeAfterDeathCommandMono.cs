/*
 * Exposes a serialized SubscribeAfterDeath command through GetExecutor.
 */
using UnityEngine;

public class SubscribeAfterDeathCommandMono : IICommand
{
    [SerializeField]
    private SubscribeAfterDeath m_Command;
    public override ICommand<GameObject> GetExecutor() => m_Command;
}
