using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how long until the hub's next daily chest opens; a rewarded video opens it at once.
/// </summary>
public class GUITimerOpenNextBox : MonoBehaviour
{
    // Hours between two chests of the same day.
    private const int HoursToNextBox = 3;

    public Text timerText;
    public Button videoButton;
    public Button closeButton;

    private Action onClose;

    void Awake()
    {
        videoButton.onClick.AddListener(WatchVideo);
        closeButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// Starts the wait for the next chest.
    /// </summary>
    public static void AddHours()
    {
        ProgressCokies.gamesMission.openNextBox = DateTime.UtcNow.AddHours(HoursToNextBox);
    }

    /// <summary>
    /// Opens the window; false when it is already open.
    /// </summary>
    public bool Init(Action onClose)
    {
        if (gameObject.activeSelf)
            return false;
        this.onClose = onClose;
        gameObject.SetActive(true);
        videoButton.gameObject.SetActive(AdvertWrapper.instance.CheckRewardVideo(AdvertWrapper.eRewardVideoType.Chest));
        UpdateTimer();
        MANInputBackManager.Instance.RegisterAction(Close);
        return true;
    }

    void Update()
    {
        UpdateTimer();
        // The chest is ready: the wait is over.
        if (ProgressCokies.gamesMission.openNextBox <= DateTime.UtcNow)
            Close();
    }

    void UpdateTimer()
    {
        TimeSpan left = ProgressCokies.gamesMission.openNextBox - DateTime.UtcNow;
        if (left < TimeSpan.Zero)
            left = TimeSpan.Zero;
        timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    void WatchVideo()
    {
        AdvertWrapper.instance.SendRequestRewardVideoEvent(AdvertWrapper.eRewardVideoType.Chest, watched =>
        {
            if (watched)
                ProgressCokies.gamesMission.openNextBox = DateTime.UtcNow;
            Close();
        }, null, "Next chest");
    }

    void Close()
    {
        if (!gameObject.activeSelf)
            return;
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
        Action close = onClose;
        onClose = null;
        if (close != null)
            close();
    }
}
