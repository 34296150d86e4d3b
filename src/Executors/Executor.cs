/*
 * Runs every entry of its queue at once when Execute is called, and then can destroy its game
 * object.
 */
using ExecutionQueues;
using UnityEngine;

namespace Executors
{
    public abstract class Executor : ExecutorAbstracted<ExecutionQueueElement>
    {
        [SerializeField]
        protected bool m_DestroyAfterExecution;
        
        public override void Execute()
        {
            // The loop walks backwards, so tasks run in reverse of their serialized order, and
            // entries with no Task are skipped.
            for (var i = m_ExecutionQueue.Length - 1; i >= 0; i--)
            {
                if (m_ExecutionQueue[i].Task != null)
                {
                    m_ExecutionQueue[i].Execute();
                }
            }

            if (m_DestroyAfterExecution)
            {
                Destroy(gameObject);
            }
        }
        
        public override void Cancel()
        {
        }
    }
}
