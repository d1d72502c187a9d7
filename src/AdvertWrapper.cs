/*
 * Wraps Fyber (interstitials and rewarded videos) and Chartboost (interstitials) behind a lazily
 * created singleton that survives scene loads, together with a shared overlay window used for
 * loading tints and a one-time notice. Init must run once before use: it starts both SDKs,
 * subscribes their callbacks and restores quotas, the revive cooldown, the booster time and the
 * first-interstitial flag from PlayerPrefs. Rewarded requests store the caller's callbacks in
 * fields, poll for a cached ad, and the SDK's finish callback then reports the outcome and
 * decrements the quota. Interstitials alternate between the two networks and are throttled by the
 * shared loadedAdvertisement timestamp. Save writes all counters after each decrement, after each
 * interstitial and on quit.
 */
using System;
using FyberPlugin;
using ChartboostSDK;
using UnityEngine;
using System.Collections;

/// <summary>
/// Отвечает за загрузку и показ реклами
/// </summary>
public class AdvertWrapper : MonoBehaviour
{
    /// <summary>
    /// Minimum gap in minutes between interstitials, measured from loadedAdvertisement in
    /// RequestInterstitialAd.
    /// </summary>
    private const float TICKSREQUEST = 6;
    /// <summary>
    /// After a rewarded video, at least this many minutes must pass before the next interstitial:
    /// if 5 of the 6 minutes have passed (1 left), loadedAdvertisement is moved to 3 minutes ago,
    /// so 3 remain.
    /// </summary>
    private const float MINDELAYAFTERREWEARD = 3; 
    /// <summary>
    /// Revive quota, restored once an hour has passed since reviveDate and on each new UTC day.
    /// </summary>
    private const int COUNTREVIVEAD = 1;
    /// <summary>
    /// Chest and Reward quotas are restored only by Refresh on a new UTC day.
    /// </summary>
    private const int COUNTCHESTAD = 5;
    private const int COUNTREWARDAD = 4;
    /// <summary>
    /// Players with fewer won levels than this never get interstitials.
    /// </summary>
    private const int COUNTSHOWFROMLEVEL = 3;

    /// <summary>
    /// Chest, Revive and Reward use counters; Booster is gated only by the nextFreeBooster time.
    /// </summary>
    public enum eRewardVideoType
    {
        Revive,
        Chest,
        Reward,
        Booster
    }

    /// <summary>
    /// UTC day of the last quota reset, in yyyyMMdd form; a mismatch with today makes CheckRefresh
    /// call Refresh.
    /// </summary>
    private string loadDate;

    /// <summary>
    /// Compared with the finish message to tell the caller whether the rewarded video was watched
    /// to the end.
    /// </summary>
    private const string FYBERFINISHEDAD = "CLOSE_FINISHED";
    private const string FYBERADDABORTED = "CLOSE_ABORTED";
    /// <summary>
    /// PlayerPrefs keys written by Save and read in Init; renaming one drops the stored value for
    /// existing players.
    /// </summary>
    private const string KEYDATE = "deadParadiseRewardAdDate";
    private const string KEYLASTREVIVE = "deadParadiseReviveLastVideo";
    private const string KEYDATEFREEBOOSTER = "deadParadiseRewardAdBoosterDate";
    private const string KEYREVIVEAVAILABLE = "deadParadiseRewardAdRevive";
    private const string KEYCHESTAVAILABLE = "deadParadiseRewardAdChest";
    private const string KEYREWARDAVAILABLE = "deadParadiseRewardAdRew";
    private const string INTERSTITIALSHOW = "deadParadiseInterstitialShow";

    /// <summary>
    /// Invoked by MinusAd with the type and the remaining count after the decrement; for Booster
    /// the count passed is 0.
    /// </summary>
    public Action<eRewardVideoType, int> SetAdvert;

    /// <summary>
    /// Set in Init when the player has made any purchase; while true, RequestInterstitialAd returns
    /// false at once.
    /// </summary>
    public bool disableInterstitial;

    private int countAvailableRevive;
    private int countAvailableChest;
    private int countAvailableReward;
    /// <summary>
    /// The Booster video counts as available once UtcNow reaches this time.
    /// </summary>
    public DateTime nextFreeBooster;

    /// <summary>
    /// Таймаут перезарядки кнопки на реванше, загружается даже если запуск был выключен
    /// </summary>
    private DateTime reviveDate;

    /// <summary>
    /// количество выполненых запросов
    /// </summary>
    private float totalTicks;

