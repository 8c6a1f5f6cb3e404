// Stand-in for the Unity engine's Application: a desktop player by default (the host may switch
// platform and editor mode); the product name is PRODUCT_NAME from the environment, else "Game";
// OpenURL is recorded and printed, Quit asks the host loop to end; logMessageReceived hears what
// Debug logs.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        internal static bool persistentDataPathSet;

        public static bool isEditor { get; internal set; }
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        // The name the build is made under.
        public static string productName => System.Environment.GetEnvironmentVariable("PRODUCT_NAME") ?? "Game";
        public static string identifier => "com.DefaultCompany.Game";
        public static int targetFrameRate { get; set; } = -1;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // The host's folder; until it sets one, a scratch folder (and PlayerPrefs are not kept).
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "persistent-" + System.Environment.ProcessId);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            internal set
            {
                dataPath = value;
                persistentDataPathSet = true;
            }
        }

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            System.Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
