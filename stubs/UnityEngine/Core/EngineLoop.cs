// Stand-in for the Unity engine: the player loop, run by the host and the tests (stand-in only). Not Unity's code.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        const float DefaultFrameTime = 1f / 30f;

        // Unscaled length of one frame in seconds; each Step advances the clocks by it.
        public static float FrameTime { get; set; } = DefaultFrameTime;

        public static int FrameCount { get; private set; }

        // Raised after the FixedUpdate calls of each fixed step (physics detects triggers here).
        internal static event Action AfterFixedUpdate;

        // Raised after the Update calls of each frame (animators send their clip events here).
        internal static event Action AfterUpdate;

        internal static bool InFrame { get; private set; }

        // One frame: Start, FixedUpdate (one fixed step per frame, none while timeScale is 0),
        // AfterFixedUpdate, WaitForFixedUpdate, Start, Update, AfterUpdate, coroutines, Invoke, LateUpdate,
        // WaitForEndOfFrame, then the deferred Destroy calls.
        public static void Step()
        {
            RuntimeInit.RunBeforeSceneLoad();
            RuntimeInit.RunAfterSceneLoad();
            InFrame = true;
            try
            {
                FrameCount++;
                Time.Advance();
                SceneManager.ProcessAsyncLoads();
                Lifecycle.RunStarts();
                if (Time.timeScale > 0f)
                {
                    Time.s_InFixedStep = true;
                    try
                    {
                        Lifecycle.RunFrameCalls(Lifecycle.FrameCall.FixedUpdate);
                        try { AfterFixedUpdate?.Invoke(); }
                        catch (Exception e) { Debug.LogException(e); }
                        Scheduler.Resume(Scheduler.Pass.Fixed);
                    }
                    finally
                    {
                        Time.s_InFixedStep = false;
                    }
                    Lifecycle.RunStarts();
                }
                Lifecycle.RunFrameCalls(Lifecycle.FrameCall.Update);
                try { AfterUpdate?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
                Scheduler.Resume(Scheduler.Pass.Update);
                Scheduler.RunInvokes();
                Lifecycle.RunFrameCalls(Lifecycle.FrameCall.LateUpdate);
                Scheduler.Resume(Scheduler.Pass.EndOfFrame);
                Lifecycle.ProcessDestroys();
            }
            finally
            {
                InFrame = false;
            }
            SceneManager.ProcessDeferredLoad();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        // Builds objects the way a scene load does: components added inside get Awake and
        // OnEnable only when build returns, after the caller has set their fields.
        public static void Build(Action build)
        {
            Lifecycle.s_BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                Lifecycle.s_BuildDepth--;
            }
            if (Lifecycle.s_BuildDepth == 0) Lifecycle.ActivateAll();
        }

        public static void Quit() => Lifecycle.SendToAll("OnApplicationQuit", null);

        // Destroys every object (OnDisable and OnDestroy are sent) and clears loop, time, scene,
        // Resources and random state, and the order in which objects are found. RuntimeInitializeOnLoadMethod
        // methods do not run again.
        public static void Reset()
        {
            Lifecycle.DestroyEverything();
            Registry.Reset();
            Scheduler.Clear();
            SceneManager.ResetState();
            Resources.ResetState();
            Time.Reset();
            Debug.ResetLogger();
            Random.Reset();
            FrameCount = 0;
            FrameTime = DefaultFrameTime;
            InFrame = false;
        }
    }
}
