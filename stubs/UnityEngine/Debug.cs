// Stand-in for the Unity engine (UnityEngine): Debug (one line per message on standard output, raising Application.logMessageReceived).
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) =>
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        /// <summary>
        /// Empty here; Unity draws the line in the Scene view for one frame.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = type == LogType.Error ? new System.Diagnostics.StackTrace(2, true).ToString() : "";
            Emit(type, text, stack);
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.Out.WriteLine(prefix + condition.Replace("\r", "").Replace("\n", " \\n "));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
