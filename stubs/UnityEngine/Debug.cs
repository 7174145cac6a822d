// Stand-in for Unity's engine (UnityEngine): Debug. Errors and exceptions go to stderr (and Engine.LoggedErrors); Log and
// LogWarning go to stdout only when env GAME_LOG=1.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static bool s_Verbose;

        static Debug() => ReadSettings();

        internal static void ReadSettings() => s_Verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";

        private static void Write(string kind, string message)
        {
            if (s_Verbose) Console.Out.WriteLine($"[{kind}] {message}");
        }

        private static void WriteError(string kind, string message, string stackTrace)
        {
            Engine.LoggedErrors.Add(message);
            Console.Error.WriteLine(stackTrace.Length > 0 ? $"[{kind}] {message}\n{stackTrace}" : $"[{kind}] {message}");
        }

        private static string Str(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => Write("Log", Str(message));
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", Str(message));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        /// <summary>
        /// LogError passes an empty stack trace, so only the message line goes to stderr, unlike
        /// Unity, which records the caller's stack trace with an error.
        /// </summary>
        public static void LogError(object message) => WriteError("Error", Str(message), "");
        public static void LogException(Exception exception) => WriteError("Exception", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }
}
