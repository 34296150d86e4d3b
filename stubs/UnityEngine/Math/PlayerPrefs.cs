// Stand-in for the Unity engine: PlayerPrefs, kept in one JSON file under Application.persistentDataPath. Not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_LoadedFrom;

        /// <summary>
        /// Unity keeps prefs in a platform store, such as the registry on Windows or a plist on
        /// macOS, rather than a JSON file under persistentDataPath.
        /// </summary>
        static string FilePath(string dir) => string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);

        // Re-reads the file whenever persistentDataPath has changed since the last access.
        static Store Current()
        {
            string dir = Application.persistentDataPath;
            if (s_Store != null && dir == s_LoadedFrom) return s_Store;
            s_LoadedFrom = dir;
            s_Store = null;
            string path = FilePath(dir);
            if (path != null && File.Exists(path))
            {
                try { s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_Json); }
                catch (JsonException) { s_Store = null; }
            }
            s_Store ??= new Store();
            s_Store.Ints ??= new Dictionary<string, int>();
            s_Store.Floats ??= new Dictionary<string, float>();
            s_Store.Strings ??= new Dictionary<string, string>();
            return s_Store;
        }

        static void Write()
        {
            string path = FilePath(s_LoadedFrom);
            if (path == null || s_Store == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(s_Store, s_Json));
        }

        static void Put<T>(string key, T value, Dictionary<string, T> into)
        {
            Store s = Current();
            s.Ints.Remove(key); s.Floats.Remove(key); s.Strings.Remove(key);
            into[key] = value;
            // Every Set call rewrites the whole file at once. Unity holds changes in memory and
            // writes them to disk only on Save or when the application quits.
            Write();
        }

        public static void SetInt(string key, int value) { lock (s_Lock) Put(key, value, Current().Ints); }
        public static void SetFloat(string key, float value) { lock (s_Lock) Put(key, value, Current().Floats); }
        public static void SetString(string key, string value) { lock (s_Lock) Put(key, value ?? "", Current().Strings); }

        public static int GetInt(string key, int defaultValue = 0) { lock (s_Lock) return Current().Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { lock (s_Lock) return Current().Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (s_Lock) return Current().Strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            lock (s_Lock) { Store s = Current(); return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key); }
        }
        public static void Save() { lock (s_Lock) { Current(); Write(); } }
    }
}
