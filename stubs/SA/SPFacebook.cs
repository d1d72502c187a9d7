// Stand-in for Stan's Assets' SPFacebook: sign-in for the local player; login, the player's score and posts
// are kept in Facebook.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SA.Common.Pattern;
using UnityEngine;

public class FB_Result
{
    public bool IsSucceeded;

    public FB_Result(bool succeeded)
    {
        IsSucceeded = succeeded;
    }
}

public class FB_PostResult : FB_Result
{
    public FB_PostResult(bool succeeded) : base(succeeded)
    {
    }
}

public class FB_UserInfo
{
    public string Id;
    public string Name;
}

public class FB_Score
{
    public FB_UserInfo User;
    public long Value;
}

public class SPFacebook : Singleton<SPFacebook>
{
    public static event Action OnInitCompleteAction;
    public static event Action<FB_Result> OnAuthCompleteAction;
    public static event Action OnLogOut;
    public static event Action<FB_Result> OnAppScoresRequestCompleteAction;
    public static event Action<FB_PostResult> OnPostingCompleteAction;

    public readonly FB_UserInfo userInfo = new FB_UserInfo { Id = "local", Name = "Player" };
    public readonly List<FB_Score> AppScores = new List<FB_Score>();

    public bool IsInited { get; private set; }

    private class Store
    {
        public bool loggedIn;
        public long score = -1;
        public List<string> posts = new List<string>();
    }

    private static string StorePath
    {
        get { return Path.Combine(Application.persistentDataPath, "Facebook.json"); }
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

    /// <summary>
    /// A login from an earlier start is still in force.
    /// </summary>
    public bool IsLoggedIn
    {
        get { return Load().loggedIn; }
    }

    public void Init()
    {
        IsInited = true;
        if (OnInitCompleteAction != null)
            OnInitCompleteAction();
    }

    public void Login()
    {
        // The login dialog answers on a later frame, as the SDK's does.
        StartCoroutine(LoginAnswer());
    }

    private System.Collections.IEnumerator LoginAnswer()
    {
        yield return null;
        Store store = Load();
        store.loggedIn = true;
        Save(store);
        if (OnAuthCompleteAction != null)
            OnAuthCompleteAction(new FB_Result(true));
    }

    public void Logout()
    {
        Store store = Load();
        store.loggedIn = false;
        Save(store);
        if (OnLogOut != null)
            OnLogOut();
    }

    /// <summary>
    /// Fills AppScores with the player's last submitted score, if any.
    /// </summary>
    public void LoadAppScores()
    {
        Store store = Load();
        AppScores.Clear();
        if (store.loggedIn && store.score >= 0)
            AppScores.Add(new FB_Score { User = userInfo, Value = store.score });
        if (OnAppScoresRequestCompleteAction != null)
            OnAppScoresRequestCompleteAction(new FB_Result(store.loggedIn));
    }

    public void SubmitScore(long score)
    {
        Store store = Load();
        if (store.loggedIn)
        {
            store.score = score;
            Save(store);
        }
    }

    /// <summary>
    /// Records the post (message and image size) and reports it; it fails when nobody is logged in.
    /// </summary>
    public void PostImage(string message, Texture2D image)
    {
        Store store = Load();
        if (store.loggedIn)
        {
            store.posts.Add(DateTime.UtcNow.ToString("o") + " " + image.width + "x" + image.height + " " + message);
            Save(store);
            Debug.Log("Facebook: posted an image: " + message);
        }
        if (OnPostingCompleteAction != null)
            OnPostingCompleteAction(new FB_PostResult(store.loggedIn));
    }
}
