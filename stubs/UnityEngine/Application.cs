// Stand-in for UnityEngine's Application and Resources (Unity 4): scene loading, quit, URLs, platform, data path, prefab loading.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            int i = EngineHost.SceneIndex(name);
            if (EngineHost.CheckLevel(i, name)) EngineHost.LoadLevel(i);
        }

        public static void LoadLevel(int index)
        {
            if (EngineHost.CheckLevel(index, "")) EngineHost.LoadLevel(index);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            int i = EngineHost.SceneIndex(name);
            if (EngineHost.CheckLevel(i, name)) return EngineHost.LoadLevelAsync(i);
            return new AsyncOperation { isDone = true };
        }

        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>
        /// This only prints the address; Unity opens it in the system's default browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// This is always LinuxPlayer on any host; Unity reports the platform the player really
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // GAME_DATA_PATH, else ~/.local/share/game-data; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.LoadPrefab(path); }
    }
}
