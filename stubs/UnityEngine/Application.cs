// Stand-in for Unity's engine (UnityEngine): Application and Screen. OpenURL opens nothing: it records the URL.
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Stand-in only: the last URL given to OpenURL (null after Engine.Reset).</summary>
        public static string LastOpenedUrl { get; private set; }

        /// <summary>Env GAME_APP_VERSION, default 1.0.0.</summary>
        public static string version => Environment.GetEnvironmentVariable("GAME_APP_VERSION") ?? "1.0.0";
        public static string identifier => Environment.GetEnvironmentVariable("GAME_APP_ID") ?? "com.standin.game";
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder of the running program; Resources/ sits in it.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath => Engine.DataFolder;

        public static void OpenURL(string url) => LastOpenedUrl = url;

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and sets Engine.QuitRequested; the process is left running.</summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.OnApplicationQuit();
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        internal static void Reset()
        {
            LastOpenedUrl = null;
            targetFrameRate = -1;
        }
    }

    /// <summary>A 1080x1920 portrait phone screen; SetResolution changes it (Engine.Reset restores it).</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset() => SetResolution(1080, 1920, true);
    }
}
