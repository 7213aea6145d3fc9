// Stand-in for UnityEngine.Input, Time, Application, Screen and Debug: input comes from
// Engine.Click/Key for one frame, time from Engine.Step, the screen is 1080x1920, the platform is
// not Android, and Debug writes to standard error.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 can ever report a press here; Unity also reports the right and middle
        /// buttons (1 and 2).
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Time
    {
        internal static double time64;

        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Debug
    {
        static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + (message ?? "Null"));

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }
}
