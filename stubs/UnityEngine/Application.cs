// Stand-in for the engine's UnityEngine.Application, Screen, SystemInfo and RuntimePlatform: a desktop
// (Windows-player role) application with a fixed screen.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, WP8Player = 20, XboxOne = 27
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>Ends in "Assets" as in the editor layout (the game cuts that off): next to the program.</summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/'); } }
        public static int targetFrameRate { get; set; } = -1;
        public static int levelCount { get { return 1; } }
        public static string loadedLevelName { get; private set; } = "Main";
        public static void LoadLevel(int index) { EngineLoop.UnloadScene(); }
        public static void LoadLevel(string name) { loadedLevelName = name; EngineLoop.UnloadScene(); }
        public static void Quit() { EngineLoop.QuitApplication(); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id of this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
