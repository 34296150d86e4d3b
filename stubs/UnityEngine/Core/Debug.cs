// Stand-in for the Unity engine: Debug logging to the console (honours unityLogger.logEnabled). Not Unity's code.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Debug
    {
        sealed class ConsoleLogger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly ConsoleLogger s_Logger = new ConsoleLogger();

        public static ILogger unityLogger => s_Logger;

        static void Write(string prefix, object message)
        {
            if (!s_Logger.logEnabled) return;
            Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);

        /// <summary>
        /// These draw nothing in this stub, unlike Unity, which shows the line in the Scene view;
        /// the log methods above also ignore their context argument.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

        internal static void ResetLogger() => s_Logger.logEnabled = true;
    }
}
