// Stand-in for the Unity engine (UnityEngine): Debug, each call writes one line to EngineHost.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // A release build: the game's DebugHelper.Log then prints only forced messages.
        public static bool isDebugBuild => false;

        public static void Log(object message, Object context = null) => EngineHost.Log.WriteLine(message ?? "Null");
        public static void LogWarning(object message, Object context = null) => Log("Warning: " + message);
        public static void LogError(object message, Object context = null) => Log("Error: " + message);

        public static void LogException(Exception exception, Object context = null)
        {
            var at = new System.Diagnostics.StackTrace(exception).GetFrame(0)?.GetMethod();
            Log(exception.GetType().Name + ": " + exception.Message + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
        }

        public static void Break() => Log("Debug.Break");
    }
}