    /// <summary>
    /// чередование рекламы
    /// </summary>
    private float showedAds;

    /// <summary>
    /// последнее обращение к реклами
    /// </summary>
    private DateTime loadedAdvertisement;

    /// <summary>
    /// идет ли запрос рекламы
    /// </summary>
    private bool requestIsInProgress;
    /// <summary>
    /// Был ли показан первый интерстициал
    /// </summary>
    private bool interstitialShow;

    private string locationReward;

    /// <summary>
    /// Можно ли показывать видео
    /// </summary>
    private static bool CanPlayVideo;
    /// <summary>
    /// Можно ли показывать Show More Apps
    /// </summary>
    private static bool CanShowMoreApps;

    /// <summary>
    /// определяет нужно ли показывать панель "Видео недоступно"
    /// </summary>
    private bool pShowNoVideoWindow;
    /// <summary>
    /// что делать если нету видео
    /// </summary>
    private Action noVideo;
    /// <summary>
    /// что делать если нету интерстициала
    /// </summary>
    private Action noInterstitial;
    /// <summary>
    /// действия после просмотра видео
    /// </summary>
    private Action<bool> videoComplete;
    /// <summary>
    /// Действия после просмотра инерстициала
    /// </summary>
    private Action InterstitialComplete;

    private GameObject loader;

    private Coroutine waitResponseCoroutine;
    private Coroutine waitRequestInProgress;

    /// <summary>
    /// доступна ли активная реклама
    /// </summary>
    public bool ActiveWindowAdvert
    {
        // False when the overlay was never created or is currently hidden.
        get { return advertWindow != null && advertWindow.gameObject.activeSelf; }
    }



    #region static

    /// <summary>
    /// Прокси тип для кеширования рекламы в случае недоступности
    /// </summary>
    private Ad interstitialAd;
    /// <summary>
    /// Cached rewarded ad set by OnAdAvailable and cleared once started or when the SDK reports
    /// none; WaitForAdvertResponse polls this field.
    /// </summary>
    private Ad rewardAd;

    /// <summary>
    /// Type of the pending rewarded request, read later in FinishRequest to choose which quota to
    /// decrement.
    /// </summary>
    private eRewardVideoType currentType;

    private GUIAdvertWindow advertWindow;

    private static AdvertWrapper _instance;

    public static AdvertWrapper instance
    {
        get
        {
            // The first access builds the host object and the overlay; later accesses return the
            // same component.
            if (_instance == null)
            {
                GameObject obj = new GameObject("AdverWrapper");
                Debug.Log("Creating Advert Wrapper");
                _instance = obj.AddComponent<AdvertWrapper>();
                // The overlay prefab is loaded from Resources and must carry a GUIAdvertWindow
                // component.
                GameObject adverPanel = Instantiate(Resources.Load("Logic/LoadSorryGuys") as GameObject);
                _instance.advertWindow = adverPanel.GetComponent<GUIAdvertWindow>();
                _instance.requestIsInProgress = false;
                // Both objects persist across scene loads; the overlay stays hidden until a tint
                // or notice is shown.
                DontDestroyOnLoad(obj);
                DontDestroyOnLoad(adverPanel.gameObject);
                adverPanel.gameObject.SetActive(false);
            }
            return _instance;
        }
    }

    #endregion


    /// <summary>
    /// Вызывается один раз при запуске после оверлея загрузки. Загружает доступное количество попыток
    /// </summary>
    public void Init()
    {
        InitFyber();
        InitChartboost();
        // Starting the throttle clock here means no interstitial can show during the first
        // TICKSREQUEST minutes of a session.
        loadedAdvertisement = DateTime.UtcNow;
        disableInterstitial = ProgressCokies.progressGame.countBuys > 0;
        loadDate = PlayerPrefs.GetString(KEYDATE);

        if (PlayerPrefs.HasKey(INTERSTITIALSHOW))
        {
            interstitialShow = PlayerPrefs.GetInt(INTERSTITIALSHOW) == 1;
        }

        if (PlayerPrefs.HasKey(KEYDATEFREEBOOSTER))
        {
            // Reads back the string written with DateTime.ToString in Save.
            nextFreeBooster = DateTime.Parse(PlayerPrefs.GetString(KEYDATEFREEBOOSTER));
        }
        else
        {
            // With no stored value, the booster video is available immediately.
            nextFreeBooster = DateTime.UtcNow;
        }

        #region loadRevive ads available
        if (PlayerPrefs.HasKey(KEYLASTREVIVE))
        {
            reviveDate = DateTime.Parse(PlayerPrefs.GetString(KEYLASTREVIVE));
        }
        countAvailableRevive = PlayerPrefs.GetInt(KEYREVIVEAVAILABLE, COUNTREVIVEAD);
        // Without a stored date, reviveDate is DateTime.MinValue, so more than an hour has always
        // passed and the revive count is reset to full.
        if (!CheckRefreshRevive())
        {
            countAvailableRevive = PlayerPrefs.GetInt(KEYREVIVEAVAILABLE, COUNTREVIVEAD);
        }
        #endregion

        // On a new UTC day, Refresh resets every quota and also sets nextFreeBooster to now,
        // overriding the loaded value; otherwise the stored counts are restored, defaulting to
        // full quotas.
        if (!CheckRefresh())
        {
            countAvailableChest = PlayerPrefs.GetInt(KEYCHESTAVAILABLE, COUNTCHESTAD);
            countAvailableReward = PlayerPrefs.GetInt(KEYREWARDAVAILABLE, COUNTREWARDAD);
        }

        
    }




