// Stand-in for Unity's Time, Application, Screen, Cursor, SystemInfo and Display (not the engine): simulated, deterministic state.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaled, s_realtime, s_fixedTime;
        internal static bool s_inFixed;
        static float s_delta, s_unscaledDelta, s_smooth, s_timeScale = 1f, s_fixedDelta = 0.02f;
        static int s_frameCount;

        internal static void Reset()
        {
            s_time = s_unscaled = s_realtime = s_fixedTime = 0;
            s_delta = s_unscaledDelta = s_smooth = 0f;
            s_timeScale = 1f;
            s_fixedDelta = 0.02f;
            s_frameCount = 0;
        }

        internal static void BeginFrame(float step)
        {
            s_frameCount++;
            s_unscaledDelta = step;
            s_delta = step * s_timeScale;
            s_time += s_delta;
            s_unscaled += step;
            s_realtime += step;
            s_smooth = s_frameCount == 1 ? s_delta : s_smooth + (s_delta - s_smooth) * 0.2f;
        }

        public static float deltaTime { get { return s_inFixed ? s_fixedDelta : s_delta; } }
        public static float unscaledDeltaTime { get { return s_inFixed ? fixedUnscaledDeltaTime : s_unscaledDelta; } }
        public static float smoothDeltaTime { get { return s_smooth; } }
        public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
        public static float fixedTime { get { return (float)s_fixedTime; } }
        public static float unscaledTime { get { return (float)s_unscaled; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get { return s_fixedDelta; } set { s_fixedDelta = Math.Max(0.0001f, value); } }
        public static float fixedUnscaledDeltaTime { get { return s_timeScale > 0f ? s_fixedDelta / s_timeScale : s_fixedDelta; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string s_persistent;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static string persistentDataPath
        {
            get
            {
                // Unity's persistentDataPath is read-only. This stub lets a path be set and
                // otherwise falls back to a folder beside the executable.
                var p = s_persistent ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
            set { s_persistent = value; }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// These are fixed values: platform is always WindowsPlayer, version is always "1.0" and
        /// isFocused is always true. Unity reports the running platform, the configured version and
        /// the real window focus.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// This stub lets systemLanguage be set. In Unity it is read-only and comes from the
        /// operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isFocused { get { return true; } }

        public static void Quit() { EngineLoop.RequestQuit(); }
        /// <summary>
        /// The exit code is ignored here. Unity hands it to the process on platforms that support
        /// it.
        /// </summary>
        public static void Quit(int exitCode) { EngineLoop.RequestQuit(); }
        /// <summary>
        /// The stub only logs the address, whereas Unity opens it with the system handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        internal static void Reset() { SetResolution(1920, 1080, FullScreenMode.FullScreenWindow); }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }, new Resolution { width = 2560, height = 1440, refreshRate = 60 } };
            }
        }
        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed); }
        /// <summary>
        /// Width, height and mode change at once, and preferredRefreshRate is ignored. Unity
        /// applies a resolution switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return "Windows 10  (10.0.0) 64bit"; } }
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Windows; } }
    }

    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public static Display main { get { return displays[0]; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
        public void Activate() { }
    }
}
