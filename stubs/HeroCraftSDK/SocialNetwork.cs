// Stand-in for the HeroCraft SDK social networks: the local player logs in; scores, data, achievements and
// posts are kept in HeroCraftSocial.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using HeroCraftSDK.Extern.DataTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace HeroCraftSDK.API
{
    public static class SocialNetwork
    {
        public class SNUser
        {
            public string id;
            public string login;
            public string name;
            public string usefulName;
            public string avatarUrl;
            public string birthday;
            public string email;
            public string gender;
            public string phoneNumber;
            public int scores;
            public int subNetworkTypeId;
            public string yourCraftId;
        }

        public class Score
        {
            public string Name;
            public int Position;
            public bool User;
        }

        public delegate void TagAndStateDelegate(ErrorCodes error, byte[] tag);
        public delegate void FriendListDelegate(ErrorCodes error, SNUser[] friends, byte[] tag);
        public delegate void SocialDataDelegate(ErrorCodes error, Dictionary<string, byte[]> data, byte[] tag);
        public delegate void SubmitScoresDelegate(ErrorCodes error, int global, int month, int week, byte[] tag);
        public delegate void ScoresDelegate(ErrorCodes error, Score[] scores, byte[] tag);
        public delegate void SyncAchievementsDelegate(ErrorCodes error, Dictionary<int, int> data, byte[] tag);
        public delegate void MoreGamesDelegate(ErrorCodes error);

        private const string LocalId = "local";
        private const string LocalName = "Player";

        private static TagAndStateDelegate loginCB, logoutCB, publishCB, submitDataCB, showAchievementsCB, inviteCB;
        private static FriendListDelegate friendListCB;
        private static SocialDataDelegate getDataCB;
        private static SubmitScoresDelegate submitScoresCB;
        private static ScoresDelegate getScoresCB;
        private static SyncAchievementsDelegate syncAchievementsCB;
        private static MoreGamesDelegate moreGamesCB;

        private class Store
        {
            public List<SocialNetworks> logined = new List<SocialNetworks>();
            public Dictionary<int, int> scores = new Dictionary<int, int>();
            public Dictionary<string, Dictionary<string, byte[]>> data = new Dictionary<string, Dictionary<string, byte[]>>();
            public Dictionary<int, int> achievements = new Dictionary<int, int>();
            public List<string> posts = new List<string>();
        }

        private static string StorePath
        {
            get { return Path.Combine(Application.persistentDataPath, "HeroCraftSocial.json"); }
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

        private static ErrorCodes State(SocialNetworks network)
        {
            return Logined(network) ? ErrorCodes.Success : ErrorCodes.NotLogined;
        }

        private static void Answer(TagAndStateDelegate cb, ErrorCodes error, byte[] tag)
        {
            if (cb != null)
                cb(error, tag);
        }

        public static void SetLoginCB(TagAndStateDelegate cb) { loginCB = cb; }
        public static void SetLogoutCB(TagAndStateDelegate cb) { logoutCB = cb; }
        public static void SetPublishCB(TagAndStateDelegate cb) { publishCB = cb; }
        public static void SetSubmitDataCB(TagAndStateDelegate cb) { submitDataCB = cb; }
        public static void SetShowAchievementsCB(TagAndStateDelegate cb) { showAchievementsCB = cb; }
        public static void SetInviteCB(TagAndStateDelegate cb) { inviteCB = cb; }
        public static void SetFriendListCB(FriendListDelegate cb) { friendListCB = cb; }
        public static void SetGetDataCB(SocialDataDelegate cb) { getDataCB = cb; }
        public static void SetSubmitScoresCB(SubmitScoresDelegate cb) { submitScoresCB = cb; }
        public static void SetGetScoresCB(ScoresDelegate cb) { getScoresCB = cb; }
        public static void SetSyncAchievementsCB(SyncAchievementsDelegate cb) { syncAchievementsCB = cb; }
        public static void SetMoreGamesCB(MoreGamesDelegate cb) { moreGamesCB = cb; }

        public static bool NetworkSupported(SocialNetworks network)
        {
            return true;
        }

        public static string Name(SocialNetworks network)
        {
            return network.ToString();
        }

        public static bool Logined(SocialNetworks network)
        {
            return Load().logined.Contains(network);
        }

        public static void Login(SocialNetworks network, byte[] tag)
        {
            Store store = Load();
            if (!store.logined.Contains(network))
                store.logined.Add(network);
            Save(store);
            Answer(loginCB, ErrorCodes.Success, tag);
        }

        public static void Logout(SocialNetworks network, byte[] tag)
        {
            Store store = Load();
            store.logined.Remove(network);
            Save(store);
            Answer(logoutCB, ErrorCodes.Success, tag);
        }

        /// <summary>
        /// The local player when logged in (index -1), else null.
        /// </summary>
        public static SNUser GetUserInfo(SocialNetworks network, int index)
        {
            if (!Logined(network))
                return null;
            int best;
            Load().scores.TryGetValue(0, out best);
            return new SNUser { id = LocalId, login = LocalName, name = LocalName, usefulName = LocalName, scores = best };
        }

        public static void Publish(SocialNetworks network, string link, string name, string caption, string description, string picture, byte[] tag)
        {
            ErrorCodes state = State(network);
            if (state == ErrorCodes.Success)
            {
                Store store = Load();
                store.posts.Add(name + ": " + caption + " - " + description + " " + link + " " + picture);
                Save(store);
            }
            Answer(publishCB, state, tag);
        }

        /// <summary>
        /// Nobody else plays on this machine: the list is empty.
        /// </summary>
        public static void GetFriendList(SocialNetworks network, FriendListFilter filter, byte[] tag, int limit)
        {
            if (friendListCB != null)
                friendListCB(State(network), new SNUser[0], tag);
        }

        /// <summary>
        /// Keeps the best score of the leaderboard; the only player is first everywhere.
        /// </summary>
        public static void SubmitScores(int leaderboard, int score, SocialNetworks network, byte[] tag)
        {
            ErrorCodes state = State(network);
            if (state == ErrorCodes.Success)
            {
                Store store = Load();
                int best;
                if (!store.scores.TryGetValue(leaderboard, out best) || score > best)
                    store.scores[leaderboard] = score;
                Save(store);
            }
            if (submitScoresCB != null)
                submitScoresCB(state, 1, 1, 1, tag);
        }

        public static void GetScores(int leaderboard, SocialNetworks network, int period, int top, int above, int below, byte[] tag)
        {
            ErrorCodes state = State(network);
            List<Score> scores = new List<Score>();
            if (state == ErrorCodes.Success && Load().scores.ContainsKey(leaderboard))
                scores.Add(new Score { Name = LocalName, Position = 1, User = true });
            if (getScoresCB != null)
                getScoresCB(state, scores.ToArray(), tag);
        }

        public static void SubmitData(SocialNetworks network, string key, byte[] value, byte[] tag)
        {
            ErrorCodes state = State(network);
            if (state == ErrorCodes.Success)
            {
                Store store = Load();
                if (!store.data.ContainsKey(LocalId))
                    store.data[LocalId] = new Dictionary<string, byte[]>();
                store.data[LocalId][key] = value;
                Save(store);
            }
            Answer(submitDataCB, state, tag);
        }

        /// <summary>
        /// The asked keys that the user has data for.
        /// </summary>
        public static void GetData(SocialNetworks network, SNUser user, string[] keys, byte[] tag)
        {
            ErrorCodes state = user == null ? ErrorCodes.NotLogined : State(network);
            Dictionary<string, byte[]> found = new Dictionary<string, byte[]>();
            Dictionary<string, byte[]> userData;
            if (state == ErrorCodes.Success && Load().data.TryGetValue(user.id, out userData))
            {
                foreach (string key in keys)
                {
                    if (userData.ContainsKey(key))
                        found[key] = userData[key];
                }
            }
            if (getDataCB != null)
                getDataCB(state, found, tag);
        }

        /// <summary>
        /// Keeps the higher value of each achievement and answers with all of them.
        /// </summary>
        public static void SyncAchievements(SocialNetworks network, Dictionary<int, int> data, byte[] tag)
        {
            Store store = Load();
            foreach (KeyValuePair<int, int> pair in data)
            {
                int old;
                if (!store.achievements.TryGetValue(pair.Key, out old) || pair.Value > old)
                    store.achievements[pair.Key] = pair.Value;
            }
            Save(store);
            if (syncAchievementsCB != null)
                syncAchievementsCB(ErrorCodes.Success, store.achievements, tag);
        }

        public static void ShowAchievements(SocialNetworks network, byte[] tag)
        {
            foreach (KeyValuePair<int, int> pair in Load().achievements)
                Debug.Log("HeroCraftSDK achievement " + pair.Key + ": " + pair.Value);
            Answer(showAchievementsCB, State(network), tag);
        }

        public static void Invite(SocialNetworks network, string message, string[] userIds, byte[] tag)
        {
            Debug.Log("HeroCraftSDK invite: " + message);
            Answer(inviteCB, State(network), tag);
        }

        /// <summary>
        /// There is no more-games page here.
        /// </summary>
        public static bool MoreGamesURLAvailable()
        {
            return false;
        }

        public static void OpenMoreGamesURL()
        {
            if (moreGamesCB != null)
                moreGamesCB(ErrorCodes.Unavailable);
        }

        public static void OpenExternalNetworkUrl(SocialNetworks network)
        {
            Debug.Log("HeroCraftSDK: no browser for the " + network + " page");
        }
    }
}
