/*
 * Inspector command that registers each spawned object's McLifeMover with a
 * DynamicTargetManager_OnlyForMcLife.
 */
using UnityEngine;

public class DynamicTargetManagerCommandMono : IICommand
{
    [SerializeField]
    DynamicTargetManagerCommand m_Command;

    public override ICommand<GameObject> GetExecutor()
    {
        return m_Command;
    }
}

[System.Serializable]
public class DynamicTargetManagerCommand : ICommand<GameObject>
{
    [SerializeField]
    DynamicTargetManager_OnlyForMcLife m_Manager;

    public bool Execute(GameObject go)
    {
        McLifeMover mcMover = go.GetComponent<McLifeMover>();
        // Objects without a McLifeMover are skipped and reported as false.
        if (mcMover == null) return false;

        m_Manager.AddLifeMover(mcMover);

        return true;
    }
}
