// Stand-in for the Unity engine (UnityEngine): Debug, each call writes one line to EngineHost.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // A release build by default: the game's DebugHelper.Log then prints only forced messages.
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => EngineHost.Log.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            var at = new System.Diagnostics.StackTrace(exception).GetFrame(0)?.GetMethod();
            Log(exception.GetType().Name + ": " + exception.Message + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
        }

        public static void Break() => Log("Debug.Break");
    }
}
