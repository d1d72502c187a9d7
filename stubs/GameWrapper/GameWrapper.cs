// Stand-in for the game-platform wrapper (Google Play / Game Center): the local player signs in; the cloud
// save mark, achievements and leaderboards are kept in GameWrapper.json under Application.persistentDataPath.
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

        public static event Action OnAvailableSaveFound;
        public static event Action<bool> onPlayerStateChanged;

        public static bool isLoggedIn { get; private set; }

        private class Store
        {
            public string saveTime;
            public int highscore;
            public int kills;
            public Dictionary<string, int> achievements = new Dictionary<string, int>();
        }

        private static string StorePath
        {
            get { return Path.Combine(Application.persistentDataPath, "GameWrapper.json"); }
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

        public static void SaveGameSave()
        {
            Store store = Load();
            store.saveTime = DateTime.UtcNow.ToString("o");
            Save(store);
            PlayerPrefs.SetString(SeenSaveKey, store.saveTime);
        }

        /// <summary>
        /// A cloud save that this install has not made or seen (its local data was lost or is
        /// older) is reported as available.
        /// </summary>
        public static void LoadGameSaves()
        {
            Store store = Load();
            if (store.saveTime == null || PlayerPrefs.GetString(SeenSaveKey) == store.saveTime)
                return;
            PlayerPrefs.SetString(SeenSaveKey, store.saveTime);
            // As the platform does, the answer comes later, on the next frame.
            GameObject go = new GameObject("GameWrapperAnswer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<SaveAnswer>().StartCoroutine(Answer(go));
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
