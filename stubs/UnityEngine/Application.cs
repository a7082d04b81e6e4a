// Stand-in for the Unity engine (UnityEngine): Application (log event, version, identifier, language, data path, frame rate).
using System;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string version => "1.0.0";
        public static string identifier => "com.armyclash.game";
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static int targetFrameRate { get; set; } = -1;

        internal static void ClearLogHandlers() => logMessageReceived = null;

        static bool raising;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (raising) return; // a handler that logs does not re-enter itself
            raising = true;
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            finally { raising = false; }
        }
    }
}
