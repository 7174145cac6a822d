// Stand-in for Unity's engine (UnityEngine): Debug. Errors and exceptions go to stderr; Log/LogWarning go to stdout only when GAME_LOG=1.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        private static bool s_Verbose;

        static Debug() => ReadSettings();

        internal static void ReadSettings() => s_Verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";

        public static bool isDebugBuild => true;

        private static void Write(LogType type, string message, string stackTrace = "")
        {
            bool error = type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
            if (error)
            {
                Engine.LoggedErrors.Add(message);
                Console.Error.WriteLine(stackTrace.Length > 0 ? $"[{type}] {message}\n{stackTrace}" : $"[{type}] {message}");
            }
            else if (s_Verbose)
            {
                Console.Out.WriteLine($"[{type}] {message}");
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        private static string Str(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => Write(LogType.Log, Str(message));
        public static void Log(object message, Object context) => Write(LogType.Log, Str(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Str(message));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Str(message));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message)); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args)); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }
}
