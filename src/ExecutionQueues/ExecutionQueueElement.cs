/*
 * Serializable queue entries that pair a label with an Executable. Execute forwards to the task,
 * Cancel does nothing, and Delay is read by ExecutorWithDelay.
 */
using System;
using UnityEngine;

namespace ExecutionQueues
{
    [Serializable]
    public class ExecutionQueueElement : ICommand
    {
        public string Name;
        public Executable Task;

        public void Execute()
        {
            Task.Execute();
        }

        public void Cancel()
        {
        }
    }
    
    [Serializable]
    public class ExecutionQueueElementWithDelay : ExecutionQueueElement
    {
        public float Delay;
    }
}
