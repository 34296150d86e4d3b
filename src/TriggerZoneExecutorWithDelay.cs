/*
 * Works like TriggerZoneExecutor but with delayed tasks, and it always unsubscribes on the first
 * Enter, so the queue runs once.
 */
using UnityEngine;

public class TriggerZoneExecutorWithDelay : Executors.ExecutorWithDelay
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

        // With no zone, this executor is never triggered.
        if (m_TriggerZone == null)
        {
            return;
        }

        m_TriggerZone.Enter += TriggerEnter;
    }

    private void TriggerEnter()
    {
        m_TriggerZone.Enter -= TriggerEnter;
        Execute();
    }
}
