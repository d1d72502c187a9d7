// Stand-in for Unity's engine: Application (data folder from GAME_DATA_DIR, Quit raises OnApplicationQuit).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                // Unity picks a per-platform folder; this stub reads GAME_DATA_DIR, or else uses a
                // fixed folder under the user profile.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cargame");
                return dir;
            }
        }
        public static bool isPlaying { get { return true; } }
        // Host: raised by Quit, after OnApplicationQuit; the host then ends
        public static event Action quitting;

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            EngineLoop.Broadcast("OnApplicationQuit", null);
            if (quitting != null) quitting();
        }

        internal static void Reset()
        {
            quitRequested = false;
            quitting = null;
        }
    }
}
