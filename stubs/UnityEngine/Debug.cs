// Stand-in for UnityEngine.Debug (Unity engine core): log lines go to the engine's output (standard
// output in the player); drawing calls do nothing, as there is no renderer.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Engine.LogException(exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Engine.Output(type == LogType.Log ? text : type.ToString().ToUpperInvariant() + ": " + text);
            Application.RaiseLog(text, type);
        }
    }
}
