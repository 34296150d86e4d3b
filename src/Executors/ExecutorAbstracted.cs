/*
 * Holds a serialized array of commands and leaves to subclasses how Execute and Cancel run them.
 */
using UnityEngine;

namespace Executors
{
    public abstract class ExecutorAbstracted<T> : MonoBehaviour, ICommand 
        where T : ICommand
    {
        [SerializeField]
        protected T[] m_ExecutionQueue;

        public abstract void Execute();
        public abstract void Cancel();
    }
}
