// Stand-in for the Unity engine: message lookup by name and the life of objects (Awake, OnEnable,
// Start, OnDisable, OnDestroy, destroy queue). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Message methods of one behaviour type, found by name at any access level up the class chain.
    internal sealed class MessageTable
    {
        static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();

        readonly Type m_Type;
        readonly Dictionary<(string, int), MethodInfo> m_ByName = new Dictionary<(string, int), MethodInfo>();
        readonly Dictionary<string, (MethodInfo one, Type param, MethodInfo none)> m_Sendable = new Dictionary<string, (MethodInfo, Type, MethodInfo)>();
        internal readonly MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;

        MessageTable(Type t)
        {
            m_Type = t;
            Awake = Find("Awake", 0);
            OnEnable = Find("OnEnable", 0);
            Start = Find("Start", 0);
            FixedUpdate = Find("FixedUpdate", 0);
            Update = Find("Update", 0);
            LateUpdate = Find("LateUpdate", 0);
            OnDisable = Find("OnDisable", 0);
            OnDestroy = Find("OnDestroy", 0);
        }

        internal static MessageTable For(Type t)
        {
            if (!s_Tables.TryGetValue(t, out var table))
            {
                table = new MessageTable(t);
                s_Tables.Add(t, table);
            }
            return table;
        }

        internal MethodInfo Find(string name, int paramCount)
        {
            var key = (name, paramCount);
            if (m_ByName.TryGetValue(key, out var mi)) return mi;
            mi = Search(name, paramCount);
            m_ByName[key] = mi;
            return mi;
        }

        // For SendMessage-like calls: the one-parameter form (and its parameter type) and the
        // parameterless form.
        internal (MethodInfo one, Type param, MethodInfo none) Sendable(string name)
        {
            if (!m_Sendable.TryGetValue(name, out var r))
            {
                var one = Search(name, 1);
                r = (one, one?.GetParameters()[0].ParameterType, Search(name, 0));
                m_Sendable[name] = r;
            }
            return r;
        }

        MethodInfo Search(string name, int paramCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = m_Type; t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) return m;
            return null;
        }
    }

    internal static class Messages
    {
        internal static void Call(Behaviour b, MethodInfo mi)
        {
            if (mi == null) return;
            Invoke(b, mi, null);
        }

        // Calls the named message with arg, or without it if the method takes no parameter.
        internal static void Send(Behaviour b, string method, object arg)
        {
            var (one, param, none) = TableOf(b).Sendable(method);
            if (one != null && (arg == null ? !param.IsValueType : param.IsInstanceOfType(arg))) Invoke(b, one, new[] { arg });
            else if (none != null) Invoke(b, none, null);
        }

        internal static MessageTable TableOf(Behaviour b) => b.m_Table ?? (b.m_Table = MessageTable.For(b.GetType()));

        // Game script exceptions are logged and the loop goes on, as in Unity. A message that
        // returns IEnumerator runs as a coroutine.
        static void Invoke(Behaviour b, MethodInfo mi, object[] args)
        {
            object result;
            try
            {
                result = mi.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, b);
                return;
            }
            catch (Exception e)
            {
                Debug.LogException(e, b);
                return;
            }
            // Here every message that returns IEnumerator is run as a coroutine. That includes
            // Awake, OnEnable, and Update, which reaches this through MakeFrameCall and so would
            // start a new coroutine every frame. Unity runs Start this way but does not run Awake
            // or Update as coroutines.
            if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        internal static Action MakeFrameCall(Behaviour b, MethodInfo mi)
        {
            if (mi == null) return null;
            if (mi.ReturnType == typeof(void)) return (Action)mi.CreateDelegate(typeof(Action), b);
            return () => Call(b, mi);
        }

        internal static void RunFrameCall(Behaviour b, Action fn)
        {
            try { fn(); }
            catch (Exception e) { Debug.LogException(e, b); }
        }
    }

    internal static class Lifecycle
    {
        internal static GameObject s_Constructing;
        internal static int s_BuildDepth;
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        static readonly List<(Object obj, float due)> s_PendingDestroy = new List<(Object, float)>();

        internal static Component CreateComponent(GameObject go, Type t)
        {
            var prev = s_Constructing;
            s_Constructing = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                // As Unity does, a script whose only constructor has optional parameters is made too.
                var ctor = Array.Find(t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                    k => Array.TrueForAll(k.GetParameters(), p => p.IsOptional));
                if (ctor == null) throw;
                c = (Component)ctor.Invoke(Array.ConvertAll(ctor.GetParameters(), p => p.DefaultValue));
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                s_Constructing = prev;
            }
            c.m_GameObject = go;
            Cloner.FillSerializedDefaults(c);
            if (c is Behaviour b) s_Behaviours.Add(b);
            return c;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b) Activate(b);
        }

        // Awake (once) and OnEnable for a behaviour whose GameObject is active in the hierarchy.
        internal static void Activate(Behaviour b)
        {
            if (b.m_Destroyed || s_BuildDepth > 0 || b.IsAsset) return;
            var go = b.m_GameObject;
            if (go == null || !go.activeInHierarchy) return;
            var table = Messages.TableOf(b);
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Call(b, table.Awake);
                if (b.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (b.m_Enabled && !b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = true;
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
                Messages.Call(b, table.OnEnable);
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Messages.Call(b, Messages.TableOf(b).OnDisable);
            }
            if (b is MonoBehaviour mb) Scheduler.StopAll(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed) return;
            if (b.m_Enabled) Activate(b);
            else if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Messages.Call(b, Messages.TableOf(b).OnDisable);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.IsAsset) return;
            var gos = new List<GameObject>();
            CollectActiveSelf(go, gos);
            foreach (var g in gos)
                foreach (var c in g.m_Components.ToArray())
                    if (c is Behaviour b && !b.m_Destroyed)
                    {
                        if (active) Activate(b);
                        else Deactivate(b);
                    }
        }

        // The GameObject and every descendant whose own active flag is on (those that change).
        static void CollectActiveSelf(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children)
                if (ch.m_GameObject.m_ActiveSelf) CollectActiveSelf(ch.m_GameObject, into);
        }

        static void CollectAll(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children) CollectAll(ch.m_GameObject, into);
        }

        // After a build scope (scene builder, EngineLoop.Build): Awake and OnEnable for everything built.
        internal static void ActivateAll()
        {
            foreach (var b in s_Behaviours.ToArray()) Activate(b);
        }

        // ---- Start and the frame calls ----

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 16 && s_StartQueue.Count > 0; pass++)
            {
                var queue = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (var b in queue)
                {
                    b.m_StartQueued = false;
                    if (b.m_Destroyed || b.m_Started || !b.m_OnEnableCalled || b.IsAsset) continue;
                    b.m_Started = true;
                    Messages.Call(b, Messages.TableOf(b).Start);
                }
            }
        }

        internal enum FrameCall { FixedUpdate, Update, LateUpdate }

        internal static void RunFrameCalls(FrameCall which)
        {
            s_Behaviours.RemoveAll(x => x.m_Destroyed);
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Started || !b.m_OnEnableCalled || !b.m_Enabled || b.IsAsset) continue;
                var table = Messages.TableOf(b);
                Action fn;
                switch (which)
                {
                    case FrameCall.FixedUpdate:
                        if (table.FixedUpdate == null) continue;
                        fn = b.m_FixedUpdateFn ?? (b.m_FixedUpdateFn = Messages.MakeFrameCall(b, table.FixedUpdate));
                        break;
                    case FrameCall.Update:
                        if (table.Update == null) continue;
                        fn = b.m_UpdateFn ?? (b.m_UpdateFn = Messages.MakeFrameCall(b, table.Update));
                        break;
                    default:
                        if (table.LateUpdate == null) continue;
                        fn = b.m_LateUpdateFn ?? (b.m_LateUpdateFn = Messages.MakeFrameCall(b, table.LateUpdate));
                        break;
                }
                Messages.RunFrameCall(b, fn);
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken && !b.IsAsset)
                    Messages.Send(b, message, arg);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            float due = t > 0f ? Time.time + t : float.NegativeInfinity;
            s_PendingDestroy.Add((obj, due));
        }

        internal static void ProcessDestroys()
        {
            for (int pass = 0; pass < 16 && s_PendingDestroy.Count > 0; pass++)
            {
                var now = Time.time;
                var due = new List<Object>();
                for (int i = 0; i < s_PendingDestroy.Count; i++)
                {
                    var p = s_PendingDestroy[i];
                    if (Object.IsNull(p.obj)) { s_PendingDestroy.RemoveAt(i--); continue; }
                    if (p.due <= now) { due.Add(p.obj); s_PendingDestroy.RemoveAt(i--); }
                }
                if (due.Count == 0) break;
                foreach (var o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.DestroyInternal();
                    break;
            }
        }

        static readonly HashSet<GameObject> s_Destroying = new HashSet<GameObject>();

        static void DestroyGameObject(GameObject go)
        {
            if (!s_Destroying.Add(go)) return;
            try
            {
                var gos = new List<GameObject>();
                CollectAll(go, gos);
                bool messages = !go.IsAsset;
                if (messages)
                {
                    foreach (var g in gos)
                        foreach (var c in g.m_Components.ToArray())
                            if (c is Behaviour b && !b.m_Destroyed) Deactivate(b);
                    foreach (var g in gos)
                        foreach (var c in g.m_Components.ToArray())
                            if (c is Behaviour b && !b.m_Destroyed && b.m_Awoken)
                                Messages.Call(b, Messages.TableOf(b).OnDestroy);
                }
                var t = go.m_Transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                }
                // Children created or moved under it during OnDestroy go too.
                gos.Clear();
                CollectAll(go, gos);
                foreach (var g in gos)
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
                        c.DestroyInternal();
                    }
                    g.DestroyInternal();
                }
            }
            finally
            {
                s_Destroying.Remove(go);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && !c.IsAsset)
            {
                Deactivate(b);
                if (b.m_Awoken && !b.m_Destroyed) Messages.Call(b, Messages.TableOf(b).OnDestroy);
            }
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            c.m_GameObject?.m_Components.Remove(c);
            c.DestroyInternal();
        }

        // Roots that a scene load removes: not kept with DontDestroyOnLoad, not prefab assets.
        internal static void DestroySceneObjects()
        {
            foreach (var go in Registry.Live<GameObject>())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    DestroyGameObject(go);
        }

        // GameObjects (prefab assets too) and their components go; plain assets (materials, text,
        // sprites...) that game statics may hold stay valid.
        internal static void DestroyEverything()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var roots = Registry.Live<GameObject>().FindAll(g => !g.m_Destroyed && g.m_Transform.m_Parent == null);
                if (roots.Count == 0) break;
                foreach (var go in roots) DestroyGameObject(go);
            }
            foreach (var o in Registry.All())
                if (o is GameObject || o is Component) o.DestroyInternal();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_PendingDestroy.Clear();
            s_BuildDepth = 0;
        }
    }
}
