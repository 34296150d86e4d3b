// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>), and the
// editor's UnityEventTools with which the host sets persistent calls, as a scene or prefab holds them. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are kept outside the object, so Instantiate's field copy leaves the
        // clone without them, as in Unity (which copies only persistent calls).
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        protected List<Delegate> listeners => s_Calls.GetOrCreateValue(this);

        // Persistent calls, as the editor sets them: a field, so Instantiate copies them and points a
        // call on an object of the copied hierarchy at its copy. They run before the runtime ones.
        internal List<Delegate> m_PersistentCalls = new List<Delegate>();

        // The int the editor gave a persistent call that takes one, by the call's place in the list.
        internal Dictionary<int, int> m_IntArguments = new Dictionary<int, int>();

        public void RemoveAllListeners() => listeners.Clear();

        // Invoking walks a snapshot, so listeners added or removed during a call act from the next call.
        protected Delegate[] Snapshot()
        {
            var calls = new List<Delegate>(m_PersistentCalls);
            foreach (var argument in m_IntArguments)
            {
                var call = (UnityAction<int>)calls[argument.Key];
                calls[argument.Key] = (UnityAction)(() => call(argument.Value));
            }
            calls.AddRange(listeners);
            return calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in Snapshot()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Snapshot()) call(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.m_PersistentCalls.Add(call);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.m_PersistentCalls.Add(call);

        public static void AddIntPersistentListener(UnityEvent unityEvent, UnityAction<int> call, int argument)
        {
            unityEvent.m_IntArguments[unityEvent.m_PersistentCalls.Count] = argument;
            unityEvent.m_PersistentCalls.Add(call);
        }
    }
}
