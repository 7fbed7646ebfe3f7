// Stand-in for the Unity engine: Application (data paths under Engine.DataDirectory; Quit sets Engine.QuitRequested).
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, tvOS = 31
    }

    public static class Application
    {
        /// <summary>
        /// platform is settable here and starts as LinuxPlayer; in Unity it is read-only and
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static string identifier { get; set; } = "com.example.game";
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { return Engine.DataDirectory; } }
        public static string temporaryCachePath
        {
            get { string p = Path.Combine(Engine.DataDirectory, "Cache"); Directory.CreateDirectory(p); return p; }
        }
        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { System.Console.WriteLine("OpenURL: " + url); }
    }
}
