/*
 * Runs the Executor queue each time the TriggerZone's Enter event fires, taking the zone from this
 * object if none is assigned.
 */
using UnityEngine;

public class TriggerZoneExecutor : Executors.Executor
{
    [Header("")]
    [SerializeField]
    private TriggerZone m_TriggerZone;

    private void Awake()
    {
        if (m_TriggerZone == null)
        {
            m_TriggerZone = GetComponent<TriggerZone>();
        }

        if (m_TriggerZone == null)
        {
            return;
        }

        m_TriggerZone.Enter += TriggerEnter;
    }

    private void TriggerEnter()
    {
        if (m_DestroyAfterExecution)
        {
            // When the executor will destroy itself, it stops listening first so that it runs only
            // once.
            m_TriggerZone.Enter -= TriggerEnter;
        }
        Execute();
    }
}
