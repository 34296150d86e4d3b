// Stand-in for the Unity engine: SceneManager, AsyncOperation. Scenes are builders the host
// registers (stand-in only). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Run;
        internal int m_StartFrame;
        bool m_Done;
        float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_Done;
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;

        // As in Unity, a handler added after the operation finished is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_Done) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        // Returns true when the operation has finished.
        internal bool Tick()
        {
            if (!allowSceneActivation)
            {
                m_Progress = 0.9f;
                return false;
            }
            m_Run?.Invoke();
            m_Done = true;
            m_Progress = 1f;
            var handlers = m_Completed;
            m_Completed = null;
            try { handlers?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        // Raised when a scene has loaded: after its objects' Awake and OnEnable, before Start.
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        sealed class Entry
        {
            internal string Name;
            internal Action Build;
        }

        static readonly Dictionary<int, Entry> s_Scenes = new Dictionary<int, Entry>();
        static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
        static Entry s_Deferred;

        // Stand-in only: the host says what a scene holds by giving code that builds it.
        public static void Register(int buildIndex, string name, Action build)
        {
            s_Scenes[buildIndex] = new Entry { Name = name, Build = build };
        }

        static Entry Find(int index)
        {
            if (s_Scenes.TryGetValue(index, out var e)) return e;
            Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        static Entry Find(string name)
        {
            foreach (var e in s_Scenes.Values)
                if (e.Name == name || (name != null && name.EndsWith("/" + e.Name + ".unity", StringComparison.Ordinal))) return e;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        // Called during a frame, the load happens when the frame ends (Unity loads on the next
        // frame); called between frames, at once.
        public static void LoadScene(int sceneBuildIndex) => Load(Find(sceneBuildIndex));
        public static void LoadScene(string sceneName) => Load(Find(sceneName));

        static void Load(Entry e)
        {
            if (e == null) return;
            if (EngineLoop.InFrame) s_Deferred = e;
            else DoLoad(e);
        }

        // Completes at the start of the next frame (if allowSceneActivation is on).
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadAsync(Find(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadAsync(Find(sceneName));

        static AsyncOperation LoadAsync(Entry e)
        {
            if (e == null) return null;
            var op = new AsyncOperation { m_Run = () => DoLoad(e), m_StartFrame = EngineLoop.FrameCount };
            s_Async.Add(op);
            return op;
        }

        static void DoLoad(Entry e)
        {
            RuntimeInit.RunBeforeSceneLoad();
            Lifecycle.DestroySceneObjects();
            EngineLoop.Build(e.Build);
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
            RuntimeInit.RunAfterSceneLoad();
        }

        internal static void ProcessAsyncLoads()
        {
            if (s_Async.Count == 0) return;
            foreach (var op in s_Async.ToArray())
                if (op.m_StartFrame < EngineLoop.FrameCount && op.Tick()) s_Async.Remove(op);
        }

        internal static void ProcessDeferredLoad()
        {
            var e = s_Deferred;
            s_Deferred = null;
            if (e != null) DoLoad(e);
        }

        internal static void ResetState()
        {
            s_Scenes.Clear();
            s_Async.Clear();
            s_Deferred = null;
        }
    }
}
