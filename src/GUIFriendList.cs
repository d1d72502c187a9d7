/*
 * Fills a list with one entry per leaderboard user other than the current one, then one per bot,
 * each reused from a pool or cloned from the prototype. OnEnable builds the list through Init.
 * OnDisable hides every entry, strips its play listeners and returns it to the pool, so each
 * enable starts from an empty current set. A play button reports its index through playAction.
 */
using System;
using System.Collections.Generic;
using Lorvizo.Social;
using UnityEngine;
using UnityEngine.UI;

public class GUIFriendList : MonoBehaviour
{
    #region Public Fields

    public Action<int> playAction;
    public Button closeButton;
    public GUIFriendObject prototype;

    #endregion

    #region Private Fields

    /// <summary>
    /// Pool of hidden entries that Init reuses before it clones the prototype.
    /// </summary>
    private Stack<GUIFriendObject> cachedObjects = new Stack<GUIFriendObject>();
    private Stack<GUIFriendObject> currentObjects = new Stack<GUIFriendObject>();

    #endregion

    #region Public Properties

    /// <summary>
    /// A stack's ToArray returns the last pushed entry first, so reversing gives creation order:
    /// friends, then bots.
    /// </summary>
    public GUIFriendObject[] FriendToArray
    {
        get
        {
            var list = new List<GUIFriendObject>(currentObjects.ToArray());
            list.Reverse();
            return list.ToArray();
        }
    }

    #endregion

    #region Unity Lifecycle

    void Start()
    {
        closeButton.onClick.AddListener(OnClose);
    }

    void OnEnable()
    {
        Init();
    }

    void OnClose()
    {
        gameObject.SetActive(false);
    }

    #endregion

    #region Public Methods

    public void Init()
    {
        RectTransform parent = prototype.transform.parent.GetComponent<RectTransform>();

        int counter = 0;
        for (int i = 0; i < FBLeaderboard.users.Count; i++)
        {
            var user = FBLeaderboard.users[i];
            if (user == FBLeaderboard.CurrentUser) continue;


            GUIFriendObject go = null;
            if (cachedObjects.Count > 0)
                go = cachedObjects.Pop();
            // A popped entry that compares equal to null, as a destroyed Unity object does, is
            // replaced by a fresh clone.
            if (go == null)
                go = Instantiate(prototype, prototype.transform.parent);

            var scores = Helpers.Decode(user.score);
            // Entries 1 to 5 of the decoded score become car, damage, armor, speed and fuel, in
            // that order.
            go.Init(user.image, user.username, scores[1], scores[2], scores[3], scores[4], scores[5]);

            // Friends get their position in FBLeaderboard.users, so skipping the current user
            // leaves a gap: with users 0, 1 and 2 and the current one at 1, friends report 0 and
            // 2.
            counter = i;
            // Each listener captures its own local copy rather than the shared counter.
            int index = counter;
            go.playButton.onClick.AddListener(() => Play(index));
            go.gameObject.SetActive(true);
            currentObjects.Push(go);
        }

        for (int i = 0; i < FBLeaderboard.BotUser.Count; i++)
        {
            var user = FBLeaderboard.BotUser[i];
            GUIFriendObject go = null;
            if (cachedObjects.Count > 0)
                go = cachedObjects.Pop();
            if (go == null)
                go = Instantiate(prototype, prototype.transform.parent);

            var scores = Helpers.Decode(user.score);
            go.Init(user.image, user.username, scores[1], scores[2], scores[3], scores[4], scores[5]);
            // Bot indices continue from the last friend index; in the example above, the first bot
            // reports 3.
            counter++;
            int botIndex = counter;
            go.playButton.onClick.AddListener(() => Play(botIndex));

            go.gameObject.SetActive(true);
            currentObjects.Push(go);
        }

        prototype.gameObject.SetActive(false);
    }

    #endregion

    #region Private Methods

    void Play(int index)
    {
        if (playAction != null)
        {
            playAction(index);
        }
    }

    void OnDisable()
    {
        while (currentObjects.Count > 0)
        {
            var item = currentObjects.Pop();
            item.selector.SetActive(false);
            item.gameObject.SetActive(false);
            // Removing listeners keeps a reused entry from also firing the play action of the user
            // it showed before.
            item.playButton.onClick.RemoveAllListeners();
            cachedObjects.Push(item);
        }
    }

    #endregion
}
