// Stand-in for the Unity engine: Debug (logs to switchable writers; plain logs are quiet by default).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // Host switches: Writer gets Log/LogWarning (null = quiet), ErrorWriter gets LogError/LogException.
        public static TextWriter Writer;
        public static TextWriter ErrorWriter = Console.Error;

        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Writer?.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Writer?.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { ErrorWriter?.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { ErrorWriter?.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}