    //Осуществляет новый кеш для реванша
    private bool CheckRefreshRevive()
    {
        // Example: a revive video 61 minutes ago gives about 1.02 hours, so the quota is restored.
        if ((DateTime.UtcNow - reviveDate).TotalHours >= 1)
        {
            countAvailableRevive = COUNTREVIVEAD;
            return true;
        }
        return false;
    }


    //Проверяет необходимость сброса указателей воспроизведения рекламы и обновляет количество доступных показов
    private bool CheckRefresh()
    {
        // Comparing day strings resets quotas at UTC midnight rather than local midnight.
        var currentDate = string.Format("{0:yyyyMMdd}", DateTime.UtcNow);
        if (loadDate != currentDate)
        {
            Refresh();
            return true;
        }
        return false;
    }


    //Събтия реклам фьюбер и чартбоост
    #region RIVE

    /// <summary>
    /// Вызывает инициализация Fyber, необходимо вызвать один раз при старте
    /// </summary>
    private void InitFyber()
    {
        Fyber.With("YOUR_FYBER_APP_ID")
            .WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN")
            .Start();

        // FinishRequest handles both formats; the availability handlers fill or clear the cached
        // ad fields.
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdFinished += FinishRequest;

        // Requests an interstitial now so one can already be cached before the first show.
        InterstitialRequester.Create()
            .Request();

    }



