// Stand-in for UnityEngine.Application and Screen (Unity engine core): the platform is this machine's
// (a Linux player) unless the environment variable PLAYER_PLATFORM names another (a test may set it; a
// reset restores it); Quit ends the player's loop.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        private static readonly RuntimePlatform startPlatform =
            Enum.TryParse(Environment.GetEnvironmentVariable("PLAYER_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        static Application() { Engine.OnReset += () => platform = startPlatform; }
        /// <summary>
        /// Settable here, unlike Unity, where the platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = startPlatform;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Unity gives a per-application persistent folder; this stub gives the system temp folder.
        /// </summary>
        public static string persistentDataPath => System.IO.Path.GetTempPath();

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

        internal static void RaiseLog(string text, LogType type)
        {
            logMessageReceived?.Invoke(text, "", type);
            logMessageReceivedThreaded?.Invoke(text, "", type);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
