// Stand-in for Unity's Application, RuntimePlatform, Screen, Time and Debug (not the real engine): only the
// members the scripts call. Paths come from settings; the screen is 1920x1080; time follows the real clock.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public static class Application
    {
        // CAMPUS_DATA_DIR, else <working folder>/data; created on first use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CAMPUS_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                }
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir.Replace('\\', '/');
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the host, where Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        // Ends the player loop after the current frame; OnApplicationQuit follows.
        public static void Quit()
        {
            Player.s_QuitRequested = true;
        }

        /// <summary>
        /// Only writes the URL to the player's output in this stub; Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Player.WriteLine("OpenURL " + url);
        }
    }

    /// <summary>
    /// Fixed at 1920x1080 and never changed in this stub, where Unity reports the current window or
    /// display size.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
    }

    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        internal static double RealNow { get { return s_Clock.Elapsed.TotalSeconds; } }
    }

    // Log lines go to the player's output.
    public static class Debug
    {
        public static void Log(object message)
        {
            Player.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Player.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Player.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Player.WriteLine("Exception: " + exception);
        }
    }
}
