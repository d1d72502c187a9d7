/*
 * Shows a timed offer to continue play and reports whether it was granted. SetRevive picks the
 * buttons from how many revives were used: a free button the first time, then a rewarded video and
 * a premium-currency purchase. Update counts down in unscaled time. Each choice, the close button
 * and the timeout end in Close, which hides the window and passes the result to closeRevive.
 * Opening the shop or a video pauses the countdown, and when they close, time scale returns to 0.1
 * and the countdown resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Lorvizo.Analytics;

public class ReviveHUDWindow : MonoBehaviour
{
    /// <summary>
    /// Close invokes this with true when the player paid for or earned a revive, and with false
    /// when they dismiss it or time runs out. StopRevive does not invoke it.
    /// </summary>
    public Action<bool> closeRevive;

    public float time;

    public Button goldButton;
    public Button watchButton;
    public Button freeButton;
    public Button btnClose;
    public Button shopBtn;

    public Text goldCount;
    public Text timeText;

    public Color disabledColorText;
    public Color disabledColorPrem;

    public Text moneyText;

    public GUIUpperBarBriefing upperBarGame;

    private int reviveCost;

    public bool freeRevive;

    private bool pauseTimer;

    /// <summary>
    /// Premium balance saved when the shop opens, so ProductBuy can tell whether a purchase added
    /// money.
    /// </summary>
    private int lastPrem;

    public GUINoVideoAvailable novideo;

    public void Awake()
    {
        goldButton.onClick.AddListener(()=> { SetGold(); });
        watchButton.onClick.AddListener(()=> { SetVideo(); });
        freeButton.onClick.AddListener(()=> { SetFree(); });
        btnClose.onClick.AddListener(()=> { Close(false); });
        shopBtn.onClick.AddListener(ShopOpen);
        // Shop and no-video popup events come back here so the countdown and time scale can be
        // restored.
        upperBarGame.shop.OnClose += CloseShop;
        novideo.onClose += NoVideos;
        upperBarGame.shop.OnBuyProduct += ProductBuy;
    }

    private void ProductBuy()
    {
        // A purchase that raised the balance restarts the countdown at 5 seconds, giving the
        // player time to spend it.
        if (lastPrem < ProgressCokies.shop.premMoney) time = 5;

        goldButton.gameObject.SetActive(ProgressCokies.progressGame.usedRevives > 0);
        goldButton.interactable = ProgressCokies.shop.premMoney >= reviveCost;
        if (reviveCost > ProgressCokies.shop.premMoney)
        {           
            goldCount.color = disabledColorText;
            moneyText.color = disabledColorPrem;
            return;
        }
        else
        {            
            moneyText.color = goldCount.color = Color.yellow;
        }       
    }

    private void ShopOpen()
    {       
        MANGameManager.Transition(() =>
        {
            // Setting time scale to 0 freezes the game, and pauseTimer stops Update's countdown
            // while the shop is open.
            Time.timeScale = 0;
            pauseTimer = true;
            lastPrem = ProgressCokies.shop.premMoney;
            upperBarGame.shop.gameObject.SetActive(true);
            upperBarGame.UpperBar.SetActive(true);
            upperBarGame.shop.SetPanel(SCRShopMagazine.eTypePurchases.Prem);
            upperBarGame.shop.DestroyBackClick();
        });        
    }

    private void CloseShop()
    {
        // Restores slow motion (0.1) rather than normal speed, because the revive offer is still
        // open.
        Time.timeScale = 0.1f;
        pauseTimer = false;
        moneyText.text = string.Format("{0}", ProgressCokies.shop.premMoney);
    }

    public void OnEnable()
    {
        moneyText.text = string.Format("{0}", ProgressCokies.shop.premMoney);
    }

    private void SetFree()
    {
        ProgressCokies.progressGame.usedRevives++;
        Close(true);       
    }

    /// <summary>
    /// On the first revive (usedRevives 0) only the free button shows and the close button is
    /// hidden. Later revives show gold and, if a reward video is ready, watch. For example, with
    /// cost 20 and balance 15 the gold button is disabled and both texts use the disabled colors.
    /// </summary>
    public void SetRevive(int reviveCost, float needTime = 5)
    {
        freeButton.gameObject.SetActive(ProgressCokies.progressGame.usedRevives == 0);
        btnClose.gameObject.SetActive(ProgressCokies.progressGame.usedRevives != 0);
        watchButton.gameObject.SetActive(ProgressCokies.progressGame.usedRevives > 0 && AdvertWrapper.instance.CheckRewardVideo(AdvertWrapper.eRewardVideoType.Revive));
        goldButton.gameObject.SetActive(ProgressCokies.progressGame.usedRevives > 0);
        goldButton.interactable = ProgressCokies.shop.premMoney >= reviveCost;

        gameObject.SetActive(true);

        goldCount.text = reviveCost.ToString();

        this.reviveCost = reviveCost;

        if (reviveCost > ProgressCokies.shop.premMoney)
        {
            goldCount.color = disabledColorText;
            moneyText.color = disabledColorPrem;
        }
        else
        {
            moneyText.color = goldCount.color = Color.yellow;
        }
        time = needTime;
        pauseTimer = false;
    }

    public void BoosterHpEndRevive()
    {
        StopRevive();
    }

    private void Update()
    {
        if (!pauseTimer)
        {
            // Unscaled delta keeps the countdown running while time scale is 0.1. The value is
            // clamped at 0, and Ceil shows 4.2 as "5".
            time = Mathf.Clamp(time - Time.unscaledDeltaTime, 0, float.PositiveInfinity);
            timeText.text = Mathf.Ceil(time).ToString();
        }

        // With no revive used, the timer stops just under 1 second, for example at 0.97, which
        // shows "1", so the free offer never expires. Otherwise, reaching exactly 0 closes the
        // window with false.
        if (ProgressCokies.progressGame.usedRevives == 0 && time < 1) pauseTimer = true;
        else if (time == 0) CloseByTime();
    }

    private void DisableTint()
    {
    }

    /// <summary>
    /// Waits for the length of the animator's current state in unscaled time, then deactivates the
    /// animator's object.
    /// </summary>
    private IEnumerator VideoTintDisable(Animator anim)
    {
        float time = 0;

        while (time< anim.GetCurrentAnimatorStateInfo(0).length)
        {
            time += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        anim.gameObject.SetActive(false);        
    }

    private void CloseByTime()
    {
        Close(false);
    }

    private void SetVideo()
    {
        // Freezes the game and pauses the countdown. A back press during the request is treated as
        // no video being available.
        MANBaseManager.Instance.TimeScale = 0;
        MANInputBackManager.Instance.RegisterAction(SetVideoNotAvailable);
        AdvertWrapper.instance.SendRequestRewardVideoEvent(
            AdvertWrapper.eRewardVideoType.Revive, WatchedVideo, SetVideoNotAvailable, "Revive");
        pauseTimer = true;
    }

    private void SetVideoNotAvailable()
    {   
        MANInputBackManager.Instance.DestroyLast(SetVideoNotAvailable);
        novideo.Open(false);
        watchButton.gameObject.SetActive(false);        
        DisableTint();
    }

    private void NoVideos()
    {
        MANInputBackManager.Instance.DestroyLast(NoVideos);
        MANBaseManager.Instance.TimeScale = 0.1f;
        // After the no-video popup closes, the countdown restarts at 5 seconds without the watch
        // option.
        time = 5;
        pauseTimer = false;
        watchButton.gameObject.SetActive(false);
    }

    private void WatchedVideo(bool watched)
    {
        MANInputBackManager.Instance.DestroyLast(SetVideoNotAvailable);
        DisableTint();
        if (watched)
        {
            var chestLevel = ProgressCokies.levels.GetLevelByID(MANLevelBuilder.taskId).countWon;

            // countWon values above 2 become -1 in the label. For example, mission index 3 with
            // countWon 1 gives "Level_03_1".
            if (chestLevel > 2) chestLevel = -1;

            if (MANLevelBuilder.taskId >= 0)
            {
                SCRTasksRelations.TaskItem taskItem = ConfigLoader.TaskRelations.Task(MANLevelBuilder.taskId);
                string levelName = $"Level_{taskItem.indexMission:D2}_{chestLevel}";
                AnalyticsManager.Log_Event("video", "free revive", levelName, -1);
            }

            // Close runs before the increment, so the closeRevive handler still sees the old
            // usedRevives count.
            Close(true);
            ProgressCokies.progressGame.usedRevives++;            
        }
        else
        {
            watchButton.gameObject.SetActive(false);
            MANBaseManager.Instance.TimeScale = 0.1f;
            pauseTimer = false;
            time = 5;
        }

    }

    private void SetGold()
    {
        if(ProgressCokies.shop.premMoney >= reviveCost)
        {
            // A negative amount deducts the revive cost from the premium balance.
            ProgressCokies.shop.AddPremMoney(-reviveCost, "Revive", "Revive Window");
            Close(true);
            ProgressCokies.progressGame.usedRevives++;
        }        
    }

    /// <summary>
    /// Hides the window without invoking closeRevive, so no revive result is reported.
    /// </summary>
    private void StopRevive()
    {
        MANInputBackManager.Instance.DestroyLast(LogicHUDController.Instance.BackClickInput);
        gameObject.SetActive(false);
    }

    public void Close(bool enableRevive)
    {
        MANInputBackManager.Instance.DestroyLast(LogicHUDController.Instance.BackClickInput);
        gameObject.SetActive(false);
        closeRevive?.Invoke(enableRevive);
    }
}
