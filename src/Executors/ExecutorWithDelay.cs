/*
 * Runs queued tasks on Execute. Entries with no delay run at once, and the rest become timed
 * entries that Update polls every frame. The component stays disabled until Execute enables it,
 * and it removes itself once no timed entries remain.
 */
using System.Collections.Generic;
using ExecutionQueues;
using UnityEngine;

namespace Executors
{
    public abstract class ExecutorWithDelay : ExecutorAbstracted<ExecutionQueueElementWithDelay>
    {
        /// <summary>
        /// Execute sets this flag, and until then Update switches the component off so it does no
        /// work.
        /// </summary>
        private bool m_IsExecuted;
        private class DelayedTasks
        {
            private Executable m_Executable;
            private MasterTimer m_Timer;
            
            
            public DelayedTasks(float delay, Executable executable)
            {
                m_Executable = executable;
                m_Timer = new MasterTimer(delay, delay, 1);
            }

            /// <summary>
            /// The timer is built from the delay. This runs the task and reports true the first
            /// time Tick returns true.
            /// </summary>
            public bool IsExecuted()
            {
                if (m_Timer.Tick())
                {
                    m_Executable.Execute();                    
                    return true;
                }

                return false;
            }
        }

        private List<DelayedTasks> m_ListDelayedTasks = new List<DelayedTasks>();
        
        public override void Execute()
        {
            m_IsExecuted = true;
            for (var i = m_ExecutionQueue.Length - 1; i >= 0; i--)
            {
                if (m_ExecutionQueue[i].Task == null)
                {
                    continue;
                }
                // A zero or negative delay runs the task immediately, in the same reverse order as
                // Executor.
                if (m_ExecutionQueue[i].Delay <= 0.0f)
                {
                    m_ExecutionQueue[i].Execute();
                }
                else
                {
                    m_ListDelayedTasks.Add(new DelayedTasks(m_ExecutionQueue[i].Delay, m_ExecutionQueue[i].Task));
                }
            }

            if (m_ListDelayedTasks.Count > 0)
            {
                enabled = true;
            }
            else
            {
                // With nothing left to wait on, only this component is destroyed, not its game
                // object.
                Destroy(this);
            }
        }

        public override void Cancel()
        {
        }

        private void Update()
        {
            if (!m_IsExecuted)
            {
                enabled = false;
                return;
            }
            
            if (m_ListDelayedTasks.Count == 0)
            {
                Destroy(this);
            }

            // Iterating backwards keeps RemoveAt from skipping the entry after a removed one, and
            // dropping each fired task makes it run only once.
            for (var i = m_ListDelayedTasks.Count - 1; i >= 0; i--)
            {
                if (m_ListDelayedTasks[i].IsExecuted())
                {
                    m_ListDelayedTasks.RemoveAt(i);
                }
            }
        }
    }   
}
