/*
 * Inspector wrapper that exposes a serialized OverrideLifeControlCommand as a GameObject command.
 */
using UnityEngine;
public class OverrideLifeControlCommandMono : IICommand
{
    [SerializeField]
    OverrideLifeControlCommand m_Command;
    public override ICommand<GameObject> GetExecutor()
    {
        return m_Command;
    }
}