    //обработка запросов
    private void FinishRequest(AdResult ad)
    {


        // Only a rewarded video closed with status OK is counted; the quota is decremented even
        // when the message reports an aborted video, and the callback then receives false.
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO && ad.Status == AdStatus.OK)
        {
            if (videoComplete != null)
            {
                videoComplete(ad.Message == FYBERFINISHEDAD);
            }

            if (currentType == eRewardVideoType.Revive)
            {
                // Starts the one-hour revive cooldown checked by CheckRefreshRevive.
                reviveDate = DateTime.UtcNow;
            }
            MinusAd(currentType);

            // Same cap as MINDELAYAFTERREWEARD: the next interstitial waits at least 3 minutes
            // after a rewarded video.
            var time = TICKSREQUEST - (DateTime.UtcNow - loadedAdvertisement).TotalMinutes;
            if (time < MINDELAYAFTERREWEARD)
            {
                loadedAdvertisement = DateTime.UtcNow.AddMinutes(-MINDELAYAFTERREWEARD);               
            }

            // locationReward is the location string from the last SendRequestRewardVideoEvent
            // call.
            GlobalGame.Instance.LogEvent("Reward_Video", new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"reward_id",locationReward}
                });
        }
        else if (ad.AdFormat == AdFormat.INTERSTITIAL)
        {
            // Fyber interstitial closes and Chartboost closes both go through FinishInterstitial.
            FinishInterstitial();
        }      
    }

    private void FinishInterstitial()
    {
        // Restarts the interstitial throttle clock from the moment the ad closed.
        loadedAdvertisement = DateTime.UtcNow;
        if (InterstitialComplete != null)
        {
            InterstitialComplete();
        }
        // Only the very first interstitial opens the notice panel; the flag is saved, so the
        // notice does not repeat in later sessions.
        if (!interstitialShow)
        {
            advertWindow.Active = true;
            advertWindow.SetSorryGuys();
        }       
        interstitialShow = true;
        Save();
    }

    private void OnAdNotAvailable(AdFormat adFormat)
    {


        if (adFormat == AdFormat.INTERSTITIAL)
        {
            // Clearing the cache makes the next show request a fresh ad instead of starting a
            // stale one.
            interstitialAd = null;
        }
        else if (adFormat == AdFormat.REWARDED_VIDEO)
        {
            rewardAd = null;
        }
        Debug.Log("Fyber: Ad not Available");
    }

    private void OnAdAvailable(Ad ad)
    {


        if (ad.AdFormat == AdFormat.INTERSTITIAL)
        {
            interstitialAd = ad;
        }
        else if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            rewardAd = ad;
        }
        Debug.Log("Fyber: Ad Available " + ad.AdFormat + "  " + ad.PlacementId);
    }

    private void OnRequestFail(RequestError error)
    {
        Debug.Log("OnRequestError: " + error.Description);
    }

    public void RequestFyber()
    {
        Debug.Log("Fyber: Request");
        
        // Pre-caches an interstitial so ShowFyberAd can start it without waiting.
        InterstitialRequester.Create()
            .Request();
    }

    private void InitChartboost()
    {
        Chartboost.Create();
        // Chartboost refills its cache after each interstitial, and one is cached at start for the
        // default location.
        Chartboost.setAutoCacheAds(true);
        Chartboost.cacheInterstitial(CBLocation.Default);
        Chartboost.didCloseInterstitial += OnCloseInterstitial;
        Chartboost.didFailToLoadInterstitial += ChartBoostFailToLoad;
    }

    private void ChartBoostFailToLoad(CBLocation arg1, CBImpressionError arg2)
    {
        // Runs the not-available callback stored by the last RequestInterstitialAd call.
        if (noInterstitial != null)
        {
            noInterstitial();
        }

    }

    private void OnCloseInterstitial(CBLocation obj)
    {
        FinishInterstitial();

    }
    #endregion

    #region Interstitial

    /// <summary>
    /// Отображает интерстициал от Fyber
    /// </summary>
    public void ShowFyberAd()
    {

        // A cached ad is started directly and cleared so it cannot be started twice; otherwise
        // GetFyberAd requests one and waits up to 10 seconds.
        if (interstitialAd != null)
        {
            interstitialAd.Start();
            interstitialAd = null;
        }
        else
        {
            StartCoroutine(GetFyberAd());
        }

        Debug.Log("New Request interstitial");

    }

    /// <summary>
    /// Показывает интерстициал от Чартбуст
    /// </summary>
    public void ShowAdChart()
    {
        Chartboost.showInterstitial(CBLocation.Default);
    }
    #endregion

    #region Video
    /// <summary>
    /// Проверяет доступно ли воспроизведение видеорекламы
    /// </summary>
    /// <param name="videoComplete">действия после окончания просмотра</param>
    /// <param name="videoNotExist">действия если видео не доступно</param>
    public void SendRequestRewardVideoEvent(eRewardVideoType type, Action<bool> videoComplete, Action videoNotExist, string location)
    {

        // Quotas are refreshed and checked before anything is stored; when none remain,
        // videoNotExist runs directly without the no-video popup or the loading tint.
        if (CheckRewardVideo(type))
        {
            locationReward = location;
            // The caller's callbacks are kept in fields, so a second request before the first
            // finishes replaces them.
            requestIsInProgress = true;
            noVideo = videoNotExist;
            if (type == eRewardVideoType.Revive)
            {
                // For Revive, a missing video still starts the cooldown and uses up the quota;
                // NovideoRivive runs after the caller's callback because combined delegates run in
                // order.
                noVideo += NovideoRivive;
            }
            this.videoComplete = videoComplete;
            waitResponseCoroutine = StartCoroutine(WaitForAdvertResponse());
            currentType = type;
        }
        else if (videoNotExist != null)
        {
            videoNotExist();
        }
    }

    /// <summary>
    /// Отображает попап с информированием о том что нету доступных видео
    /// </summary>
    /// <param name="onNoVideo">действия при не доступности видео</param>
    private void VideoIsNotAvailable(Action onNoVideo = null)
    {
        // The popup is shown before the callback runs.
        NoVideoAvailable.Show();
        if (onNoVideo != null)
        {
            onNoVideo();
        }
    }

    private void NovideoRivive()
    {
        // Counts a failed revive request as a used revive.
        reviveDate = DateTime.UtcNow;
        MinusAd(eRewardVideoType.Revive);
    }

    private IEnumerator AdwardNo(Action _novideo)
    {
        advertWindow.Active = true;
        advertWindow.SetLoadTint();
        var currentTime = 0f;
        var maxTine = 1f;
        while (currentTime < maxTine)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (_novideo != null)
        {
            _novideo();
        }
        advertWindow.DisableTint();
    }

    private IEnumerator AdwardOk(eRewardVideoType type, Action<bool> videoComplete)
    {

        var time = TICKSREQUEST - (DateTime.UtcNow - loadedAdvertisement).TotalMinutes;
        if (time < MINDELAYAFTERREWEARD)
        {
            loadedAdvertisement = DateTime.UtcNow.AddMinutes(-MINDELAYAFTERREWEARD);
        }
        Debug.Log("TIMI: " + (DateTime.UtcNow - loadedAdvertisement).TotalSeconds);
        advertWindow.Active = true;
        advertWindow.SetLoadTint();
        yield return new WaitForEndOfFrame();
        //если у нас видео мы должны обноваить таймер показа
        if (videoComplete != null)
        {
            videoComplete(true);
        }
        if (type == eRewardVideoType.Revive)
        {
            reviveDate = DateTime.UtcNow;
        }
        MinusAd(type);

        advertWindow.DisableTint();
    }

    /// <summary>
    /// Polls every frame with unscaled time, so a paused time scale does not stall the 10-second
    /// wait; the SDK callback OnAdAvailable fills interstitialAd meanwhile.
    /// </summary>
    private IEnumerator GetFyberAd()
    {
        Debug.Log("Fyber: Requesting interstitial");
        InterstitialRequester.Create()
            .Request();

        var time = 0f;
        while (time < 10f && interstitialAd == null)
        {
            time += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Fyber request time = " + time);
        if (interstitialAd != null)
        {
            Debug.Log("Fyber show video: " + interstitialAd.PlacementId);
            interstitialAd.Start();
            interstitialAd = null;
        }
        else
        {
            if (noInterstitial != null)
            {
                noInterstitial();
            }
        }
    }

    public void AddBoosterMinutes()
    {


        var cooldowns = ConfigLoader.GameConfig.advertCds;

        // Takes the first cooldown entry whose countWon the player has reached, so the list order
        // decides the tier: with entries sorted by descending countWon, the highest reached tier
        // applies.
        var index = cooldowns.FindIndex(w => ProgressCokies.levels.CountWonLevels >= w.countWon);
        // With no matching entry, the cooldown is 30 minutes.
        var min = index == -1 ? 30 : ConfigLoader.GameConfig.advertCds[index].cdMinutes;

        // The new time is only written to PlayerPrefs on the next Save.
        nextFreeBooster = DateTime.UtcNow.AddMinutes(min);
    }

    public IEnumerator WaitForAdvertResponse()
    {
        // The tint covers the screen while waiting up to 10 seconds for a rewarded ad.
        advertWindow.Active = true;
        advertWindow.SetLoadTint();
        Debug.Log("Fyber: Requesting video");
        RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(false)
            .Request();
        var time = 0f;

        // Time is accumulated from unscaled delta time so the wait still ends while the game is
        // paused.
        while (time < 10f && rewardAd == null)
        {
            time += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Fyber request time = " + time);

        if (rewardAd == null)
        {
            Debug.Log("Fyber reward no videos available");
            // Shows the no-video popup and then runs the stored noVideo callbacks, including the
            // revive penalty when it was added.
            VideoIsNotAvailable(noVideo);
        }
        else
        {
            Debug.Log("Fyber show video: " + rewardAd.PlacementId);
            // The cached ad is cleared after starting, so the next request waits for a new one.
            rewardAd.Start();
            rewardAd = null;
        }
        requestIsInProgress = false;
        advertWindow.DisableTint();
    }

    /// <summary>
    /// Определяет есть ли доступная реклама для запроса
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool GetNextAd(eRewardVideoType type)
    {
        // Unlike CheckRewardVideo, this does not run the day or hour resets first, so it can
        // report 0 until one of them runs.
        return CountAvailableAd(type) > 0;
    }
    #endregion



    #region Interface

    /// <summary>
    /// Делает запрос на доступность реклам и показывает ее
    /// </summary>
    public bool RequestInterstitialAd(Action onVideoClosed = null, Action onVideoNotAvailable = null)
    {

        if (disableInterstitial)
        {
            return false;
        }
        // Example: an interstitial closed 4 minutes ago gives 4 < 6, so nothing is shown.
        if ((DateTime.UtcNow - loadedAdvertisement).TotalMinutes < TICKSREQUEST)
        {
            return false;
        }

        if (ProgressCokies.levels.CountWonLevels < COUNTSHOWFROMLEVEL)
        {
            return false;
        }

        // Each call replaces the callbacks used by FinishInterstitial, ChartBoostFailToLoad and
        // GetFyberAd.
        noInterstitial = onVideoNotAvailable;
        InterstitialComplete = onVideoClosed;

        // showedAds starts at 0, so the first interstitial comes from Fyber, then even counts use
        // Fyber and odd counts use Chartboost.
        if (showedAds % 2 != 0)
        {
            ShowAdChart();
        }
        else
        {
            ShowFyberAd();
        }
        Debug.Log("Total ticks " + totalTicks + " show ad");
        // The counter advances even if the chosen network then has no ad, so the next call
        // switches networks.
        showedAds++;

        // True means a show was attempted, not that an ad appeared; the callbacks report the
        // outcome.
        return true;

    }



    /// <summary>
    /// Восстанавливает количество реклам для реванша
    /// </summary>

    public void RefreshRevive()
    {
        // Restores only the count: reviveDate is unchanged and nothing is saved here.
        countAvailableRevive = COUNTREVIVEAD;
    }

    /// <summary>
    /// Сбрасывает лимиты для всех реклам, отбросает указатели последнего отображения
    /// </summary>
    public void Refresh()
    {
        // Does not call Save; the new values reach PlayerPrefs at the next MinusAd, interstitial
        // or quit.
        var currentDate = string.Format("{0:yyyyMMdd}", DateTime.UtcNow);
        countAvailableChest = COUNTCHESTAD;
        countAvailableRevive = COUNTREVIVEAD;
        countAvailableReward = COUNTREWARDAD;
        loadDate = currentDate;
        nextFreeBooster = DateTime.UtcNow;
        Debug.Log("Refresh reward ads");
    }
    #endregion



    #region menu & boosters


    /// <summary>
    /// определяет доступна ли сейчас реклама
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool CheckRewardVideo(eRewardVideoType type)
    {
        // The day reset runs before the hourly revive check, and both run before the count is
        // read, so a quota due to be restored is already counted.
        CheckRefresh();
        CheckRefreshRevive();
        return CountAvailableAd(type) > 0;
    }

    public void MinusAd(eRewardVideoType type)
    {
        // Booster has no counter, so the callback receives 0 for it.
        var count = 0;
        switch (type)
        {
            case eRewardVideoType.Chest:
                countAvailableChest--;
                count = countAvailableChest;
                break;
            case eRewardVideoType.Revive:
                countAvailableRevive--;
                count = countAvailableRevive;
                break;
            case eRewardVideoType.Reward:
                countAvailableReward--;
                count = countAvailableReward;
                break;
            case eRewardVideoType.Booster:
                break;
        }

        if (SetAdvert != null)
        {
            SetAdvert(type, count);
        }
        // Saving after every decrement keeps the quotas if the app is killed before quitting
        // normally.
        Save();
    }


    /// <summary>
    /// Возвращает количество доступных реклам
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private int CountAvailableAd(eRewardVideoType type)
    {
        switch (type)
        {
            case eRewardVideoType.Chest:
                return countAvailableChest;
            case eRewardVideoType.Revive:
                return countAvailableRevive;
            case eRewardVideoType.Reward:
                return countAvailableReward;
            case eRewardVideoType.Booster:
                // Returns 1 once the booster time has passed, otherwise 0.
                return nextFreeBooster <= DateTime.UtcNow ? 1 : 0;
        }
        return 0;
    }



    #endregion

    #region Save

    private void OnApplicationQuit()
    {
        Save();
    }

    private void Save()
    {
        PlayerPrefs.SetString(KEYDATE, loadDate);
        // Dates are stored with DateTime.ToString and read back in Init with DateTime.Parse, both
        // using the current culture.
        PlayerPrefs.SetString(KEYLASTREVIVE, reviveDate.ToString());
        PlayerPrefs.SetInt(KEYCHESTAVAILABLE, countAvailableChest);
        PlayerPrefs.SetInt(KEYREWARDAVAILABLE, countAvailableReward);
        PlayerPrefs.SetInt(KEYREVIVEAVAILABLE, countAvailableRevive);
        PlayerPrefs.SetString(KEYDATEFREEBOOSTER, nextFreeBooster.ToString());
        PlayerPrefs.SetInt(INTERSTITIALSHOW, interstitialShow ? 1 : 0);      
    }
    #endregion
}
