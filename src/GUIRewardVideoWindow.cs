/*
 * Show draws one of today's reward indices at random, looks up that prize in the config and shows
 * its amount and icon. Watch gives the prize only if the video was watched. Either advert callback
 * ends in Close, which runs the caller's onClose once per Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub's offer of a prize for watching a rewarded video. The prize is one of the day's three
/// rewards.
/// </summary>
public class GUIRewardVideoWindow : MonoBehaviour
{
    public Text rewardText;
    public RawImage rewardImage;
    public Button watchButton;
    public Button closeButton;

    private Action onClose;
    private SCRDailyRewards.RewardType prize;

    void Awake()
    {
        watchButton.onClick.AddListener(Watch);
        closeButton.onClick.AddListener(Close);
    }

    public void Show(Action onClose)
    {
        this.onClose = onClose;
        int[] today = ProgressCokies.Daily.allRewards;
        // Random.Range with ints excludes its upper bound, so with today {4, 7, 1} the prize is
        // rewards[4], rewards[7] or rewards[1].
        prize = ConfigLoader.DailyRewards.rewards[today[UnityEngine.Random.Range(0, today.Length)]];
        rewardText.text = string.Format("+{0}", prize.Suma);
        RewardType.TypeImage image = ConfigLoader.TypeReward.FindReward(prize.TypeReward);
        rewardImage.texture = image != null ? image.Image : null;
        gameObject.SetActive(true);
        MANInputBackManager.Instance.RegisterAction(Close);
    }

    void Watch()
    {
        AdvertWrapper.instance.SendRequestRewardVideoEvent(AdvertWrapper.eRewardVideoType.Reward, watched =>
        {
            if (watched)
                GUIDailyRewards.GiveReward(prize.TypeReward, prize.Suma, "Reward video");
            Close();
        }, Close, "Crossmenu");
    }

    void Close()
    {
        // Back, the close button and the advert callbacks can all reach Close, so a second call
        // must do nothing.
        if (!gameObject.activeSelf)
            return;
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
        // Clearing onClose before calling it keeps the callback from running twice.
        Action close = onClose;
        onClose = null;
        if (close != null)
            close();
    }
}
