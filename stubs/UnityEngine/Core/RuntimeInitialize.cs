// Stand-in for the Unity engine: RuntimeInitializeOnLoadMethod and its run before/after the first scene. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This stub has only the two scene-load timings. Unity's enum also has AfterAssembliesLoaded,
    /// BeforeSplashScreen and SubsystemRegistration, which this stub neither defines nor runs.
    /// </summary>
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    internal static class RuntimeInit
    {
        static bool s_BeforeDone, s_AfterDone;
        static List<(MethodInfo method, RuntimeInitializeLoadType type)> s_Methods;

        internal static void RunBeforeSceneLoad()
        {
            if (s_BeforeDone) return;
            s_BeforeDone = true;
            Run(RuntimeInitializeLoadType.BeforeSceneLoad);
        }

        internal static void RunAfterSceneLoad()
        {
            if (s_AfterDone) return;
            s_AfterDone = true;
            Run(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void Run(RuntimeInitializeLoadType type)
        {
            foreach (var (m, t) in Methods())
            {
                if (t != type) continue;
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static bool IsFramework(string name) =>
            name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal) ||
            name == "netstandard" || name == "mscorlib" || name.StartsWith("xunit", StringComparison.Ordinal) ||
            name.StartsWith("testhost", StringComparison.Ordinal);

        static List<(MethodInfo, RuntimeInitializeLoadType)> Methods()
        {
            if (s_Methods != null) return s_Methods;
            // Loaded assemblies and, through their references, the ones not loaded yet.
            var seen = new Dictionary<string, Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var entry = Assembly.GetEntryAssembly();
            if (entry != null) queue.Enqueue(entry);
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                var an = a.GetName().Name ?? "";
                if (a.IsDynamic || IsFramework(an) || seen.ContainsKey(an)) continue;
                seen[an] = a;
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (r.Name == null || IsFramework(r.Name) || seen.ContainsKey(r.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
            }
            var list = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var a in seen.Values.OrderBy(x => x.GetName().Name, StringComparer.Ordinal))
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types.OrderBy(x => x.FullName, StringComparer.Ordinal))
                    foreach (var m in t.GetMethods(flags))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) list.Add((m, attr.loadType));
                    }
            }
            s_Methods = list;
            return list;
        }
    }
}
