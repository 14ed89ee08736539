// Stand-in for Unity's engine (UnityEngine): Debug (one line each), Application, QualitySettings, SystemInfo and Ping.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);

        public static void Assert(bool condition)
        {
            if (!condition) LogError("Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) LogError("Assertion failed: " + Text(message));
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
    }

    public static class Application
    {
        /// <summary>
        /// Starts at 60 in this stub, unlike Unity, where the default is -1.
        /// </summary>
        public static int targetFrameRate { get; set; } = 60;
        /// <summary>
        /// Always Android in this stub, whatever the host, unlike Unity, which reports the platform
        /// the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string bundleIdentifier => "com.example.game";
        public static bool isPlaying => true;

        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs (as Unity does on quit) and sets Engine.QuitRequested.</summary>
        public static void Quit()
        {
            Engine.SendToActive(Message.OnApplicationQuit, null);
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device-0001";
        public static string operatingSystem => "Android OS (stand-in)";
    }

    /// <summary>Answers at once with a time of 0.</summary>
    public sealed class Ping
    {
        public Ping(string address) { ip = address; }

        public string ip { get; }
        public bool isDone => true;
        public int time => 0;
    }
}
