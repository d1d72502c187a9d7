using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

namespace Lorvizo.Social
{
    /// <summary>
    /// Facebook sign-in, the leaderboard of the app's players and Facebook app events, over
    /// SPFacebook.
    /// </summary>
    public static class FBLeaderboard
    {
        /// <summary>
        /// Raised after a login attempt: true when the user is logged in.
        /// </summary>
        public static event Action<bool> OnUserLoggedIn;
        public static event Action OnUserLoginError;
        public static event Action<List<FBUser>> OnScoresLoaded;

        /// <summary>
        /// The players on the leaderboard, the current user among them once scores are loaded.
        /// </summary>
        public static List<FBUser> users = new List<FBUser>();
        public static FBUser CurrentUser;

        /// <summary>
        /// Made-up players shown after the real ones in the friends list.
        /// </summary>
        public static List<FBUser> BotUser = new List<FBUser>
        {
            new FBUser("bot_1", "Rusty", Helpers.EncodeScore(0, 0, 1, 1, 0, 1)),
            new FBUser("bot_2", "Viper", Helpers.EncodeScore(0, 1, 2, 1, 2, 1)),
            new FBUser("bot_3", "Diesel", Helpers.EncodeScore(0, 2, 3, 3, 2, 2))
        };

        /// <summary>
        /// Set by the cheats menu: acts as if Facebook were inited and the user logged in.
        /// </summary>
        public static bool cheatConnect;

        private static bool _subscribed;

        private static SPFacebook Facebook
        {
            get { return Singleton<SPFacebook>.Instance; }
        }

        public static bool IsFBInited
        {
            get { return cheatConnect || Facebook.IsInited; }
        }

        public static bool IsUserLoggedIn
        {
            get { return cheatConnect || Facebook.IsLoggedIn; }
        }

        public static void Init()
        {
            if (!_subscribed)
            {
                SPFacebook.OnInitCompleteAction += OnInitComplete;
                SPFacebook.OnAuthCompleteAction += OnAuthComplete;
                SPFacebook.OnAppScoresRequestCompleteAction += OnAppScoresLoaded;
                _subscribed = true;
            }
            if (!Facebook.IsInited)
                Facebook.Init();
        }

        public static void LogIn()
        {
            Init();
            Facebook.Login();
        }

        public static void LogOut()
        {
            Facebook.Logout();
            CurrentUser = null;
            users.Clear();
        }

        public static void LoadAppScores()
        {
            Init();
            Facebook.LoadAppScores();
        }

        private static void OnInitComplete()
        {
            // A login from an earlier start is still in force.
            if (Facebook.IsLoggedIn)
                SetCurrentUser();
        }

        private static void OnAuthComplete(FB_Result result)
        {
            if (result.IsSucceeded)
            {
                SetCurrentUser();
            }
            else if (OnUserLoginError != null)
            {
                OnUserLoginError();
            }
            if (OnUserLoggedIn != null)
                OnUserLoggedIn(result.IsSucceeded);
        }

        private static void SetCurrentUser()
        {
            FB_UserInfo info = Facebook.userInfo;
            CurrentUser = users.Find(u => u.id == info.Id) ?? CurrentUser ?? new FBUser(info.Id, info.Name, 0);
        }

        private static void OnAppScoresLoaded(FB_Result result)
        {
            var loaded = new List<FBUser>();
            foreach (FB_Score item in Facebook.AppScores)
            {
                FBUser user = users.Find(u => u.id == item.User.Id);
                if (user == null && CurrentUser != null && CurrentUser.id == item.User.Id)
                    user = CurrentUser;
                if (user == null)
                    user = new FBUser(item.User.Id, item.User.Name, 0);
                user.score = (int)item.Value;
                loaded.Add(user);
            }
            users = loaded;
            if (OnScoresLoaded != null)
                OnScoresLoaded(users);
        }

        /// <summary>
        /// A Facebook app event with its parameters.
        /// </summary>
        public static void FacebookLog(string name, float? valueToSum, Dictionary<string, object> parameters)
        {
            Debug.Log("Facebook event: " + name + (valueToSum.HasValue ? " " + valueToSum.Value : string.Empty) + " {" + Text(parameters) + "}");
        }

        public static void FacebookLogPurchase(float price, string productId, string currency, Dictionary<string, object> parameters)
        {
            Debug.Log("Facebook purchase: " + productId + " " + price + " " + currency + " {" + Text(parameters) + "}");
        }

        private static string Text(Dictionary<string, object> parameters)
        {
            return parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        }
    }
}
