// Stand-in for Unity's engine (UnityEngine): Application, Screen, SystemInfo, Handheld. OpenURL opens nothing: it records the URL.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34, Ukrainian = 37, Unknown = 42 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Stand-in only: the last URL given to OpenURL (null after Engine.Reset).</summary>
        public static string LastOpenedUrl { get; private set; }

        public static string version => Environment.GetEnvironmentVariable("GAME_APP_VERSION") ?? "1.0.0";
        public static string identifier => Environment.GetEnvironmentVariable("GAME_APP_ID") ?? "com.standin.game";
        public static string productName => "Game";
        public static string companyName => "StandIn";
        public static string unityVersion => "2019.4.0f1";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>The folder of the running program; Resources/ sits in it.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath => Engine.DataFolder;
        public static string temporaryCachePath => Path.Combine(Engine.DataFolder, "cache");

        public static void OpenURL(string url) => LastOpenedUrl = url;

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and sets Engine.QuitRequested; the process is left running.</summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.OnApplicationQuit();
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        public static void Quit(int exitCode) => Quit();

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void Reset()
        {
            LastOpenedUrl = null;
            targetFrameRate = -1;
            logMessageReceived = null;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 420f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Rect safeArea => new Rect(0f, 0f, width, height);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() => SetResolution(1080, 1920, true);
    }

    public static class SystemInfo
    {
        /// <summary>Stable per data folder: env GAME_DEVICE_ID, else an id kept in device-id.txt there.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                string file = Path.Combine(Engine.DataFolder, "device-id.txt");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Engine.DataFolder);
                File.WriteAllText(file, id);
                return id;
            }
        }

        public static string deviceModel => "StandIn Device";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static int systemMemorySize => 4096;
        public static int processorCount => Environment.ProcessorCount;
        public static string graphicsDeviceName => "StandIn";
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
