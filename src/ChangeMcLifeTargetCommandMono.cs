/*
 * Inspector command that, for each spawned object, either leaves its targeting alone with a set
 * probability or points its McLifeMover at a target taken from a waypoint spawner.
 */
using UnityEngine;

public class ChangeMcLifeTargetCommandMono : IICommand
{
    [SerializeField]
    ChangeMcLifeTargetCommand m_Command;

    public override ICommand<GameObject> GetExecutor()
    {
        return m_Command;
    }
}

[System.Serializable]
public class ChangeMcLifeTargetCommand : ICommand<GameObject>
{
    [SerializeField]
    PrilaVan.IObjectForWaypoint m_SpawnerNewTarget;
    [SerializeField]
    Transform m_NewTarget;
    [Tooltip("Значение между 0 и 1, где 0 - не агриться на игрока")]
    [SerializeField]
    float m_NormalizedPercentAgrOnPlayer;

    public bool Execute(GameObject go)
    {
        float rand = (float)MasterScript.rand.NextDouble();
        // With 0.3, a draw of 0.25 returns true without retargeting while 0.6 goes on to retarget;
        // at 0 the early return never happens.
        bool rez = m_NormalizedPercentAgrOnPlayer > 0 && rand < m_NormalizedPercentAgrOnPlayer;
        if (rez) return true;

        // The target is looked up once and cached, so every later object gets the same transform.
        if (m_NewTarget == null)
        {
            GameObject goTarget = m_SpawnerNewTarget.Get();
            if (goTarget == null) return false;

            m_NewTarget = goTarget.transform;
        }

        McLifeMover mcMover = go.GetComponent<McLifeMover>();
        // Returns false when no target can be found or the object has no McLifeMover.
        if (mcMover == null) return false;

        mcMover.SetNewTarget(m_NewTarget, true);

        return true;
    }
}
