/*
 * Exposes a serialized SetActiveGameObject command through GetExecutor.
 */
using UnityEngine;
public class SetActiveGameObjectCommandMono : IICommand
{
    [SerializeField]
    private SetActiveGameObject m_Command;
    public override ICommand<GameObject> GetExecutor() => m_Command;
}
