// Stand-in for the Unity engine: coroutines, yield instructions and Invoke timing. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Scheduler.Wait m_Wait;
        internal float m_Until;
        internal Coroutine m_WaitRoutine;
        internal AsyncOperation m_WaitOp;
        internal int m_LastFrame;
        internal long m_Tick;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            m_Owner = owner;
            m_Root = root;
            m_MethodName = methodName;
            m_Stack.Push(root);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // Waits in unscaled time (the loop's own clock, see Time.realtimeSinceStartup).
    public class WaitForSecondsRealtime
    {
        /// <summary>
        /// Unlike Unity's WaitForSecondsRealtime, which is a CustomYieldInstruction and so an
        /// enumerator, this class implements no IEnumerator, so only the scheduler's explicit type
        /// test recognises it; code that iterates it directly gets nothing to step.
        /// </summary>
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    // Waits a frame at a time until the predicate holds: a nested routine that yields null meanwhile.
    public sealed class WaitUntil : IEnumerator
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public object Current => null;
        public bool MoveNext() => !m_Predicate();
        public void Reset() { }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    internal static class Scheduler
    {
        internal enum Wait { NextFrame, Seconds, Realtime, EndOfFrame, Fixed, Routine, Async }
        internal enum Pass { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static readonly Dictionary<MonoBehaviour, List<Coroutine>> s_ByOwner = new Dictionary<MonoBehaviour, List<Coroutine>>();
        static long s_Tick;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (Object.IsNull(owner)) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_Running.Add(co);
            if (!s_ByOwner.TryGetValue(owner, out var mine)) s_ByOwner[owner] = mine = new List<Coroutine>();
            mine.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.m_LastFrame = EngineLoop.FrameCount;
            co.m_Tick = s_Tick;
            while (true)
            {
                var e = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                switch (e.Current)
                {
                    case null:
                        co.m_Wait = Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        co.m_Wait = Wait.Seconds;
                        co.m_Until = Time.time + w.m_Seconds;
                        return;
                    case WaitForSecondsRealtime r:
                        co.m_Wait = Wait.Realtime;
                        co.m_Until = Time.realtimeSinceStartup + r.waitTime;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.m_Wait = Wait.Fixed;
                        return;
                    case Coroutine other:
                        co.m_Wait = other.m_Done ? Wait.NextFrame : Wait.Routine;
                        co.m_WaitRoutine = other;
                        return;
                    case AsyncOperation op:
                        co.m_Wait = Wait.Async;
                        co.m_WaitOp = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = Wait.NextFrame;
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_WaitRoutine = null;
            co.m_WaitOp = null;
            if (s_ByOwner.TryGetValue(co.m_Owner, out var mine))
            {
                mine.Remove(co);
                if (mine.Count == 0) s_ByOwner.Remove(co.m_Owner);
            }
        }

        internal static void Resume(Pass pass)
        {
            s_Tick++;
            s_Running.RemoveAll(c => c.m_Done);
            int frame = EngineLoop.FrameCount;
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                if (Object.IsNull(co.m_Owner)) { Finish(co); continue; }
                bool ready;
                switch (pass)
                {
                    case Pass.Fixed:
                        ready = co.m_Wait == Wait.Fixed && co.m_Tick < s_Tick;
                        break;
                    case Pass.EndOfFrame:
                        ready = co.m_Wait == Wait.EndOfFrame && co.m_Tick < s_Tick;
                        break;
                    default:
                        if (co.m_LastFrame >= frame) { ready = false; break; }
                        switch (co.m_Wait)
                        {
                            case Wait.NextFrame: ready = true; break;
                            case Wait.Seconds: ready = Time.time >= co.m_Until; break;
                            case Wait.Realtime: ready = Time.realtimeSinceStartup >= co.m_Until; break;
                            case Wait.Routine: ready = co.m_WaitRoutine == null || co.m_WaitRoutine.m_Done; break;
                            case Wait.Async: ready = co.m_WaitOp == null || co.m_WaitOp.isDone; break;
                            default: ready = false; break;
                        }
                        break;
                }
                if (ready)
                {
                    co.m_WaitRoutine = null;
                    co.m_WaitOp = null;
                    Step(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || !s_ByOwner.TryGetValue(owner, out var mine)) return;
            foreach (var co in mine.ToArray())
                if (ReferenceEquals(co.m_Root, routine)) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, owner)) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            if (methodName == null || !s_ByOwner.TryGetValue(owner, out var mine)) return;
            foreach (var co in mine.ToArray())
                if (co.m_MethodName == methodName) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (!s_ByOwner.TryGetValue(owner, out var mine)) return;
            foreach (var co in mine.ToArray()) Finish(co);
        }

        // ---- Invoke (scaled time; also runs while the GameObject is inactive, as in Unity) ----

        sealed class InvokeEntry
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal float Due;
            internal float Rate;
            internal bool Cancelled;
        }

        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (Object.IsNull(owner) || method == null) return;
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Invokes)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
        }

        internal static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                for (int n = 0; n < 100 && !e.Cancelled && Time.time >= e.Due; n++)
                {
                    if (Object.IsNull(e.Owner)) { e.Cancelled = true; break; }
                    if (e.Rate > 0f) e.Due += e.Rate;
                    else e.Cancelled = true;
                    var mi = Messages.TableOf(e.Owner).Find(e.Method, 0);
                    if (mi == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                        e.Cancelled = true;
                        break;
                    }
                    Messages.Call(e.Owner, mi);
                }
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            s_Running.Clear();
            s_ByOwner.Clear();
            s_Invokes.Clear();
        }
    }
}
