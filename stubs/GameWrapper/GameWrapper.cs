// Stand-in for the game-platform wrapper (Google Play / Game Center): the local player signs in; achievements
// and leaderboards are kept in GameWrapper.json under Application.persistentDataPath; the cloud save is a copy
// of the game's saved progress in the folder named by GAME_CLOUD_DIR, else ~/.local/share/cargame-cloud.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace GameWrapperPlatform
{
    public static class GameWrapper
    {
        // The time of the last cloud save this install made or saw.
        private const string SeenSaveKey = "GameWrapper.SeenSave";
        // The game's saved progress, as the platform is handed it.
        private const string ProgressFile = "ProgressCokies.json";

        // The cloud save fetched at the start, which Load puts in place.
        private static string fetchedSave;

        public static event Action OnAvailableSaveFound;
        public static event Action<bool> onPlayerStateChanged;

        public static bool isLoggedIn { get; private set; }

        private class Store
        {
            public int highscore;
            public int kills;
            public Dictionary<string, int> achievements = new Dictionary<string, int>();
        }

        private static string StorePath
        {
            get { return Path.Combine(Application.persistentDataPath, "GameWrapper.json"); }
        }

        private static string CloudPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cargame-cloud");
                return Path.Combine(dir, ProgressFile);
            }
        }

        private static string LocalPath
        {
            get { return Path.Combine(Application.persistentDataPath, ProgressFile); }
        }

        private static string SaveTime
        {
            get { return File.GetLastWriteTimeUtc(CloudPath).ToString("o"); }
        }

        private static Store Load()
        {
            return File.Exists(StorePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(StorePath)) : new Store();
        }

        private static void Save(Store store)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(store));
        }

        public static void Init()
        {
            isLoggedIn = true;
            Debug.Log("GameWrapper: local player signed in");
            if (onPlayerStateChanged != null)
                onPlayerStateChanged(true);
        }

        /// <summary>
        /// Copies the game's saved progress to the cloud, and again as the game quits, when it has
        /// written its last progress.
        /// </summary>
        public static void SaveGameSave()
        {
            Upload();
            Application.quitting -= Upload;
            Application.quitting += Upload;
        }

        private static void Upload()
        {
            if (!File.Exists(LocalPath))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(CloudPath));
            File.Copy(LocalPath, CloudPath, true);
            PlayerPrefs.SetString(SeenSaveKey, SaveTime);
        }

        /// <summary>
        /// Fetches the cloud save. One that this install has not made or seen and that differs from
        /// the local progress is kept and reported as available.
        /// </summary>
        public static void LoadGameSaves()
        {
            fetchedSave = null;
            if (!File.Exists(CloudPath) || PlayerPrefs.GetString(SeenSaveKey) == SaveTime)
                return;
            PlayerPrefs.SetString(SeenSaveKey, SaveTime);
            string save = File.ReadAllText(CloudPath);
            if (File.Exists(LocalPath) && File.ReadAllText(LocalPath) == save)
                return;
            fetchedSave = save;
            // As the platform does, the answer comes later, on the next frame.
            GameObject go = new GameObject("GameWrapperAnswer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<SaveAnswer>().StartCoroutine(Answer(go));
        }

        /// <summary>
        /// Puts the cloud save fetched at the start in place of the local progress.
        /// </summary>
        public static void RestoreFetchedSave()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(LocalPath, fetchedSave);
        }

        private static System.Collections.IEnumerator Answer(GameObject go)
        {
            yield return null;
            UnityEngine.Object.Destroy(go);
            if (OnAvailableSaveFound != null)
                OnAvailableSaveFound();
        }

        private class SaveAnswer : MonoBehaviour
        {
        }

        /// <summary>
        /// Takes the game's achievement item and records its name and currentCount.
        /// </summary>
        public static void CheckAchievementForCompletion(object achievement)
        {
            Type type = achievement.GetType();
            string name = (string)type.GetField("name").GetValue(achievement);
            Store store = Load();
            store.achievements[name] = (int)type.GetField("currentCount").GetValue(achievement);
            Save(store);
        }

        public static void AchievementsShow()
        {
            foreach (KeyValuePair<string, int> pair in Load().achievements)
                Debug.Log("GameWrapper achievement " + pair.Key + ": " + pair.Value);
        }

        public static void LeaderboardHighscoresShow()
        {
            Store store = Load();
            Debug.Log("GameWrapper leaderboards: high score " + store.highscore + ", kills " + store.kills);
        }

        public static void LeaderboardHighscoreSubmit(int score)
        {
            Store store = Load();
            store.highscore = Math.Max(store.highscore, score);
            Save(store);
        }

        public static void LeaderboardKillsSubmit(int kills)
        {
            Store store = Load();
            store.kills = Math.Max(store.kills, kills);
            Save(store);
        }
    }
}
