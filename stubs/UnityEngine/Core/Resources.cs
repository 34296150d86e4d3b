// Stand-in for the Unity engine: Resources (text files, registered prefabs, blank art), TextAsset, IArtAsset. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Art types (Sprite, AudioClip, Material...) implement this and have a parameterless
    // constructor: Resources.Load gives a blank one, named after the path, for them.
    internal interface IArtAsset
    {
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) : this(text ?? "", Encoding.UTF8.GetBytes(text ?? "")) { }

        internal TextAsset(string text, byte[] bytes)
        {
            m_Text = text;
            m_Bytes = bytes;
        }

        public string text => m_Text;
        public byte[] bytes => m_Bytes;
        public override string ToString() => m_Text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, string> s_Files;

        // Stand-in only: what Load returns for this path. A GameObject becomes a prefab asset (see AsPrefab).
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) AsPrefab(go);
            else if (!Object.IsNull(asset)) asset.m_AssetFlag = true;
            s_Registered[Normalize(path)] = asset;
        }

        // Stand-in only: makes a GameObject hierarchy a prefab asset: it takes no messages (build it
        // inside EngineLoop.Build or a scene builder so that it never wakes), is not found by
        // Find*, survives scene loads, and Instantiate clones it into the scene.
        public static GameObject AsPrefab(GameObject go)
        {
            if (Object.IsNull(go)) return go;
            if (go.transform.parent != null) go.transform.SetParent(null, false);
            go.m_AssetFlag = true;
            return go;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            var key = Normalize(path);
            if (s_Registered.TryGetValue(key, out var reg) && !Object.IsNull(reg))
            {
                if (type.IsInstanceOfType(reg)) return reg;
                if (reg is GameObject rg && typeof(Component).IsAssignableFrom(type)) return rg.GetComponent(type);
            }
            string cacheKey = key + "|" + type.FullName;
            if (s_Loaded.TryGetValue(cacheKey, out var loaded) && !Object.IsNull(loaded)) return loaded;
            Object made = null;
            if (type.IsAssignableFrom(typeof(TextAsset)) && Files().TryGetValue(key, out var file))
                made = new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file));
            else if (typeof(IArtAsset).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            {
                made = (Object)Activator.CreateInstance(type, true);
                made.name = key.Substring(key.LastIndexOf('/') + 1);
            }
            if (made == null) return null;
            made.m_AssetFlag = true;
            s_Loaded[cacheKey] = made;
            return made;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null)) return;
            var keys = new List<string>();
            foreach (var kv in s_Loaded)
                if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
            foreach (var k in keys) s_Loaded.Remove(k);
        }

        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        // Files under <app folder>/Resources, by path without extension.
        static Dictionary<string, string> Files()
        {
            if (s_Files != null) return s_Files;
            s_Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(root)) return s_Files;
            var all = new List<string>(Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories));
            all.Sort(StringComparer.Ordinal);
            foreach (var f in all)
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                var dot = rel.LastIndexOf('.');
                if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
                if (!s_Files.ContainsKey(rel)) s_Files[rel] = f;
            }
            return s_Files;
        }

        internal static void ResetState()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_Files = null;
        }
    }
}
