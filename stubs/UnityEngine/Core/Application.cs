// Stand-in for the Unity engine: Application. Not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_PersistentDataPath;

        public static bool isPlaying => true;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        // Settable by the host and the tests (stand-in only); the folder is created when read.
        public static string persistentDataPath
        {
            get
            {
                var p = s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set => s_PersistentDataPath = value;
        }

        // There is no network here.
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;

        // Stand-in choice: the device language is English.
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }
}
