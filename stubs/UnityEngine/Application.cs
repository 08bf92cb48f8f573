// Stand-in for UnityEngine.Application, Screen, Debug and Input (paths, platform and input are settable by tests and host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, WP8Player = 20
    }
    public enum SystemLanguage { Chinese = 6, English = 10 }
    public enum ScreenOrientation { Portrait = 1 }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application {
        static string data;
        static string streaming;
        public static string dataPath {
            get => data ??= Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            set => data = value;
        }
        public static string streamingAssetsPath { get => streaming ?? dataPath + "/StreamingAssets"; set => streaming = value; }
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game");
        public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "Game");
        /// <summary>
        /// This and systemLanguage start at fixed values whatever the host is, where Unity reports
        /// the platform and OS language actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Unity reads this from the player settings; here it is the assembly's informational
        /// version cut at the first '+', so "1.4.0+abc" gives "1.4.0".
        /// </summary>
        public static string version { get; set; } =
            typeof(Application).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion.Split('+')[0];
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        // Stand-in only: set when Quit was called.
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; }
        // Stand-in only: the URLs OpenURL was asked to open (nothing is opened).
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1080 by 1920 until set, where Unity reports the real screen or window size.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Debug {
        public static void Log(object message) => Console.Out.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.Out.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Out.WriteLine("[Error] " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Console.Out.WriteLine("[Exception] " + e);
    }

    public enum TouchPhase { Began }
    public struct Touch {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { Escape = 27, A = 97 }

    // Tests set the state; the "down" sets and touches clear after each Engine.Step.
    public static class Input {
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseDown = new HashSet<int>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static bool GetKey(KeyCode k) => keysHeld.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetMouseButtonDown(int b) => mouseDown.Contains(b);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int i) => touches[i];
        internal static void EndFrame() { keysDown.Clear(); mouseDown.Clear(); touches.Clear(); }
        internal static void Reset() { EndFrame(); keysHeld.Clear(); }
    }
}
