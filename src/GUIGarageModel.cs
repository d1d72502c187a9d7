/*
 * Runs the garage screen, where the player picks, builds and upgrades cars. Start restores the
 * shown car from saved progress in ProgressCokies and builds the car views. It then rebuilds the
 * runtime upgrade timers from the saved upgrade list and either runs the first-run tutorial or a
 * queued one. ChangedCar refreshes every panel for the shown car, and Bought spends currency and
 * blueprints to start a timer that is kept both in Timers and in ProgressCokies.shop.upgrades.
 * Update counts those timers down in unscaled time and grants finished ones, and UpgradeSet later
 * removes the pair and raises the stat. The static currentCar and LoadToCar carry the selection
 * between scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lorvizo.Analytics;
using UnityEngine;
using SmartLocalization;
using Lorvizo.Audio;

public class GUIGarageModel : MonoBehaviour
{
    /// <summary>
    /// Animator bool on mainCanvasAnimator that PreviewModeChange flips on and off.
    /// </summary>
    private const string PREVIEWKEY = "PreviewMode";
    /// <summary>
    /// Animator trigger that SetBlueprints fires when a car has newly arrived blueprints still to
    /// be shown.
    /// </summary>
    private const string KEYBLUEPRINT = "is_carBlueprint_reward";
    public GUIGarageView view;
    public GUIGarageRotator rotator;
    public GUIGarageBlueprint rewardBlueprint;
    public GUIGarageSnapshotManager snapshotManager;
    /// <summary>
    /// Tutorial queued for the next garage visit. Start plays the matching entry from
    /// view.tutorialData and sets this back to none when the dialog ends or when no entry matches.
    /// </summary>
    public static GUIDataTutorial.eTypeTurorial ShowTutorial;
    
    [Serializable]
    public class PlayerCar
    {
        public GameObject go;
        public int armorUp;
        public int damageUp;
        public int speedUp;
        public int fuelUp;
    }
    
    public class CarItem
    {
        public int damageUp;
        public int armorUp;
        public int speedUp;
        public int fuelUp;
    }

    /// <summary>
    /// Runtime state of one upgrade timer, paired with the saved ProgressCokies.Shop.TimersUpgrade
    /// entry that has the same car and key. time is the remaining seconds and startTime the full
    /// duration. pricePrem is the current premium boost price, which Update scales from
    /// startPremPrice by time / startTime.
    /// </summary>
    public class TimeInfo
    {
        public DateTime beginTime;
        public int currentCar;
        public float time;
        public float startTime;
        public float pricePrem;
        public string name;
        public bool ready;
        public float startPremPrice;
    }

    /// <summary>
    /// Timers for all cars. Lookups filter on currentCar plus name, so each car and key pair is
    /// treated as one entry.
    /// </summary>
    public List<TimeInfo> Timers = new List<TimeInfo>();
    private List<CarItem> _carItems = new List<CarItem>();
    public GameObject[] MarkerUpgrade;
    /// <summary>
    /// Set by SetMarkerUpgrade to the car whose markers it is evaluating.
    /// </summary>
    private int realCar;
    public PlayerCar[] playerCarsTest;
    // ReSharper disable once InconsistentNaming
    [SerializeField, Range(0, 500)] private float HeightSpawn = 0;

    public Animator mainCanvasAnimator;
    /// <summary>
    /// Taken from view.SkinnerCars in Start and indexed the same way as ProgressCokies.shop.cars.
    /// </summary>
    private List<CONSkinnerController> carSkinners;
    private int _choosenCar;
    /// <summary>
    /// Last currency and blueprint values seen by Update. A change in any of them re-evaluates the
    /// upgrade markers.
    /// </summary>
    private float LastMoney;
    private float LastPrem;
    private int lastBlDm, lastBlAr, lastBlEn, lastBlFu;

    public GUIDataTutorial.eTypeTurorial loctutorial;

    void Awake()
    {
    }

    void Start()
    {
        // On the first run, car 0 is marked not bought so the tutorial can hand it over through
        // SetCarBought.
        if (!ProgressCokies.progressGame.TutorialPassed)
        {
            MusicManager.StopAllMusic();
            ProgressCokies.shop.cars[0].bought = false;
        }
        
        AudioManager.instance.soundVolume = ProgressCokies.progressGame.soundVolume;
        AudioManager.instance.musicVolume = ProgressCokies.progressGame.musicVolume;
        
        // Cached because the CarUpgrade helpers index into it.
        _carUpgrade = ConfigLoader.CarUpgrade;
        MANGameManager.SetSizeCarSave();
        // LoadToCar overrides the saved choice once and is then reset. Because 0 means no request
        // here, a request for car 0 falls back to the saved choosenCar.
        currentCar = LoadToCar != 0 ? LoadToCar : ProgressCokies.progressGame.choosenCar;
        LoadToCar = 0;
        // The first car whose blueprints reach the required count, and which is neither building
        // nor bought, takes over the view. For example, if car 2 needs 10 blueprints and has 10,
        // currentCar becomes 2.
        for (var i = 0; i < ConfigLoader.CarUpgrade.Cars.Count; i++)
        {
            var needBp = ConfigLoader.CarUpgrade.Cars[i].CountBluePrint;
            if (ProgressCokies.shop.cars[i].BluePrint >= needBp && !ProgressCokies.shop.cars[i].building &&
                !ProgressCokies.shop.cars[i].bought)
            {
                currentCar = i;
                break;
            }
        }

        // Can override the choice again: the last car whose bluePrintShow equals 2 wins.
        CheckSecondBlueprint();
        playerCar = ProgressCokies.shop.cars[currentCar];

        // One prefab per configured car, in config order, so the view's car indices match the
        // shop's car indices.
        List<GameObject> gos = new List<GameObject>();
        for (int i = 0; i < _carUpgrade.Cars.Count; i++)
            gos.Add(ConfigLoader.CarUpgrade.Cars[i].Car);

        view.premWindow.IsBuyCar += PremWindow_IsBuyCar;
        view.Init(gos.ToArray());

        view.SetToAllParameters(playerCar.damageProgress, playerCar.armorProgress, playerCar.speedProgress, playerCar.fuelProgress);

        carSkinners = view.SkinnerCars;
        // Draws each car from saved progress only. Timers is still empty at this point because
        // SetTimers runs later, and _choosenUp is empty.
        for (int i = 0; i < carSkinners.Count; i++)
        {
            SetCurrentSkinner(i);
            carSkinners[i].SetWeapon(0);
            carSkinners[i].ShowShooter = false;
        }
        
        MusicManager.SetChangeCar(currentCar);
        UpdateProgressCar();
        _choosenUp = string.Empty;
        // Must run before Init, because Init calls ChangedCar, which passes Timers to the view and
        // looks up running upgrades.
        SetTimers();

        Init();
        GetProgress();
        SetMarkerUpgrade(currentCar);

      MANGameManager.StateChange(MANGameManager.eStates.Garage, true);

      GUIUpperPanel.Instance.SetGarageView(false, false);
      
      // Kept in a field so that OnDisable can stop this coroutine.
      StartBackMusic = StartMusic();
      StartCoroutine(StartBackMusic);
      MusicManager.StartGarageEffect();
      
      // Starts or stops the timer sound for the shown car.
      TimersUpgrade();
      

        // First-run path: SetTutorial takes over, and the back action is not registered here.
        if (!ProgressCokies.progressGame.TutorialPassed)
        {
            SetTutorial();
            return;
        }
            
        // A queued tutorial disables the preview button, the top panel and raycasts while its
        // dialog plays. The completion callback restores them, registers the back action and
        // clears the queue. NextDialog receives each step.
        if (ShowTutorial != GUIDataTutorial.eTypeTurorial.none)
        {
            var tr = view.tutorialData.tutorialGarage.Find(w => w.type == ShowTutorial);
            if (tr != null)
            {
                view.previewButton.gameObject.SetActive(false);
                GUIUpperPanel.Instance.ButtonsInteractable = false;
                var canGroup = view.UpgradeTutorials.GetComponent<CanvasGroup>();
                if (canGroup != null)
                    canGroup.blocksRaycasts = false;
                view._animatorTutorial.SetBool("ShowTutorial", true);
                view.tutorialData.dialog.ShowDialogPack(ConfigLoader.Dialogue(tr.NameDialog), () =>
                {
                    MANInputBackManager.Instance.RegisterAction(GetBack);
                    if (ShowTutorial == GUIDataTutorial.eTypeTurorial.upgradeCar)
                    {
                        OnCloseTutorialUpgrade();
                    }
                    // The swipe hint stays visible only after the collectCar tutorial.
                    view.SwipeObject.SetActive(ShowTutorial == GUIDataTutorial.eTypeTurorial.collectCar);
                    view.previewButton.gameObject.SetActive(true);
                    GUIUpperPanel.Instance.ButtonsInteractable = true;
                    view._animatorTutorial.SetTrigger("Tutorial_end");
                    ShowTutorial = GUIDataTutorial.eTypeTurorial.none;
                }, NextDialog, null, true);
            }
            else
                ShowTutorial = GUIDataTutorial.eTypeTurorial.none;
        }
        else
        {
            // No tutorial is queued, so the tutorial UI is hidden and back is registered at once.
            view._animatorTutorial.SetBool("ShowTutorial", false);
            view.UpgradeTutorials.SetActive(false);
            MANInputBackManager.Instance.RegisterAction(GetBack);
        }
    }

    private void OnCloseTutorialUpgrade()
    {
        view.SetTutorialArrowBack();
    }

    /// <summary>
    /// Waits for the change-car sound length of the saved choosenCar plus 0.5 s, counted in
    /// unscaled time, then starts the background music. For example, a 2 s sound gives a 2.5 s
    /// wait, even while the time scale is paused.
    /// </summary>
    IEnumerator StartMusic()
    {
        var currentTime = 0f;
        var maxTime = MusicManager.GetChangeCar(ProgressCokies.progressGame.choosenCar) + 0.5f;
        while(currentTime < maxTime)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
            
        MusicManager.GarageBackMusic();

    }

    /// <summary>
    /// Reacts only during the upgradeCar tutorial. It mirrors the dialog step into the "Tutorial"
    /// animator int and sets what the player can touch at that step. Step 1 blocks input behind the
    /// overlay and disables Next. Step 2 lets taps through but keeps Next disabled, so the dialog
    /// advances from Bought or UpgradeSet through NextStep. Step 4 enables Next again.
    /// </summary>
    void NextDialog(int index)
    {
        if (ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) return;

        view._animatorTutorial.SetInteger("Tutorial", index);
        switch (index)
        {
            case 1:
                view.alphaTutorial.blocksRaycasts = true;
                view.tutorialData.dialog.SetTriggerAnimation("ShowUpDialog");
                view.tutorialData.dialog.InteractableNextButton = false;
                break;
            case 2:
                view.alphaTutorial.blocksRaycasts = false;
                view.tutorialData.dialog.InteractableNextButton = false;
                break;
            case 3:
                break;
            case 4:
                view.tutorialData.dialog.InteractableNextButton = true;
                break;
        }
    }

    private void CheckSecondBlueprint()
    {
        // Checks every shop car in order, so when several cars have bluePrintShow equal to 2, the
        // highest index is kept.
        for (var i = 0; i < ProgressCokies.shop.cars.Length; i++)
        {
            var secondBlPrint = ProgressCokies.shop.cars[i].bluePrintShow;
            var complited = ProgressCokies.shop.cars[i].BluePrint >= ConfigLoader.CarUpgrade.Cars[i].CountBluePrint && secondBlPrint != 0;
            if (secondBlPrint == 2)
            {
                currentCar = i;
            }
        }
    }

    /// <summary>
    /// Waits in unscaled time for the portrait animator's current state to finish. It then shows
    /// car 0 at HeightSpawn, hides the portrait, enables Next again and removes the placeholder
    /// back action registered by SetNextTutorialDialog.
    /// </summary>
    IEnumerator FamilyLost()
    {
        float time = view.FamilyPortrate.GetCurrentAnimatorStateInfo(0).length;
        var currentTime = 0f;
        while(currentTime < time)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
       view.ActiveCarInGarage(0, true, HeightSpawn);
        view.FamilyPortrate.gameObject.SetActive(false);
       view.NameCars.SetActive(true);
       view.FamilyPortrateParent.gameObject.SetActive(false);
       view.dialogue.InteractableNextButton = true;
       MANInputBackManager.Instance.DestroyLast(EmptyFunc);
       
       view.TapToContinueParent.SetActive(true);
       view.alphaPortrate.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// At step 2 of the TutMechanic dialog, it disables Next, shows the portrait and registers
    /// EmptyFunc as the back action before FamilyLost runs. Pressing back during the animation
    /// therefore does nothing.
    /// </summary>
    void SetNextTutorialDialog(int index)
    {
        if (index != 2) return;
        view.dialogue.InteractableNextButton = false;
        view.alphaPortrate.gameObject.SetActive(false);
        view.FamilyPortrateParent.SetActive(true);
        view.TapToContinueParent.SetActive(false);
        view.FamilyPortrate.gameObject.SetActive(true);
        MANInputBackManager.Instance.RegisterAction(EmptyFunc);
        StartCoroutine(FamilyLost());
    }

    /// <summary>
    /// Do-nothing back action. The same method is passed to both RegisterAction and DestroyLast.
    /// </summary>
    void EmptyFunc()
    {
        
    }

    /// <summary>
    /// First-run setup. It hides the upgrade and blueprint UI, locks car switching and the top
    /// panel, and shows car 0 hidden (ActiveCarInGarage with false). When the TutMechanic dialog
    /// finishes, SetCarBought grants the car and then SetEndDialogue runs.
    /// </summary>
    void SetTutorial()
    {
        view.progresses.gameObject.SetActive(false);
        view.ParentBl.gameObject.SetActive(false);
        GUIUpperPanel.Instance.ButtonsInteractable = false;
        GUIUpperPanel.Instance.ActivePlus = false;
        view.BlockChange = true;
        for (int i = 0; i < view.ChildsUpgrades.Length; i++)
            view.ChildsUpgrades[i].SetActive(false);
        view.ActiveCarInGarage(0,false);
        view.previewButton.gameObject.SetActive(false);
        view.NameCars.SetActive(false);
        view.FamilyPortrateParent.SetActive(true);
        view.ActiveUpgrades = false;

        GUIUpperPanel.Instance.backButton.gameObject.SetActive(false);

        SCRDialogueBase data = ConfigLoader.Dialogue("TutMechanic");
        view.dialogue.ShowDialogPack(data, null, SetNextTutorialDialog, () =>
        {
            SetCarBought(() => SetEndDialogue());
        }, false);
    }

    void TimersUpgrade()
    {
        // The timer sound plays while the shown car has at least one timer that is not ready yet.
        if (Timers.FindAll(w => !w.ready && w.currentCar == currentCar).Count != 0)
        {
            Debug.Log("start music upgrade");
            MusicManager.SoundTimeUpgrade();
        }
        else
        {
            MusicManager.StopTimeUpgrade();
        }

    }

    /// <summary>
    /// When the closing dialog ends, it opens and loads the first level flagged activatedLevel,
    /// marks the tutorial passed and logs the step.
    /// </summary>
    void SetEndDialogue()
    {
        SCRDialogueBase data = ConfigLoader.Dialogue("TutMechanicEnd");
        view.dialogue.ShowDialogPack(data, () =>
        {
            var level = ProgressCokies.levels.levelTasks.Find(w => w.activatedLevel);
            level.isOpen = true;
            view.BlockChange = false;

            MANLevelBuilder.LoadLevel(level.id, false);

            ProgressCokies.progressGame.TutorialPassed = true;
            GlobalGame.Instance.LogEvent("Tutorial", new Dictionary<string, object>()
            {
                {"step_name", "Garage"}
            });
        }, null, null, false);
    }

    /// <summary>
    /// For each timer of the shown car, it shows the coefficient of the level being upgraded to.
    /// The CarUpgrade overload with next=true reports the current progress + 1.
    /// </summary>
    void GetProgress()
    {
        var res = Timers.FindAll(w => w.currentCar == currentCar);
        view.ClearProgressSet();
        if (res == null) return;
        for (int i = 0; i < res.Count; i++)
        {
            int upgrade;
            var value = CarUpgrade(res[i].name, currentCar, out upgrade);
            view.SetModeProgressGet(res[i].name, DPGameConfig.GetSelfCoofByKey(currentCar, res[i].name, upgrade));
        }
    }

    void ClearProgress()
    {
        view.ClearProgressSet();
    }

    /// <summary>
    /// Acts only on a successful purchase while the shown car has index 3. It charges the first
    /// premium price, marks the car bought, refreshes the view and plays the reveal animation. Car
    /// switching stays locked until OnComplete runs.
    /// </summary>
    private void PremWindow_IsBuyCar(bool res)
    {
        if (res)
        {
            if (currentCar != 3) return;
            ProgressCokies.achivs.Champion.IncreaseValue(1);
            ProgressCokies.shop.AddPremMoney(-DPPrices.GetPremCar4().prices[0].value, "Buy premium car","Garage");
            ProgressCokies.shop.cars[currentCar].bought = true;
            GlobalGame.Instance.UpdateMaxCapacity();
            AnalyticsManager.Log_Event("garage", "Buy car_" + (currentCar+1), "level_"+ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.lastid).indexMission);
            GlobalGame.Instance.LogEvent("Get_New_Car",new Dictionary<string, object>()
            {
                {"car_id", currentCar}
            });
            ChangedCar(currentCar);
            carSkinners[currentCar].SetAllCarNormalWithAnimation(OnComplete);
            MusicManager.AddBluePrintFinish();
            view.BlockChange = true;
        }        
    }

    /// <summary>
    /// Wires the view's upgrade and boost events and shows unbought cars as holograms. When the
    /// shop panel closes it refreshes the purchase panel and the car, but only while this object is
    /// active.
    /// </summary>
    void Init()
    {
        view.upgradeButton += UpgradeChange;
        view.boostButton += Boost;
        view.GoToCar(currentCar);
        for (int i = 0; i < carSkinners.Count; i++)
            carSkinners[i].SetAllCarHolographic(!ProgressCokies.shop.cars[i].bought);
        ChangedCar(currentCar);
        GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Garage);
        GUIUpperPanel.Instance._newShopPanel.OnClose += () =>
        {
            if (!gameObject.activeSelf)
                return;
            BuyStatsUpdate(_choosenUp);
            ChangedCar(currentCar);
        };
        GUIUpperPanel.Instance.Money = ProgressCokies.shop.Money;
        GUIUpperPanel.Instance.Premium = ProgressCokies.shop.premMoney;
        GUIUpperPanel.Instance.backButton.onClick.AddListener(() => { GetBack(); });
    }

    /// <summary>
    /// Saves the shown car as the chosen one only if it is bought; otherwise the previous choice
    /// stays. The user properties then describe that chosen car. stars_car_rating uses integer
    /// division, so 12 upgrades report 2.
    /// </summary>
    private void GetBack()
    {
        if (ProgressCokies.shop.cars[currentCar].bought)
            ProgressCokies.progressGame.choosenCar = currentCar;
        MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu);
        LogicCrossMenu.StartState = MANGameManager.PrevState;
        int currCar = ProgressCokies.progressGame.choosenCar;
        GlobalGame.Instance.SetUserProperties(new Dictionary<string, object>
        {
            {"curr_car", currCar },
            {"stars_car_rating", ProgressCokies.shop.cars[currCar].CountUpgrades / 5 },
            {"level_missile", ProgressCokies.shop.cars[currCar].damageProgress },
            {"level_armor", ProgressCokies.shop.cars[currCar].armorProgress },
            {"level_engine", ProgressCokies.shop.cars[currCar].speedProgress },
            {"level_fuel", ProgressCokies.shop.cars[currCar].fuelProgress }
        });
    }

    /// <summary>
    /// The bar starts at the count before newly arrived blueprints. For example, BluePrint 8 with
    /// bluePrintShow 3 starts at 5. Shop data is read by car and config by currentCar; ChangedCar
    /// makes these equal before calling.
    /// </summary>
    void SetBlueprints(int car, bool showupg = true)
    {
        int currentProgress = ProgressCokies.shop.cars[car].BluePrint - ProgressCokies.shop.cars[car].bluePrintShow;

        bool cmp = currentProgress >= ConfigLoader.CarUpgrade.Cars[currentCar].CountBluePrint;
        StartCoroutine( view.SetBluePrintProgress(!ProgressCokies.shop.cars[car].bought, currentCar, currentProgress, ProgressCokies.shop.cars[car].bluePrintShow, cmp, showupg));
        // New blueprints play the reward animation, and CheckAnimation then redraws the bar with
        // the full count.
        if (ProgressCokies.shop.cars[car].bluePrintShow != 0)
        {
            mainCanvasAnimator.SetTrigger(KEYBLUEPRINT);
            rewardBlueprint.SetIndex(currentCar-1);
            rewardBlueprint.GetCount(ProgressCokies.shop.cars[car].bluePrintShow);
            StartCoroutine(CheckAnimation(car, ProgressCokies.shop.cars[car].BluePrint >= ConfigLoader.CarUpgrade.Cars[currentCar].CountBluePrint, showupg));
        }
        BuyStatsUpdate(_choosenUp);

        // A car whose construction is still running resumes its countdown coroutine.
        if (ProgressCokies.shop.cars[car].building)
        {
            view.SetBuilding();
            Build();
        }
    }

    /// <summary>
    /// Waits in real time for the canvas animator's current state plus 0.5 s, so the bar is redrawn
    /// after the reward animation.
    /// </summary>
    IEnumerator CheckAnimation(int car, bool show, bool showUpg)
    {
        yield return new WaitForSecondsRealtime(mainCanvasAnimator.GetCurrentAnimatorStateInfo(0).length + 0.5f);
        StartCoroutine(view.SetBluePrintProgress(!ProgressCokies.shop.cars[car].bought, currentCar, ProgressCokies.shop.cars[car].BluePrint, ProgressCokies.shop.cars[car].bluePrintShow, show, showUpg));
    }

    /// <summary>
    /// Rebuilds Timers from the saved upgrades. Remaining time is the duration of the level being
    /// upgraded to minus the time elapsed since timerStart, clamped at 0. For example, with a 600 s
    /// duration started 250 s ago, time is 350; startPremPrice is ppm × 10 and pricePrem is ppm ×
    /// 6, using whole minutes rounded up.
    /// </summary>
    void SetTimers()
    {
        List<ProgressCokies.Shop.TimersUpgrade> timers = ProgressCokies.shop.upgrades;
        for (int i = 0; i < timers.Count; i++)
        {
            TimeInfo info = new TimeInfo();
            info.currentCar = timers[i].car;
            info.name = timers[i].key;
            // A timer saved as ready was already granted; Update grants only the ones not ready.
            info.ready = timers[i].ready;
            float pricePerMin = DPPrices.GetPriceForMinute();
            info.beginTime = timers[i].timerStart;
            var time = DateTime.UtcNow - timers[i].timerStart;
            DataCarUpgrade upg = CarUpgrade(info.name, info.currentCar);
            JSONBundle[] prices = CarUpgradePrice(info.name, info.currentCar);
            float maxTimeUpgrade = DPGameConfig.GetTimeConfig(info.currentCar, info.name, CurrentUpgrade(info.name, info.currentCar) + 1);
            info.time = Mathf.Clamp(maxTimeUpgrade - (float)time.TotalSeconds, 0f, float.PositiveInfinity);
            info.startPremPrice = pricePerMin * Mathf.Ceil(maxTimeUpgrade / 60f);
            info.pricePrem = pricePerMin * Mathf.Ceil(info.time / 60f);
            info.startTime = maxTimeUpgrade;
            Timers.Add(info);
            // Only timers of the shown car are pushed to the view here; ChangedCar shows the
            // others when their car is selected.
            if (info.currentCar == currentCar)
                view.SetBought(info.name, info.startTime, info.pricePrem);
        }
    }

    void AddTimer()
    {
    }
    
    /// <summary>
    /// Static, so the selection survives scene reloads. Many methods read this directly instead of
    /// taking a car parameter.
    /// </summary>
    public static int currentCar = 0;
    /// <summary>
    /// Car to show on the next Start; Start reads it once and resets it to 0.
    /// </summary>
    public static int LoadToCar = 0;

    private bool _previewMode;
    /// <summary>
    /// Toggles preview. On entry, the capture button appears only for bought cars, and the car is
    /// drawn solid with its real upgrade levels. On exit, unbought cars go back to holograms and
    /// ChangedCar redraws the normal view.
    /// </summary>
    public void PreviewModeChange(bool shot)
    {
        view.SwipeObject.SetActive(false);
        _previewMode = !_previewMode;

        rotator.PreviewMode = _previewMode;
        mainCanvasAnimator.SetBool(PREVIEWKEY, _previewMode);
        if (_previewMode)
        {
            snapshotManager.captureButton.gameObject.SetActive(ProgressCokies.shop.cars[currentCar].bought);
            snapshotManager.SetSnapshot(currentCar);
            var selfCar = ProgressCokies.shop.cars[currentCar];
            carSkinners[currentCar].SetAllUpgrades(selfCar.damageProgress, selfCar.speedProgress, selfCar.armorProgress, selfCar.fuelProgress);
            carSkinners[currentCar].SetAllCarHolographic(false);
        }
        else
        {
            carSkinners[currentCar].SetAllCarHolographic(!ProgressCokies.shop.cars[currentCar].bought);
            ChangedCar(currentCar);
        }
    }

    /// <summary>
    /// Does nothing until the shown car has enough blueprints. It then marks the car as building
    /// and stores the UTC finish time in the shop data, so a later visit can resume the countdown
    /// through SetBlueprints.
    /// </summary>
    public void BluePrintCheck(Action callback = null)
    {
        if (ProgressCokies.shop.cars[currentCar].BluePrint < ConfigLoader.CarUpgrade.Cars[currentCar].CountBluePrint)
        {
            return;
        }
        ProgressCokies.shop.cars[currentCar].building = true;
        float sec = DPGameConfig.GetConstructTime(currentCar);
        ProgressCokies.shop.cars[currentCar].constructTime = DateTime.UtcNow.AddSeconds(sec);

        view.SetBuilding();
        Build();
    }

    /// <summary>
    /// Grants the shown car and clears its building flag. Car 0 is refreshed with showUpg false,
    /// which is the path the tutorial takes. Car switching stays locked until the reveal animation
    /// calls OnComplete, and the optional callback runs after that.
    /// </summary>
    public void SetCarBought(Action callback = null)
    {
        MusicManager.AddBluePrintFinish();
        GlobalGame.Instance.LogEvent("Get_New_Car",new Dictionary<string, object>()
        {
            {"car_id", currentCar}
        });
        ProgressCokies.shop.cars[currentCar].bought = true;
        GlobalGame.Instance.UpdateMaxCapacity();
        ProgressCokies.shop.cars[currentCar].building = false;
        AnalyticsManager.Log_Event("garage", "Open car_"+ (currentCar+1), "level_" + ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.lastid).indexMission);
        if (currentCar != 0)
        {
            ChangedCar(currentCar);
        }
        else
        {
            ChangedCar(currentCar, false);
        }

        carSkinners[currentCar].SetAllCarNormalWithAnimation(() =>
        {
            OnComplete();
            if (callback != null)
                callback();
        });
        view.BlockChange = true;
    }

    /// <summary>
    /// Keeps the coroutine in a field so that ChangedCar can stop it when the player switches cars.
    /// </summary>
    private void Build()
    {
        setBuildTime = SetBuildTime();
        StartCoroutine(setBuildTime);
    }

    private IEnumerator setBuildTime;
    IEnumerator StartBackMusic;
    private ProgressCokies.Shop.Car playerCar;

    /// <summary>
    /// Each frame until the stored finish time passes, it reports the remaining seconds and the
    /// fraction done. For example, a 3600 s build with 900 s left gives (3600 − 900) / 3600 = 0.75.
    /// It reads currentCar on every frame, which is why ChangedCar stops it.
    /// </summary>
    IEnumerator SetBuildTime()
    {
        while (DateTime.UtcNow.Ticks < ProgressCokies.shop.cars[currentCar].constructTime.Ticks)
        {
            float totalSeconds = Mathf.Clamp((float)(ProgressCokies.shop.cars[currentCar].constructTime - DateTime.UtcNow).TotalSeconds, 0f, float.PositiveInfinity);
            float needTime = DPGameConfig.GetConstructTime(currentCar);
            float progress = (needTime - totalSeconds) / needTime;

            view.SetBuildTime(totalSeconds, progress, PriceBuilding(totalSeconds));
            yield return new WaitForEndOfFrame();
        }

        view.SetReadyToBuild();
    }

    /// <summary>
    /// Charges premium for the remaining time, or opens the premium shop if the player cannot
    /// afford it. Moving the finish time to now makes the SetBuildTime loop exit on its next frame.
    /// </summary>
    public void BoostBuildTime()
    {
        float totalSeconds;

        var currTime = ProgressCokies.shop.cars[currentCar].constructTime;
        var now = DateTime.UtcNow;
        var s = currTime - now;
        totalSeconds = (float) s.TotalSeconds;
        
        float price = PriceBuilding(totalSeconds);
        if (ProgressCokies.shop.premMoney < price)
        {
            GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Premium, (int) price,
                SCRShopMagazine.eTypeShopBuy.Coins);
        }
        else
        {
            ProgressCokies.shop.cars[currentCar].constructTime = DateTime.UtcNow;
            view.SetBuildTime(0f, 1f, PriceBuilding(totalSeconds));
            ProgressCokies.shop.AddPremMoney(-(int) price, "Boost Build Car "+currentCar, string.Empty);
        }
    }

    /// <summary>
    /// Unlocks car switching once a reveal animation has finished.
    /// </summary>
    private void OnComplete()
    {
        view.BlockChange = false;
    }

    /// <summary>
    /// Key of the upgrade whose purchase panel is open ("Damage", "Fuel", "Speed" or "Armor"), or
    /// empty when none is open.
    /// </summary>
    string _choosenUp = string.Empty;

    /// <summary>
    /// Switches the shown car and refreshes every panel; the change-car sound plays only when the
    /// shown car was another one.
    /// </summary>
    public void ChangedCar(int index, bool showUpg = true)
    {
        // Clears any open upgrade choice, so SetCurrentSkinner below draws only saved progress
        // plus running timers.
        _choosenUp = string.Empty;
        // Kept so that the change-car sound plays only when the car actually changed.
        int prevCar = currentCar;
        currentCar = index;
        if (view.SwipeObject.activeSelf)
            view.SwipeObject.SetActive(false);
        view.HideBuyStatistics();
        view.Stars.SetStarProgress(currentCar);
        playerCar = ProgressCokies.shop.cars[currentCar];
        view.SetToAllParameters(playerCar.damageProgress, playerCar.armorProgress, playerCar.speedProgress, playerCar.fuelProgress);
        view.SetAllNewStatistics(Timers.ToArray(), currentCar);
        view.SetFuelCost(DPGameConfig.GetNeedFuel(index));

        // Stops the previous car's build countdown. SetBlueprints restarts it if the new car is
        // building.
        if (setBuildTime != null)
            StopCoroutine(setBuildTime);
        if (_choosenUp != string.Empty && Timers.FindIndex(w => w.currentCar == index && w.name == _choosenUp) == -1)
        {
            if (!isMaxStats(_choosenUp))
            {
                DataCarUpgrade upg = CarUpgrade(_choosenUp, currentCar);
                JSONBundle[] prices = CarUpgradePrice(_choosenUp, currentCar);
                float time = DPGameConfig.GetTimeConfig(currentCar,_choosenUp, CurrentUpgrade(_choosenUp, -1) + 1);
                int cost = DPPrices.CurrencyId2Name(prices[0].prices[0].currencyId) == "Coins" ?  ProgressCokies.shop.Money : ProgressCokies.shop.premMoney;
                view.SetBuyStatistics(_choosenUp, _choosenUp, time, CountBluePrints(_choosenUp), cost, prices, upg.UpgradeTexture);
            }
            else
            {
                view.HideBuyStatistics();
            }
        }
        SetBlueprints(index, showUpg);
        
        UpdateProgressCar();
        // Enables the Animator on child 1 only for bought cars. Any exception from a missing child
        // or component is ignored.
        try
        {
            if (playerCar.bought)
            {
                view.SkinnerCars[currentCar].transform.GetChild(1).GetComponent<Animator>().enabled = true;
            }
            else
            {
                view.SkinnerCars[currentCar].transform.GetChild(1).GetComponent<Animator>().enabled = false;
            }
        }
        catch (Exception){}

        SetCurrentSkinner(currentCar);
        SetMarkerUpgrade(currentCar);
        GetProgress();
        TimersUpgrade();
        // Shows only the name label whose child index equals the car index.
        for (int i = 0; i < view.NameCars.transform.childCount; i++)
        {
            view.NameCars.transform.GetChild(i).gameObject.SetActive(i == index);
        }
        // The motor sound is stopped first and restarted only for bought cars.
        MusicManager.StopGarageMotor();
        if (prevCar != index)
        {
            if(playerCar.bought)
                MusicManager.SetChangeCar(index);
        }
        if(playerCar.bought)
            MusicManager.MotorGarageCar();
    }

    void Block()
    {
        StartCoroutine(BlockChangeCar());
    }

    /// <summary>
    /// Waits as long as view.BlockAnim stays true.
    /// </summary>
    IEnumerator BlockChangeCar()
    {
        yield return StartCoroutine(Blocking());
    }

    IEnumerator Blocking()
    {
        while (view.BlockAnim)
        {
            Debug.Log("block bl");
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Closes the purchase panel and redraws the car without the preview level of the chosen stat.
    /// </summary>
    public void ClosedBuy()
    {
        _choosenUp = string.Empty;
        view.SetProgressGet(string.Empty, 0f);
        SetCurrentSkinner(currentCar);
        GetProgress();
    }

    /// <summary>
    /// Finishes a running timer for premium, or shows the coins window when premium is short. The
    /// saved timerStart is moved back by totalTime, so a restart computes 0 seconds left. The
    /// runtime time is set to 0, so Update grants the upgrade on its next frame. The price is
    /// truncated to an int before it is charged.
    /// </summary>
    void Boost(string key)
    {
        TimeInfo res = Timers.Find(w => w.name == key && w.currentCar == currentCar);
        ProgressCokies.Shop.TimersUpgrade upg = ProgressCokies.shop.upgrades.Find(w => w.car == currentCar && w.key == key);
        if (res != null)
        {
            if (res.pricePrem > ProgressCokies.shop.premMoney)
            {
                GUIUpperPanel.Instance.CoinsWindow.gameObject.SetActive(true);
            }
            else
            {
                List<GUIShopPanel.UpAnimation> list_anim = new List<GUIShopPanel.UpAnimation>();
                upg.timerStart = DateTime.UtcNow.AddSeconds(-upg.totalTime);
                res.time = 0;
                Debug.Log("minus price prem = " + res.pricePrem);
                list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, -(int) res.pricePrem));
                ProgressCokies.shop.AddPremMoney(-(int) res.pricePrem,
                    "Boost Timer Upgrade " + res.name + " on car " + res.currentCar, "Garage");
                GUIUpperPanel.Instance._shopPanelAnimationDownPlay(list_anim);
                GUIUpperPanel.Instance.UpdatePanel();
            }
        }
    }

    /// <summary>
    /// Handler for view.upgradeButton; it opens the purchase panel for the key.
    /// </summary>
    void UpgradeChange(string key)
    {
        BuyStatsUpdate(key);
    }

    /// <summary>
    /// needB is the number of blueprints required, countB the number owned, and money the currency
    /// name. Checks run in this order: coins short, gold short, blueprints short; each opens the
    /// matching shop window. The timer is built from _choosenUp, which BuyStatsUpdate set when the
    /// panel opened, while the blueprint deduction follows key.
    /// </summary>
    public void Bought(int needB, int countB, int price, string key, string money)
    {
        if (ShowTutorial == GUIDataTutorial.eTypeTurorial.upgradeCar)
        {
            // In the upgrade tutorial, key fills an empty choice, and the dialog advances on every
            // purchase attempt.
            if (_choosenUp == string.Empty)
            {
                _choosenUp = key;
            }
            view.tutorialData.dialog.NextStep();
        }

        // A key that matches no case keeps the armor blueprint shop type.
        var price_key = SCRShopMagazine.eTypeShopBuy.BluePrintArmor;
        switch (key)
        {
            case "Armor":
                price_key = SCRShopMagazine.eTypeShopBuy.BluePrintArmor;
                break;
            case "Fuel":
                price_key = SCRShopMagazine.eTypeShopBuy.BluePrintFuel;
                break;
            case "Damage":
                price_key = SCRShopMagazine.eTypeShopBuy.BluePrintRocket;
                break;
            case "Speed":
                price_key = SCRShopMagazine.eTypeShopBuy.BluePrintEngine;
                break;
        }
        if (price > ProgressCokies.shop.Money && money == "Coins")
        {
            MusicManager.SetButtonMusic();
            GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Coins, price, SCRShopMagazine.eTypeShopBuy.Coins);
        }
        else if (price > ProgressCokies.shop.premMoney && money == "Gold")
        {
            MusicManager.SetButtonMusic();
            GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Premium, price, SCRShopMagazine.eTypeShopBuy.Coins);
        }
        else if (needB > countB)
        {
            MusicManager.SetButtonMusic();
            GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Blueprints, needB, price_key);
        }
        else
        {
            MusicManager.OnBayShop(0);
            JSONBundle[] prices = CarUpgradePrice(_choosenUp, currentCar);
            TimeInfo info = new TimeInfo();
            ProgressCokies.Shop.TimersUpgrade upg = new ProgressCokies.Shop.TimersUpgrade();

            info.beginTime = upg.timerStart = DateTime.UtcNow;
            float pricePerMin = DPPrices.GetPriceForMinute();
            // The duration is the one for the level after the current one, shared by the saved
            // entry and the runtime entry.
            info.time = upg.totalTime = info.startTime =
                DPGameConfig.GetTimeConfig(currentCar, _choosenUp, CurrentUpgrade(_choosenUp, -1) + 1);
            info.name = upg.key = _choosenUp;
            info.currentCar = upg.car = currentCar;
            // Premium boost price is minutes × pricePerMin, with a minimum of 1 and no rounding.
            // For example, 600 s at 2 per minute gives 20, and 20 s gives 0.67, raised to 1.
            info.startPremPrice = info.pricePrem = Mathf.Clamp(upg.totalTime / 60 * pricePerMin, 1, float.PositiveInfinity);

            List<GUIShopPanel.UpAnimation> list_anim = new List<GUIShopPanel.UpAnimation>();

            // Coins are spent through SetMoney and any other currency through AddPremMoney, both
            // with a negative amount.
            if (money == "Coins")
            {
                list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Coins, price));
                ProgressCokies.shop.SetMoney(-price, "Upgrage " + info.name + " on car " + info.currentCar, "Garage");
            }
            else
            {
                list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, price));
                ProgressCokies.shop.AddPremMoney(-price, "Upgrade " + info.name + " on car " + info.currentCar, "Garage");
            }

            switch (key)
            {
                case "Armor":
                    list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlArror, needB));
                    ProgressCokies.shop.bluePrintArmor -= needB;
                    break;
                case "Fuel":
                    list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlFuel, needB));
                    ProgressCokies.shop.bluePrintFuel -= needB;
                    break;
                case "Damage":
                    list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlDamege, needB));
                    ProgressCokies.shop.bluePrintDamage -= needB;
                    break;
                case "Speed":
                    list_anim.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlEngine, needB));
                    ProgressCokies.shop.bluePrintSpeed -= needB;
                    break;
            }

            // Both lists get the entry, because UpgradeSet removes the pair by car and key from
            // both.
            ProgressCokies.shop.upgrades.Add(upg);
            Timers.Add(info);
            TimersUpgrade();
            view.SetBought(_choosenUp, info.startTime, prices[2].prices[0].value);
            SetMarkerUpgrade(currentCar);
            GUIUpperPanel.Instance._shopPanelAnimationDownPlay(list_anim);
            GUIUpperPanel.Instance.UpdatePanel();
            
            ProgressCokies.achivs.Mech1.IncreaseValue(1);
            ProgressCokies.achivs.Mech2.IncreaseValue(1);
            ProgressCokies.achivs.Mech3.IncreaseValue(1); 
        }
    }

    /// <summary>
    /// Stops every garage sound and coroutine and clears the shop panel's close callback when the
    /// screen goes away.
    /// </summary>
    void OnDisable()
    {
        MusicManager.StopBackGarage();
        MusicManager.StopGarageMotor();
        MusicManager.StopGarageEffect();
        MusicManager.StopTimeUpgrade();
        StopAllCoroutines();
        if(StartBackMusic != null)
            StopCoroutine(StartBackMusic);

        GUIUpperPanel.Instance._shopPanel.onClose = null;
    }

    /// <summary>
    /// Collects a finished upgrade for the shown car. A timer for key on currentCar must exist in
    /// both lists; otherwise FindIndex returns −1 and RemoveAt throws. Toggling the particle object
    /// off and on restarts its effect.
    /// </summary>
    public void UpgradeSet(string key)
    {
        if (ShowTutorial == GUIDataTutorial.eTypeTurorial.upgradeCar)
        {
            view.tutorialData.dialog.NextStep();
        }
        
        if (view._upgParticle != null)
        {
            view._upgParticle.gameObject.SetActive(false);
            view._upgParticle.gameObject.SetActive(true);
        }
        Timers.RemoveAt(Timers.FindIndex(w => w.name == key && w.currentCar == currentCar));
        ProgressCokies.shop.upgrades.RemoveAt(ProgressCokies.shop.upgrades.FindIndex(w => w.key == key && w.car == currentCar));
        UpgradeComplete(key);
        view.HideItem(key);
        UpdateProgressCar();
        ClearProgress();
        GetProgress();
        
        // The extra effect plays each time the total upgrade count reaches a multiple of 5, such
        // as 5 or 10.
        if (ProgressCokies.shop.cars[currentCar].CountUpgrades % 5 == 0)
        {
            particleUpd.Play();
        }
        
        view.Stars.SetStarProgress(currentCar);
    }

    [SerializeField] ParticleSystem particleUpd;
    private CarUpgrade _carUpgrade;

    /// <summary>
    /// Draws each stat one level higher when it is the open choice or has a timer on currentCar.
    /// For example, fuelProgress 2 with a fuel timer is drawn at 3, marked as pending. HasTimersKey
    /// checks currentCar, not the car argument.
    /// </summary>
    void SetCurrentSkinner(int car)
    {
        if (carSkinners[car] == null) return;
        var playerCar = ProgressCokies.shop.cars[car];
        carSkinners[car].SetFuelUpgrade(playerCar.fuelProgress + (_choosenUp != "Fuel" && !HasTimersKey("Fuel") ? 0 : 1), HasTimersKey("Fuel"), ProgressCokies.shop.cars[car].bought);
        carSkinners[car].SetDamageUpgrade(playerCar.damageProgress + (_choosenUp != "Damage" && !HasTimersKey("Damage") ? 0 : 1), HasTimersKey("Damage"), ProgressCokies.shop.cars[car].bought);
        carSkinners[car].SetSpeedUpgrade(playerCar.speedProgress + (_choosenUp != "Speed" && !HasTimersKey("Speed") ? 0 : 1), HasTimersKey("Speed"), ProgressCokies.shop.cars[car].bought);
        carSkinners[car].SetArmorUpgrade(playerCar.armorProgress + (_choosenUp != "Armor" && !HasTimersKey("Armor") ? 0 : 1), HasTimersKey("Armor"), ProgressCokies.shop.cars[car].bought);

    }

    void Update()
    {
        // Re-evaluates markers only when money, premium or a blueprint count has changed since the
        // last frame.
        if (LastMoney != ProgressCokies.shop.Money || LastPrem != ProgressCokies.shop.premMoney
            || lastBlAr != ProgressCokies.shop.bluePrintArmor
            || lastBlDm != ProgressCokies.shop.bluePrintDamage
            || lastBlEn != ProgressCokies.shop.bluePrintSpeed
            || lastBlFu != ProgressCokies.shop.bluePrintFuel
            )
        {
            LastMoney = ProgressCokies.shop.Money;
            LastPrem = ProgressCokies.shop.premMoney;
            lastBlAr = ProgressCokies.shop.bluePrintArmor;
            lastBlDm = ProgressCokies.shop.bluePrintDamage;
            lastBlEn = ProgressCokies.shop.bluePrintSpeed;
            lastBlFu = ProgressCokies.shop.bluePrintFuel;
            SetMarkerUpgrade(currentCar);
        }

        // Counts timers down in unscaled time. Every timer ticks, but only those of the shown car
        // update the view. The boost price shrinks with the remaining time: 300 s of 600 s left
        // with a start price of 20 gives ceil(10) = 10, never below 1.
        for (int i = Timers.Count - 1; i >= 0; i--)
        {
            TimeInfo currentTimer = Timers[i];
            currentTimer.time = Mathf.Clamp(currentTimer.time - Time.unscaledDeltaTime, 0f, float.PositiveInfinity);
            if (currentTimer.currentCar == currentCar)
            {
                view.SetTimeTo(currentTimer.name, currentTimer.time);
                currentTimer.pricePrem = Mathf.Ceil(currentTimer.time / currentTimer.startTime * currentTimer.startPremPrice);
                if (currentTimer.pricePrem < 1) currentTimer.pricePrem = 1;
                view.SetPriceTo(currentTimer.name, currentTimer.pricePrem);
            }

            // Grants the next level once when a timer reaches 0. It marks the timer ready in both
            // lists, so the grant is not repeated after a restart.
            if (currentTimer.time == 0 && currentTimer.ready == false)
            {
                currentTimer.ready = true;
                DPPrices.InventoryUpAdd(currentTimer.currentCar, CurrentUpgrade(currentTimer.name, currentTimer.currentCar)+ 1, currentTimer.name, "time");
                if (currentCar == currentTimer.currentCar)
                    view.SetReady(currentTimer.name); 
                ProgressCokies.shop.upgrades.Find(w => w.car == currentTimer.currentCar && w.key == currentTimer.name).ready = true;
                TimersUpgrade();
            }
        }
    }

    /// <summary>
    /// True when the shown car has any timer, ready or not, for the key.
    /// </summary>
    bool HasTimersKey(string key)
    {
        return Timers.FindIndex(w => w.name == key && w.currentCar == currentCar) != -1;
    }

    /// <summary>
    /// Raises the named stat on the shown car and updates the daily and mission counters.
    /// Refreshing the view through playerCar works because ChangedCar set it to the same shop
    /// entry. The inventory and animation calls run after the increment, so they see the new level.
    /// </summary>
    void UpgradeComplete(string info)
    {
        switch (info)
        {
            case "Damage":
                ProgressCokies.shop.cars[currentCar].damageProgress++;  
                if(currentCar == 0)
                    AnalyticsManager.Log_Event("upgrades", "car_1", ProgressCokies.shop.cars[currentCar].damageProgress.ToString());
            break;
            case "Fuel":
                ProgressCokies.shop.cars[currentCar].fuelProgress++;
                if(currentCar == 0)
                    AnalyticsManager.Log_Event("upgrades", "car_1", ProgressCokies.shop.cars[currentCar].fuelProgress.ToString());
                break;
            case "Speed":
                ProgressCokies.shop.cars[currentCar].speedProgress++;
                if(currentCar == 0)
                    AnalyticsManager.Log_Event("upgrades", "car_1", ProgressCokies.shop.cars[currentCar].speedProgress.ToString());
                break;
            case "Armor":
                ProgressCokies.shop.cars[currentCar].armorProgress++;
                if(currentCar == 0)
                    AnalyticsManager.Log_Event("upgrades", "car_1", ProgressCokies.shop.cars[currentCar].armorProgress.ToString());
                break;
        }
        
        ProgressCokies.Daily.upgrades.count++;
        ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Upgrade).MyValues++;
        AnalyticsManager.Log_Event("garage", "car_" + (currentCar+1), ProgressCokies.shop.cars[currentCar].CountUpgrades.ToString());
        GlobalGame.Instance.LogEvent("Upgrade_Car",new Dictionary<string, object>()
        {
            {"car_id", currentCar},
            {"upgrade_type", info}
        });

        UpdateProgressCar();
        view.SetToAllParameters(playerCar.damageProgress, playerCar.armorProgress, playerCar.speedProgress, playerCar.fuelProgress);
        DPPrices.InventoryUpAdd(currentCar, CurrentUpgrade(info, currentCar), info, "coins");
        carSkinners[currentCar].AnimateUpgrade(info, CurrentUpgrade(info));
    }

    /// <summary>
    /// Opens the purchase panel only for a non-empty key that is not maxed and has no timer on the
    /// shown car; otherwise it hides the panel. The balance shown is coins or premium, depending on
    /// the currency of the first price bundle.
    /// </summary>
    void BuyStatsUpdate(string key)
    {
        if (!isMaxStats(key) && Timers.FindIndex(w => w.currentCar == currentCar && w.name == key) == -1 && key != string.Empty)
        {
            _choosenUp = key;
            SetCurrentSkinner(currentCar);
            int upgrade;
            DataCarUpgrade upg = CarUpgrade(key, currentCar, out upgrade);
            JSONBundle[] prices = CarUpgradePrice(key, currentCar);
            view.SetProgressGet(key, DPGameConfig.GetSelfCoofByKey(currentCar, key, upgrade));
            float time = DPGameConfig.GetTimeConfig(currentCar,_choosenUp,  CurrentUpgrade(_choosenUp, -1) + 1);
            
            int moneyCount = DPPrices.CurrencyId2Name(prices[0].prices[0].currencyId) == "Coins" ? ProgressCokies.shop.Money : ProgressCokies.shop.premMoney;

            view.SetBuyStatistics(key, _choosenUp, time, CountBluePrints(_choosenUp), moneyCount, prices, upg.UpgradeTexture);
        }
        else
        {
            view.HideBuyStatistics();
        }
    }

    /// <summary>
    /// Text shows each stat's current value against its level-4 value. The bars show the car's
    /// coefficients against the level-4 borders.
    /// </summary>
    void UpdateProgressCar()
    {
        var selCar = ProgressCokies.shop.cars[currentCar];
        var dmg = DPGameConfig.GetValueConfig(currentCar, "Damage", selCar.damageProgress);
        view.SetTextProgress(DPGameConfig.GetValueConfig(currentCar, "Damage", selCar.damageProgress),
                DPGameConfig.GetValueConfig(currentCar, "Damage", 4), DPGameConfig.GetValueConfig(currentCar, "Armor", selCar.armorProgress),
                DPGameConfig.GetValueConfig(currentCar, "Armor", 4), 
            DPGameConfig.GetValueConfig(currentCar, "Speed", selCar.speedProgress), DPGameConfig.GetValueConfig(currentCar, "Speed", 4), 
            DPGameConfig.GetValueConfig(currentCar, "Fuel", selCar.fuelProgress), DPGameConfig.GetValueConfig(currentCar, "Fuel", 4));
        view.SetProgress(DPGameConfig.GetSelfCoofByKey(currentCar, "Damage", selCar.damageProgress), 
            DPGameConfig.GetSelfCoofByKey(currentCar, "Armor", selCar.armorProgress),
            DPGameConfig.GetSelfCoofByKey(currentCar, "Speed", selCar.speedProgress), 
            DPGameConfig.GetSelfCoofByKey(currentCar, "Fuel", selCar.fuelProgress), 0.6f);
        view.SetBordersProgress(DPGameConfig.GetCoofByKey(currentCar, "Damage", 4), DPGameConfig.GetCoofByKey(currentCar, "Armor", 4),
            DPGameConfig.GetCoofByKey(currentCar, "Speed", 4), DPGameConfig.GetCoofByKey(currentCar, "Fuel", 4), 0.6f);
        SetMarkerUpgrade(currentCar);
    }

    /// <summary>
    /// A car of −1 (the default) reads playerCar, which is the car ChangedCar last selected. An
    /// unknown key gives 0.
    /// </summary>
    int CurrentUpgrade(string key, int car = -1)
    {
        ProgressCokies.Shop.Car mycar = car >= 0 ? ProgressCokies.shop.cars[car] : playerCar;
        switch (key)
        {
            case "Damage":
                return mycar.damageProgress;
            case "Fuel":
                return mycar.fuelProgress;
            case "Speed":
                return mycar.speedProgress;
            case "Armor":
                return mycar.armorProgress;
        }
        return 0;
    }

    /// <summary>
    /// A stat at level 4 or higher counts as maxed. An unknown key is never maxed.
    /// </summary>
    bool isMaxStats(string key)
    {
        switch (key)
        {
            case "Damage":
                return playerCar.damageProgress >= 4;
            case "Fuel":
                return playerCar.fuelProgress >= 4;
            case "Speed":
                return playerCar.speedProgress >= 4;
            case "Armor":
                return playerCar.armorProgress >= 4;
        }
        return false;
    }

    /// <summary>
    /// Returns the config entry for the current level + 1 when next is true, or for the current
    /// level otherwise. The list must hold that index; callers reach it only for stats that are not
    /// maxed or that have a running timer. An unknown key returns null.
    /// </summary>
    DataCarUpgrade CarUpgrade(string key, int car, bool next = true)
    {
        int nextUpd = next ? 1 : 0;
        var mycar = ProgressCokies.shop.cars[car];
        switch (key)
        {
            case "Damage":
                return _carUpgrade.Cars[car].CarDmg[mycar.damageProgress + nextUpd];
            case "Fuel":
                return _carUpgrade.Cars[car].CarFuel[mycar.fuelProgress + nextUpd];
            case "Speed":
                return _carUpgrade.Cars[car].CarSpeed[mycar.speedProgress + nextUpd];
            case "Armor":
                return _carUpgrade.Cars[car].CarHp[mycar.armorProgress + nextUpd];
        }
        return null;
    }

    /// <summary>
    /// Price lookup for the same level as CarUpgrade. It passes car + 1 and a per-stat name, and
    /// returns null for an unknown key.
    /// </summary>
    JSONBundle[] CarUpgradePrice(string key, int car, bool next = true)
    {
        int nextUpd = next ? 1 : 0;
        var mycar = ProgressCokies.shop.cars[car];
        switch (key)
        {
            case "Damage":
                return DPPrices.GetCarUpgrade(car + 1, mycar.damageProgress + nextUpd, "rocket");
            case "Fuel":
                return DPPrices.GetCarUpgrade(car + 1, mycar.fuelProgress + nextUpd, "fuel");
            case "Speed":
                return DPPrices.GetCarUpgrade(car + 1, mycar.speedProgress + nextUpd, "engine");
            case "Armor":
                return DPPrices.GetCarUpgrade(car + 1, mycar.armorProgress + nextUpd, "health");
        }
        return null;
    }

    /// <summary>
    /// Same lookup as the other CarUpgrade overload, and also returns the level index it used
    /// through upgrade (0 for an unknown key).
    /// </summary>
    DataCarUpgrade CarUpgrade(string key, int car, out int upgrade, bool next = true)
    {
        int nextUpd = next ? 1 : 0;
        upgrade = 0;
        var mycar = ProgressCokies.shop.cars[car];
        switch (key)
        {
            case "Damage":
                upgrade = mycar.damageProgress + nextUpd;
                return _carUpgrade.Cars[car].CarDmg[mycar.damageProgress + nextUpd];
            case "Fuel":
                upgrade = mycar.fuelProgress + nextUpd;
                return _carUpgrade.Cars[car].CarFuel[mycar.fuelProgress + nextUpd];
            case "Speed":
                upgrade = mycar.speedProgress + nextUpd;
                return _carUpgrade.Cars[car].CarSpeed[mycar.speedProgress + nextUpd];
            case "Armor":
                upgrade = mycar.armorProgress + nextUpd;
                return _carUpgrade.Cars[car].CarHp[mycar.armorProgress + nextUpd];
        }
        return null;
    }

    /// <summary>
    /// Blueprint stock is per stat and shared across all cars.
    /// </summary>
    int CountBluePrints(string key)
    {
        switch (key)
        {
            case "Damage":
                return ProgressCokies.shop.bluePrintDamage;
            case "Fuel":
                return ProgressCokies.shop.bluePrintFuel;
            case "Speed":
                return ProgressCokies.shop.bluePrintSpeed;
            case "Armor":
                return ProgressCokies.shop.bluePrintArmor;
        }
        return 0;
    }

    /// <summary>
    /// Markers 0 to 3 stand for Damage, Armor, Speed and Fuel. For each stat below its last config
    /// level, a saved timer counts as one level done and suppresses the marker. Otherwise the
    /// marker lights when the blueprint stock covers the first value of the second price bundle for
    /// the next level. For example, damage 1 with a requirement of 3 and a stock of 4 lights marker
    /// 0.
    /// </summary>
    public void SetMarkerUpgrade(int indexCar, string key = "", int _nextLevel = 0)
    {
        realCar = indexCar;
        
        for (int i = 0; i < MarkerUpgrade.Length; i++)
            MarkerUpgrade[i].SetActive(false);
        
        // Markers are switched off before this return, so an empty array still leaves nothing lit.
        if (MarkerUpgrade.Length == 0) return;
        if (indexCar > ConfigLoader.CarUpgrade.Cars.Count) return;
        
        CarUpgreding ce_upgrade = ConfigLoader.CarUpgrade.Cars[indexCar];
        int hp = ProgressCokies.shop.cars[realCar].armorProgress;
        int dmg = ProgressCokies.shop.cars[realCar].damageProgress;
        int speed = ProgressCokies.shop.cars[realCar].speedProgress;
        int fuel = ProgressCokies.shop.cars[realCar].fuelProgress;

        ProgressCokies.Shop.TimersUpgrade timer = null;
        if (dmg < ce_upgrade.CarDmg.Count - 1)
        {
            timer = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Damage");
            if(timer !=null)
                dmg++;
            if (dmg < ce_upgrade.CarDmg.Count - 1 && timer == null &&
                ProgressCokies.shop.bluePrintDamage >=
                DPPrices.GetCarUpgrade(indexCar + 1, dmg + 1, "rocket")[1].prices[0].value)
                MarkerUpgrade[0].SetActive(true);
        }
        if (hp < ce_upgrade.CarHp.Count - 1)
        {
            timer = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Armor");
            if(timer !=null)
                hp++;
            if (hp < ce_upgrade.CarHp.Count - 1 && timer == null &&
                ProgressCokies.shop.bluePrintArmor >=
                DPPrices.GetCarUpgrade(indexCar + 1, hp + 1, "health")[1].prices[0].value)
                MarkerUpgrade[1].SetActive(true);
        }

        if (speed < ce_upgrade.CarSpeed.Count - 1)
        {
            timer = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Speed");
            if(timer !=null)
                speed++;
            if (speed < ce_upgrade.CarSpeed.Count - 1 && timer == null &&
                ProgressCokies.shop.bluePrintSpeed >=
                DPPrices.GetCarUpgrade(indexCar + 1, speed + 1, "engine")[1].prices[0].value)
                MarkerUpgrade[2].SetActive(true);
        }

        if (fuel < ce_upgrade.CarFuel.Count - 1)
        {
            timer = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Fuel");
            if(timer !=null)
                fuel++;
            if (fuel < ce_upgrade.CarFuel.Count - 1 && timer == null &&
                ProgressCokies.shop.bluePrintFuel >=
                DPPrices.GetCarUpgrade(indexCar + 1, fuel + 1, "fuel")[1].prices[0].value)
                MarkerUpgrade[3].SetActive(true);
        }

    }

    /// <summary>
    /// Integer division counts only whole minutes, and the result is at least 1. For example, 150 s
    /// gives 2 × the price per minute, and 50 s gives 0, raised to 1.
    /// </summary>
    float PriceBuilding(float time)
    {
        return Mathf.Clamp((int)time / 60 * DPPrices.GetPriceForBuildMinute(), 1f, float.PositiveInfinity);
    }
}
