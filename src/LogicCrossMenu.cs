/*
 * Runs the camp hub screen. It reads saved progress from ProgressCokies to show money, blueprint
 * counts, the chosen car and marker objects, and it routes taps on scene objects to the map,
 * garage, saloon, advert, daily mission and daily chest handlers. Start wires the UI buttons, then
 * either resumes a blueprint search or reopens a panel recorded on the static Enters stack, and
 * runs the tutorial or epilogue dialogues. Update polls progress every frame to refresh the upper
 * panel and markers, then turns touch and mouse input into camera rotation. Entering a panel
 * pushes its type onto Enters, and ClickGoHome pops it to decide between the hub and an earlier
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Lorvizo.Social;
using Lorvizo.Audio;
using GameWrapperPlatform;

/// <summary>
/// Instance finds this component lazily with FindObjectOfType and caches it in _instance.
/// </summary>
public class LogicCrossMenu : MonoBehaviour {


    public delegate void ChangeType(EventTouchAction typeTouch);
    public delegate void ClickToObject(EventWork objecClick);
    /// <summary>
    /// ClickHandlerObject raises this event with none when a touch starts, swipe once the drag has
    /// added up past coeficientDelta, and clicked when the finger lifts with the camera at rest.
    /// </summary>
    public event ChangeType SetTypeTouch;

    /// <summary>
    /// Start sets this back to CrossMenu on every hub load.
    /// </summary>
    public static MANGameManager.eStates StartState = MANGameManager.eStates.CrossMenu;
    /// <summary>
    /// Static, so it outlives the hub scene. It holds the panels entered, with the one currently
    /// shown on top. CheckTransition pops the top and peeks the one below. Example: with Map under
    /// Saloon, leaving the saloon pops Saloon, peeks Map and reopens the map with needEnters false,
    /// so Map is not pushed a second time.
    /// </summary>
    public static Stack<GUIUpperPanel.eTypePanel> Enters = new Stack<GUIUpperPanel.eTypePanel>();
    /// <summary>
    /// Start reads this once. "Armor", "Fuel", "Damage" and "Speed" set
    /// MissionLoadMultiTasks.findBl, while any other non-empty value leaves findBl as it was. In
    /// every non-empty case the value is cleared and the map opens straight away.
    /// </summary>
    public static string MapLoadBlFind = string.Empty;
    /// <summary>
    /// Start consumes this and resets it to false, so it allows at most one rate-window check per
    /// hub load.
    /// </summary>
    public static bool isShowRate = false;
    /// <summary>
    /// ActivedMarker shows the advertising marker only while this is true, and only once its other
    /// conditions hold.
    /// </summary>
    public static bool yesVideo = true;

    /// <summary>
    /// LastPosition holds the camera delta of the previous frame. A release counts as a click only
    /// when it is zero, that is, when the camera has stopped.
    /// </summary>
    private Vector2 LastPosition = Vector2.zero, NowPosition = Vector2.zero;
    private Vector3 lastMousePosition = Vector3.zero, mouseDelta = Vector3.zero, nowMousePosition = Vector3.zero;
    /// <summary>
    /// After the finger lifts, the camera delta eases from SwipeLastTouch down to zero over this
    /// many seconds. With the default 0.75, it is at half the last delta after 0.375 s.
    /// </summary>
    private float maxTimeSwipe = 0.75f;
    /// <summary>
    /// This is the delta of the last frame that had a touch, and it is where the ease-out starts.
    /// </summary>
    private Vector2 SwipeLastTouch = Vector2.zero;

    [Header("Animators")]
    public Animator crossmenuAnimator;
    public Animator cameraAnimator;
    public Animator dudeAnimator;
    [SerializeField] Animator chestAnimator;

    [Header("Numbers")]
    public float rightBorder = 0.25f, leftBorder = -0.25f, UpBorder = 0.1f, DownBorder = -0.1f;
    /// <summary>
    /// Each is a threshold on how many levels are open and not yet activated. Advert and
    /// daily-mission markers and handlers respond only when the count is at or above the matching
    /// value.
    /// </summary>
    public int NotVideoInMission = 3, NotDayliInMission = 2;
    /// <summary>
    /// This scales the clamped per-frame delta into Euler degrees. With the defaults it is at most
    /// 0.1 × 2 = 0.2 degrees per axis per frame.
    /// </summary>
    public float SensitivitySwipe = 2f;
    /// <summary>
    /// This is the drag total that turns a touch into a swipe. Each frame adds at most 0.1, so the
    /// default 0.25 takes at least three frames of fast drag.
    /// </summary>
    public float coeficientDelta = 0.25f;
    /// <summary>
    /// TransformGiroscop rotates the camera only when an accelerometer axis changes by at least
    /// this much since LastVec.
    /// </summary>
    public float DeltaAccselerator = 0.1f;
    /// <summary>
    /// This scales deltaPosition × deltaTime before the ±0.1 clamp. Example: 20 px in one frame at
    /// 60 fps gives 20 × 0.0167 × 0.5 ≈ 0.167, which is clamped to 0.1.
    /// </summary>
    public float CoefSwipe = 0.5f;

    [Header("Other types")]
    public Camera MyCamera;


    /// <summary>
    /// This list is indexed by car id. SetActiveCarCrossmenu keeps only the entry at the chosen
    /// index active.
    /// </summary>
    [SerializeField] [Header("GameObject")] private List<GameObject> ListCars = new List<GameObject>();
    /// <summary>
    /// LogicCrossMenu_EventTouch acts on the first entry whose Obj matches the tapped object.
    /// ActivedMarker and SetBoxActived toggle the DailyReward entries.
    /// </summary>
    public List<ObjectWork> ListObjectCollider = new List<ObjectWork>();

    /// <summary>
    /// ActivedMarker sets these markers from the value* flags and mission counts.
    /// </summary>
    public GameObject PointObjectMap, PointObjectGarage, PointObjectSaloon, PointObjectReward, PointObjectAdvertising;
    /// <summary>
    /// PointObjectDayly is shown and hidden by UpdateMarkerBox every frame, and hidden by
    /// ChestOpened while the reward window is open.
    /// </summary>
    public GameObject PointObjectDailyTask, PointObjectClaimReward, PointObjectDayly;
    public FBWindowNice FbNice;
    public GUIDialogueController dialogue;

    public GUITutorialCrossmenu crossmenuTutorial;
    public FBWindowNice FbConfirm;
    public VisibleCrossMenu ViewObjectCrossmenu;
    public GUIDailyRewards dailyRewardNew;
    public GUITimerOpenNextBox timerBox;
    public GameObject FamilyPortrait, RateUsWindows;
    #region private var 
    private static LogicCrossMenu _instance;

    /// <summary>
    /// These cached totals are compared with ProgressCokies.shop in Update, so the upper panel is
    /// pushed only on change.
    /// </summary>
    private int _money;
    private int _premMoney;

    /// <summary>
    /// This is true from the first frame of a touch until ClickHandlerObject reports the click.
    /// While it is true, Update keeps handling scene input even if the touch is over UI.
    /// </summary>
    private bool TouchScreen;
    [HideInInspector]
    public bool IsTutorial;
    /// <summary>
    /// ClickHandlerObject and TransformGiroscop run unless both flags are true. SimulateMouse drags
    /// need blockMouse to be false.
    /// </summary>
    private bool blockMouse, blocking;

    /// <summary>
    /// This is the drag total for the current touch. It is reset on a frame with no movement, so
    /// only continuous motion reaches the swipe threshold.
    /// </summary>
    private Vector2 deltaSwipe;

    private EventTouchAction MyTouch, MyTouchMouse;

    /// <summary>
    /// SetMaterialBox gives every renderer here the same material.
    /// </summary>
    [SerializeField] private MeshRenderer[] BoxMaterial;


    /// <summary>
    /// These are snapshots of blueprint and fuel counts for change detection in Update. They start
    /// at 0, so after enable the first Update refreshes unless all counts are zero.
    /// </summary>
    private int lastEngine, lastDamage, lastFuel, countLastFuel, lastArmor;

    /// <summary>
    /// CloseTutorial sets this. While it is true, taps on the map, garage, advert and daily mission
    /// are ignored, so only the saloon responds. Entering the saloon through ClickHandlerBar clears
    /// it.
    /// </summary>
    private bool TutorialToSaloon = false;

    /// <summary>
    /// Exposed through IsRewarded. It stops ChestOpened from starting again while a chest animation
    /// or reward window is running.
    /// </summary>
    private bool isclickreward = false;
    /// <summary>
    /// The value* flags are computed in ActiveMarkerCrossMenu and read by ActivedMarker, which can
    /// be called alone to reuse them.
    /// </summary>
    private bool valueGarage = false;
    private bool valueSaloon = false;
    private bool valueRewardSalon = false;
    private bool valueMap = false;
    private int lastCar;
    /// <summary>
    /// This is true while the half-second CheckQuit window is open, so a back press does not start
    /// a second window.
    /// </summary>
    private bool checkQuit = false;
    private Ray ray;
    private Vector3 NowVec, LastVec, deltaGiro;
    /// <summary>
    /// This marks that the mouse press start has been recorded. A mouse-up resets it so the next
    /// press records a fresh start.
    /// </summary>
    private bool isFirst;
    private GameObject clickObject;
    private int valueTouch;

    #endregion
    private int countBlock = 0;
    /// <summary>
    /// This counts the seconds since the finger lifted, as the ease-out timer. It is reset to 0 on
    /// every touch frame.
    /// </summary>
    private float currentTimeSwipe;

    void Awake() {
        // Awake runs before OnEnable, so OnEnable already has the camera on the first load.
        // OnEnable falls back to Camera.main if the field is still null.
        MyCamera = Camera.main;
    }

    void Start() {
        // This is set when the map is opened for a blueprint search, so CheckTransition does not
        // also reopen a stacked panel.
        bool mapOpenedForSearch = false;
        // CheckCancelClick becomes the back-press handler for the hub.
        MANInputBackManager.Instance.RegisterAction(CheckCancelClick);
        MusicManager.DisableAudioEfectToFinish();
        MusicManager.SetInterfaceMusic();

        AudioManager.instance.musicVolume = ProgressCokies.progressGame.musicVolume;
        AudioManager.instance.soundVolume = ProgressCokies.progressGame.soundVolume;

        Debug.Log("Crossmenu has Cloud: " + ProgressCokies.HasCloud);
        MANGameManager.StateChange(MANGameManager.eStates.CrossMenu, true);

        GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Crossmenu);

        GUIUpperPanel.Instance.typePanel = GUIUpperPanel.eTypePanel.Crossmenu;

        GUIUpperPanel.Instance.settingsButton.onClick.AddListener(
        delegate {
            if (IsTutorial)
                return;
            ClickHandlerSetting();
        });

        // OnEnable runs before Start and has already loaded Money and PremMoney from the shop, so
        // the panel gets current values here.
        GUIUpperPanel.Instance.Money = Money;
        GUIUpperPanel.Instance.Premium = PremMoney;
        GUIUpperPanel.Instance.BlArmor = ProgressCokies.shop.bluePrintArmor;
        GUIUpperPanel.Instance.BlDamage = ProgressCokies.shop.bluePrintDamage;
        GUIUpperPanel.Instance.BlEngine = ProgressCokies.shop.bluePrintSpeed;
        GUIUpperPanel.Instance.BlFuel = ProgressCokies.shop.bluePrintFuel;
        
        // The achievement and leaderboard buttons are optional, and a listener is added only when
        // the button exists.
        if (ViewObjectCrossmenu.AchieventButton != null)
            ViewObjectCrossmenu.AchieventButton.onClick.AddListener(
            delegate {
                ClickHandlerAchievement();
            });

        if (ViewObjectCrossmenu.LeaderBoardButton != null) {
              
            ViewObjectCrossmenu.LeaderBoardButton.onClick.AddListener(
            delegate {
                ClickHandlerLeaderBoard();
            });
        }
        #region BlockCount
        blocking = blockMouse = false;
        // A non-empty value means the hub was entered to look for a blueprint on the map.
        if (MapLoadBlFind != string.Empty) {
            Block();
            Debug.Log("map load bl find = " + MapLoadBlFind);
            switch (MapLoadBlFind)
            {
                case "Armor":
                    MissionLoadMultiTasks.findBl = "BluePrintArmor";
                    break;
                case "Fuel":
                    MissionLoadMultiTasks.findBl = "BluePrintFuel";
                    break;
                case "Damage":
                    MissionLoadMultiTasks.findBl = "BluePrintDamage";
                    break;
                case "Speed":
                    MissionLoadMultiTasks.findBl = "BluePrintEngine";
                    break;
            }
            MapLoadBlFind = string.Empty;

            mapOpenedForSearch = true;
            // This passes transiting true, so the map opens without a transition. needEnters keeps
            // its default, so Map is pushed onto Enters.
            ClickHandlerMap(true);
        }
        #endregion
        #region exit button handler
        ViewObjectCrossmenu.OKExitButton.onClick.AddListener(
        delegate {
            Application.Quit();
        });

        ViewObjectCrossmenu.CancelExitButton.onClick.AddListener(
        delegate {
            ClickNoExitGame();
        });
        #endregion

        #region FbPressSing
        FbNice._btnSing.onClick.AddListener(
        delegate {
            FBLeaderboard.LogIn();
        });
        #endregion
        #region FbPressOK
        FbConfirm._btnSing.onClick.AddListener(
        delegate {
            FbConfirm.gameObject.SetActive(false);
        });
        #endregion

        // On a first visit the tutorial runs, and CloseTutorial calls CheckCloudSave later. On
        // later visits the cloud check runs now.
        if (!ProgressCokies.progressGame.CrossmenuPassed) {
            Tutorial();
        } else
            CheckCloudSave();

        // This compares only the day of the month. When it differs, daily missions refresh and the
        // chest material is picked again from the new state.
        if (ProgressCokies.gamesMission.beginDate.Day != DateTime.Now.Day) {
            ProgressCokies.gamesMission.Refresh();
            SetMaterialBox();
        }

        // The epilogue plays once after the finish animation has been watched. The completion
        // callback sets setFinishDialogues, which stops it from running again.
        if (ProgressCokies.progressGame.WatchFinishAnimation && !ProgressCokies.progressGame.setFinishDialogues) {

            Block();
            FamilyPortrait.SetActive(true);
            var anim = FamilyPortrait.GetComponent<Animator>();
            // FamilyPort hides the portrait after the length of its current animation state.
            StartCoroutine(FamilyPort(anim));
            // The tap-to-continue delay is turned off and the prompt made fully visible for the
            // epilogue.
            var dialogdelay = dialogue.GetComponent<GUIDialogDelayTapToContinue>();
            if (dialogdelay != null) {
                dialogdelay.enabled = false;
                ViewObjectCrossmenu.TapToContinue.alpha = 1f;
            }
            // This chains Epilogue1, Epilogue2 and so on until a lookup returns null, then runs
            // the callback.
            SetDialogues(() => {
                ProgressCokies.progressGame.setFinishDialogues = true;
                UnBlock();
            }, "Epilogue", 1);
        }

        // The rate window needs all of these: the last played level is a KillBoss task, it was
        // won, isShowRate was set, and at least one boss has been killed.
        var task = ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.lastid);
        if (ProgressCokies.progressGame.lastid != -1 && task != null && task.task == MANTaskManager.eTypeTask.KillBoss &&
            ProgressCokies.progressGame.lastResult &&
            isShowRate && ProgressCokies.progressGame.countKillBoss >= 1) {
            // This is false exactly while the epilogue above is pending, so the two windows never
            // open on the same load.
            if (!ProgressCokies.progressGame.WatchFinishAnimation || ProgressCokies.progressGame.setFinishDialogues) {
                var level = ProgressCokies.levels.GetLevelByID(ProgressCokies.progressGame.lastid);
                if (level.rewardBluePrint == 1 && !ProgressCokies.progressGame.rated) {
                    RateUsWindows.SetActive(true);
                }
            }
        }

        isShowRate = false;

        Debug.Log("Going to: " + mapOpenedForSearch);
        // Without a blueprint search, the hub may hand over at once to the panel beneath the one
        // just left.
        if (!mapOpenedForSearch)
            CheckTransition();
        StartState = MANGameManager.eStates.CrossMenu;
        mapOpenedForSearch = false;
    }

    /// <summary>
    /// Pops the panel being left and peeks the one beneath it, which is left on the stack as the
    /// new current panel. With loading true it reopens that panel at once, without pushing. With
    /// loading false, ClickGoHome does the reopening. Returns Crossmenu when the stack is empty
    /// after the pop. Example: [Map] pops to empty and returns Crossmenu, while [Saloon, Map] with
    /// Map on top pops Map and reopens the saloon through ClickHandlerBar(true).
    /// </summary>
    private GUIUpperPanel.eTypePanel CheckTransition(bool loading = true) {
        if (Enters.Count > 0) {
            Enters.Pop();
            if (Enters.Count > 0) {
                var goTo = Enters.Peek();
                Debug.Log(goTo);
                if (loading) {
                    switch (goTo) {
                        case GUIUpperPanel.eTypePanel.Map:
                            ClickHandlerMap(true, false);
                            break;
                        case GUIUpperPanel.eTypePanel.Garage:
                            ClickHandlerGarage(true);
                            break;
                        case GUIUpperPanel.eTypePanel.Saloon:
                            ClickHandlerBar(true);
                            break;
                        // A Crossmenu or unlisted type on the stack means the hub itself, so the
                        // stack is cleared.
                        default:
                            Enters.Clear();
                            return GUIUpperPanel.eTypePanel.Crossmenu;
                    }
                }
                return goTo;
            }
        }
        return GUIUpperPanel.eTypePanel.Crossmenu;
    }

    IEnumerator FamilyPort(Animator an) {
        // The length is read once, from layer 0's state when the coroutine starts.
        float MaxTime = an.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(MaxTime);
        an.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the exit confirmation and removes its back handler, so the next back press reaches
    /// CheckCancelClick again.
    /// </summary>
    void ClickNoExitGame() {
        UnBlock();
        MANInputBackManager.Instance.DestroyLast(ClickNoExitGame);

        ViewObjectCrossmenu.AreYouSure.gameObject.SetActive(false);
    }

    /// <summary>
    /// Recursively walks the dialogue packs name+step, name+step+1 and so on, starting each one
    /// when the previous pack finishes. Example: with Epilogue1 and Epilogue2 present and Epilogue3
    /// missing, two packs play and then action runs. If the first lookup is null, action runs at
    /// once.
    /// </summary>
    void SetDialogues(Action action, string name, int step) {
        var value = ConfigLoader.Dialogue(name + step);
        if (value == null) {
            action();
        } else dialogue.ShowDialogPack(value, null, null, () => SetDialogues(action, name, step + 1));
    }

    IEnumerator SetConfirm() {
        // The success message appears 0.2 s after a successful login.
        yield return new WaitForSeconds(0.2f);
        ViewObjectCrossmenu.connectionSuccess.SetActive(true);
    }

    /// <summary>
    /// If a cloud save is already flagged, its dialog opens now and the flag is cleared. Otherwise
    /// a callback is registered so the dialog opens when a save becomes available later.
    /// </summary>
    void CheckCloudSave() {
        if (ProgressCokies.HasCloud) {
            ViewObjectCrossmenu.cloudSave.Show();
            ProgressCokies.HasCloud = false;
            Block();
            ViewObjectCrossmenu.cloudSave.OnClose = delegate () {
                UnBlock();
            };
        }
        else ProgressCokies.OnCloudSaveAvailable = delegate () {
            ViewObjectCrossmenu.cloudSave.Show();
            ProgressCokies.HasCloud = false;
        };
    }

    /// <summary>
    /// Starts tutorial overlay step 0 and hides the settings button. CloseTutorial serves both as
    /// the back-press handler and as the dialog's close callback, and NextTutorial advances the
    /// overlay as the dialog reports steps.
    /// </summary>
    void Tutorial() {
        Block();
        crossmenuTutorial.SetTutorial(0);
        GUIUpperPanel.Instance.settingsButton.gameObject.SetActive(false);

        var dialog = ConfigLoader.Dialogue("CrossmenuTutorial");

        GUIUpperPanel.Instance.ActivePlus = false;
        MANInputBackManager.Instance.RegisterAction(CloseTutorial);
        dialogue.ShowDialogPack(dialog, CloseTutorial, NextTutorial, null);
    }

    void NextTutorial(int tutorial) {
        crossmenuTutorial.SetTutorial(tutorial);
    }

    void CloseTutorial() {

        MANInputBackManager.Instance.DestroyLast(CloseTutorial);
        ProgressCokies.progressGame.CrossmenuPassed = true;
        // Step -1 ends the overlay.
        crossmenuTutorial.SetTutorial(-1);
        Debug.Log("click, click");
        if (countBlock != 0) UnBlock();
        Debug.Log("close count = " + countBlock);
        GlobalGame.Instance.LogEvent("Tutorial", new Dictionary<string, object>() { { "step_name", "Camp" } });
        // From here only the saloon tap goes through, and the tint and the saloonTutorial trigger
        // point to it.
        TutorialToSaloon = true;
        IsTutorial = true;
        var lvl = ProgressCokies.levels.GetLevelByID(0);
        ViewObjectCrossmenu.TintSallon.SetActive(true);
        crossmenuAnimator.SetTrigger("if_saloonTutorial_true");
        // An unwon level 0 becomes activated but not open, which is the state IsNewTaskSaloon
        // looks for, so the saloon marker lights up.
        if (!lvl.won) {
            lvl.activatedLevel = true;
            lvl.isOpen = false;
        }

        ActiveMarkerCrossMenu();
        CheckCloudSave();
    }

    void ClickHandlerAchievement() {
        GameWrapper.AchievementsShow();
    }

    IEnumerator StartFire() {
        // The fire sound starts 0.2 s after the hub is enabled.
        yield return new WaitForSeconds(0.2f);
        MusicManager.OnFireCrossmenu();
    }

    void ClickHandlerLeaderBoard() {
        GameWrapper.LeaderboardHighscoresShow();
    }

    /// <summary>
    /// none, and any value not handled in LogicCrossMenu_EventTouch, fall to its default branch.
    /// </summary>
    public enum EventWork {
        none,
        LoadMap,
        Garage,
        Bar,
        Advertising,
        Daily,
        DailyReward,
    }
    [Serializable]
    public class ObjectWork {
        public GameObject Obj;
        public EventWork WorkClick;
    }

    public enum EventTouchAction {
        none,
        swipe,
        clicked
    }

    /// <summary>
    /// Only clicked events act. The first ListObjectCollider entry whose Obj is the tapped object
    /// picks the handler, and the search stops there. A map tap is ignored during the saloon
    /// tutorial step. Unhandled kinds are logged and raise SettingCrossMenu.CountClick.
    /// </summary>
    public void LogicCrossMenu_EventTouch(EventTouchAction eventTouch, GameObject _Obj) {
        if (eventTouch == EventTouchAction.none || eventTouch == EventTouchAction.swipe)

            return;

        else if (eventTouch == EventTouchAction.clicked)
            for (int i = 0; i < ListObjectCollider.Count; i++) {

                if (ListObjectCollider[i].Obj == _Obj) {

                    switch (ListObjectCollider[i].WorkClick) {

                        case EventWork.LoadMap:
                            if (TutorialToSaloon) {
                                return;
                            }
                            ClickHandlerMap();

                            break;
                        case EventWork.Bar:
                            ClickHandlerBar();
                            break;
                        case EventWork.Garage:
                            ClickHandlerGarage();
                            break;
                        case EventWork.Advertising:
                            ClickHandlerAdvert();
                            break;
                        case EventWork.Daily:
                            ClickHandlerDayliMission();
                            break;
                        case EventWork.DailyReward:
                            ClickHandlerDayliReward();
                            break;


                        default:
                            Debug.Log("now event work in object" + ListObjectCollider[i].WorkClick);
                            SettingCrossMenu.CountClick++;
                            break;
                    }
                    eventTouch = EventTouchAction.none;
                    break;
                }

            }
    }
    public bool IsRewarded {
        get { return isclickreward; }
        set {
            isclickreward = value;
        }
    }

    void OpenAutoBox() {
        // The chest opens by itself once five levels are won, today's reward is unclaimed and the
        // next-box time has passed.
        if (ProgressCokies.levels.CountWonLevels >= 5 && !ProgressCokies.gamesMission.claimedDayliReward &&
            ProgressCokies.gamesMission.openNextBox <= DateTime.UtcNow) {
            StartCoroutine(ChestOpened());
        }
    }

    /// <summary>
    /// The IsRewarded guard stops a second run. The method waits for the chest animation, then
    /// opens the daily reward window if the reward is still unclaimed. When the window closes, the
    /// chest material and idle animation are restored. A claimed reward hides the chest, and an
    /// unclaimed one starts a new wait through GUITimerOpenNextBox.AddHours.
    /// </summary>
    public IEnumerator ChestOpened() {
        if (!IsRewarded) {
            IsRewarded = true;
            var anim = chestAnimator;
            anim.SetTrigger("ChestPress");
            float time = 0f;
            // The state length is read again every frame, so the wait follows whichever state is
            // current while the trigger takes effect.
            while (time < anim.GetCurrentAnimatorStateInfo(0).length) {
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("Daily Reward");
            if (!ProgressCokies.gamesMission.claimedDayliReward) {
                Block();
                PointObjectDayly.SetActive(false);
                dailyRewardNew.Init(() => {
                    UnBlock();
                    IsRewarded = false;
                    SetMaterialBox();
                    anim.Play("CrossmenuchestIdle_noGlow");
                    if (ProgressCokies.gamesMission.claimedDayliReward) {
                        chestAnimator.gameObject.SetActive(false);
                    } else {
                        GUITimerOpenNextBox.AddHours();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Runs every frame. The marker is shown when the box is available and no reward is in
    /// progress. It is hidden only while the next-box time is still ahead, and in other states it
    /// is left as it is.
    /// </summary>
    void UpdateMarkerBox() {
        if (!ProgressCokies.gamesMission.claimedDayliReward && ProgressCokies.levels.CountWonLevels >= 5 &&
            ProgressCokies.gamesMission.openNextBox <= DateTime.UtcNow && !PointObjectDayly.activeSelf && !IsRewarded) {
            PointObjectDayly.SetActive(true);
        } else if (ProgressCokies.gamesMission.openNextBox > DateTime.UtcNow && PointObjectDayly.activeSelf) {
            PointObjectDayly.SetActive(false);
        }
    }

    public void SetMaterialBox() {

        // The material depends on how many boxes have been opened.
        var mat = ConfigLoader.DailyRewardNew.GetMaterial(ProgressCokies.gamesMission.countOpenBox);
        for (int i = 0; i < BoxMaterial.Length; i++) {
            BoxMaterial[i].material = mat;
        }

    }

    /// <summary>
    /// Plays the camera animation with a click sound and waits for its length. It then shows the
    /// reward video window, which fires the trigger again when it closes.
    /// </summary>
    IEnumerator CameraAnimate() {
        cameraAnimator.SetTrigger("ShowCamera");
        MusicManager.CameraClick();
        Block();
        float time = 0f;
        while (time < cameraAnimator.GetCurrentAnimatorStateInfo(0).length) {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        ViewObjectCrossmenu.rewardVideo.Show(delegate () {
            cameraAnimator.SetTrigger("ShowCamera");
            UnBlock();
        });
    }

    /// <summary>
    /// Each flag also requires the tutorial to be passed, so no marker shows before CloseTutorial.
    /// IsNewGarageUpgrade checks every car, and Update calls this on each frame where a value
    /// changed or a shop timer is ready.
    /// </summary>
    public void ActiveMarkerCrossMenu() {

        valueGarage = IsNewGarageUpgrade && ProgressCokies.progressGame.CrossmenuPassed;
        valueSaloon = IsNewTaskSaloon && ProgressCokies.progressGame.CrossmenuPassed;
        valueMap = IsNewTaskMap && ProgressCokies.progressGame.CrossmenuPassed;
        valueRewardSalon = IsNewRewardSaloon && ProgressCokies.progressGame.CrossmenuPassed;
        GUIUpperPanel.Instance.SetGarageView(true, valueGarage);
        ActivedMarker();
    }

    void ActivedMarker() {

        // Each marker's active state follows its flag.
        if (valueGarage) {
            PointObjectGarage.gameObject.SetActive(true);
        } else {
            PointObjectGarage.gameObject.SetActive(false);
        }

        if (valueMap) {
            PointObjectMap.gameObject.SetActive(true);
        } else {
            PointObjectMap.gameObject.SetActive(false);
        }



        if (valueRewardSalon) {
            PointObjectReward.gameObject.SetActive(true);
        } else {
            PointObjectReward.gameObject.SetActive(false);
        }

        // A pending saloon reward takes priority: the task marker shows only when no reward is
        // waiting.
        if (valueSaloon && !valueRewardSalon) {
            PointObjectSaloon.gameObject.SetActive(true);
        } else {
            PointObjectSaloon.gameObject.SetActive(false);
        }
        // The advertising marker needs a rewarded video ready, at least NotVideoInMission open but
        // unactivated levels, and yesVideo. ClickHandlerAdvert uses the same first two checks.
        if (AdvertWrapper.instance.CheckRewardVideo(AdvertWrapper.eRewardVideoType.Reward)) {
            if (ProgressCokies.levels.levelTasks.FindAll(w => w.isOpen && !w.activatedLevel).Count >= NotVideoInMission) {
                if (yesVideo)
                    PointObjectAdvertising.SetActive(true);
                else
                    PointObjectAdvertising.SetActive(false);
            } else {
                PointObjectAdvertising.SetActive(false);
            }
        } else {
            PointObjectAdvertising.SetActive(false);
        }

        if (valueRewardSalon || valueSaloon) {
            // The saloon pointer animation is triggered again only for players with two or fewer
            // won levels.
            if (ProgressCokies.levels.CountWonLevels <= 2) {
                crossmenuAnimator.SetTrigger("if_saloonTutorial_true");
            }
        }

        // The daily task marker and the claim-reward marker are mutually exclusive, chosen by
        // HasCompliteGameMission, and the Mosh animation plays while either could show.
        if (ProgressCokies.levels.levelTasks.FindAll(w => w.isOpen && !w.activatedLevel).Count >= NotDayliInMission
            && !ProgressCokies.gamesMission.AllMissionComplite) {
            PointObjectDailyTask.SetActive(!ProgressCokies.gamesMission.HasCompliteGameMission);
            PointObjectClaimReward.SetActive(ProgressCokies.gamesMission.HasCompliteGameMission);
            dudeAnimator.SetBool("Mosh", true);
        } else {
            dudeAnimator.SetBool("Mosh", false);
            PointObjectDailyTask.SetActive(false);
            PointObjectClaimReward.SetActive(false);

        }
        foreach (var item in ListObjectCollider.FindAll(w => w.WorkClick == EventWork.DailyReward).ToArray()) {
            // !(CountWonLevels < 5) is CountWonLevels >= 5, so DailyReward objects appear from the
            // fifth won level until the reward is claimed.
            item.Obj.SetActive(!ProgressCokies.gamesMission.claimedDayliReward && !(ProgressCokies.levels.CountWonLevels < 5));
        }
    }

    /// <summary>
    /// Applies only the DailyReward visibility rule from ActivedMarker, without touching the other
    /// markers.
    /// </summary>
    public void SetBoxActived() {
        foreach (var item in ListObjectCollider.FindAll(w => w.WorkClick == EventWork.DailyReward).ToArray()) {
            item.Obj.SetActive(!ProgressCokies.gamesMission.claimedDayliReward && !(ProgressCokies.levels.CountWonLevels < 5));
        }
    }

    void OnEnable() {
        if (MyCamera == null) {
            MyCamera = Camera.main;
        }
        // The totals are cached here so that Update's comparison starts from the shop values.
        Money = ProgressCokies.shop.Money;
        PremMoney = ProgressCokies.shop.premMoney;

        // These subscriptions are undone in OnDisable, so each enable adds exactly one handler.
        FBLeaderboard.OnUserLoggedIn += LoggedIn;
        FBLeaderboard.OnUserLoginError += LoginError;
        StartCoroutine(StartFire());
        ActiveMarkerCrossMenu();
        lastCar = ProgressCokies.progressGame.choosenCar;
        SetActiveCarCrossmenu(lastCar);
        // The chest material is refreshed only while today's reward is unclaimed.
        if (!ProgressCokies.gamesMission.claimedDayliReward)
            SetMaterialBox();
    }

    /// <summary>
    /// Activates only the entry at index car. Example: car 2 with four cars leaves only index 2
    /// active, and an index outside the list hides them all.
    /// </summary>
    void SetActiveCarCrossmenu(int car) {
        for (int i = 0; i < ListCars.Count; i++) {
            ListCars[i].SetActive(i == car);
        }
    }

    void OnDisable() {
        FBLeaderboard.OnUserLoggedIn -= LoggedIn;
        FBLeaderboard.OnUserLoginError -= LoginError;
    }
    void LoginError() {
        FbNice.gameObject.SetActive(false);
        ViewObjectCrossmenu.connectionFailed.SetActive(true);
    }

    /// <summary>
    /// obj true shows the success message after SetConfirm's delay. In both cases the sign-in
    /// window closes.
    /// </summary>
    public void LoggedIn(bool obj) {
        if (FbNice.gameObject.activeSelf) {
            FbNice.gameObject.SetActive(false);
        }
        if (obj) {
            StartCoroutine(SetConfirm());
        } else {
            Debug.Log("obj false");
        }
    }

    /// <summary>
    /// For a car not yet bought, every case returns early: true with enough blueprints and no build
    /// running, false while blueprints are short or the build timer has not run out, and true once
    /// the build time has passed. Only bought cars reach the stat checks below.
    /// </summary>
    bool IsUpgradeCar(int indexCar) {
        MANGameManager.SetSizeCarSave();
        if (!ProgressCokies.shop.cars[indexCar].bought) {
            if (ProgressCokies.shop.cars[indexCar].BluePrint >= ConfigLoader.CarUpgrade.Cars[indexCar].CountBluePrint &&
                !ProgressCokies.shop.cars[indexCar].building) {
                return true;
            } else if (ProgressCokies.shop.cars[indexCar].BluePrint < ConfigLoader.CarUpgrade.Cars[indexCar].CountBluePrint ||
            (ProgressCokies.shop.cars[indexCar].building &&
            ProgressCokies.shop.cars[indexCar].constructTime > DateTime.UtcNow
            )) {
                return false;
            } else if (ProgressCokies.shop.cars[indexCar].building &&
           ProgressCokies.shop.cars[indexCar].constructTime <= DateTime.UtcNow) {
                return true;
            }
        }

        // For a bought car, a stat qualifies when it is below its top level (Count - 1), no
        // upgrade timer with that key runs for this car, and the matching blueprint count covers
        // the price of the next level. Example: armorProgress 2 with CarHp.Count 5 looks up level
        // 3 for car indexCar + 1.
        CarUpgreding _upgreding = ConfigLoader.CarUpgrade.Cars[indexCar];
        int armor = ProgressCokies.shop.cars[indexCar].armorProgress;
        int damage = ProgressCokies.shop.cars[indexCar].damageProgress;
        int speed = ProgressCokies.shop.cars[indexCar].speedProgress;
        int fuel = ProgressCokies.shop.cars[indexCar].fuelProgress;
        bool armorFlag = false, damageFlag = false, speedFlag = false, fuelFlag = false;
        ProgressCokies.Shop.TimersUpgrade _item = null;
        #region armor
        if (armor < _upgreding.CarHp.Count - 1) {

            _item = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Armor");

            if (armor < _upgreding.CarHp.Count - 1 && _item == null &&
           ProgressCokies.shop.bluePrintArmor >= DPPrices.GetCarUpgrade(indexCar + 1, armor + 1, "health")[1].prices[0].value)
                armorFlag = true;
        }
        #endregion
        #region damage
        if (damage < _upgreding.CarDmg.Count - 1) {

            _item = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Damage");

            if (damage < _upgreding.CarDmg.Count - 1 && _item == null &&
           ProgressCokies.shop.bluePrintDamage >= DPPrices.GetCarUpgrade(indexCar + 1, damage + 1, "rocket")[1].prices[0].value)
                damageFlag = true;
        }
        #endregion
        #region fuel
        if (fuel < _upgreding.CarFuel.Count - 1) {
            _item = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Fuel");

            if (fuel < _upgreding.CarFuel.Count - 1 && _item == null &&
           ProgressCokies.shop.bluePrintFuel >= DPPrices.GetCarUpgrade(indexCar + 1, fuel + 1, "fuel")[1].prices[0].value)
                fuelFlag = true;
        }
        #endregion
        #region Speed
        if (speed < _upgreding.CarSpeed.Count - 1) {

            _item = ProgressCokies.shop.upgrades.Find(w => w.car == indexCar && w.key == "Speed");

            if (speed < _upgreding.CarSpeed.Count - 1 && _item == null &&
           ProgressCokies.shop.bluePrintSpeed >= DPPrices.GetCarUpgrade(indexCar + 1, speed + 1, "engine")[1].prices[0].value)
                speedFlag = true;
        }
        #endregion

        // The result is true if any one of the four stats can be upgraded.
        return (armorFlag || damageFlag || speedFlag || fuelFlag);
    }

    /// <summary>
    /// True when any shop upgrade timer is ready, otherwise when any configured car passes
    /// IsUpgradeCar.
    /// </summary>
    bool IsNewGarageUpgrade {
        get {
            if (ProgressCokies.shop.HasTimerReady()) {
                return true;
            } else
                for (int i = 0; i < ConfigLoader.CarUpgrade.Cars.Count; i++) {
                    if (IsUpgradeCar(i)) {
                        return true;
                    }
                }

            return false;
        }
    }

    /// <summary>
    /// A task level that is activated but not yet open waits in the saloon.
    /// </summary>
    bool IsNewTaskSaloon {
        get {
            var tasks = ConfigLoader.TaskRelations.tasks;
            for (int i = 0; i < tasks.Length; i++) {
                var value = ProgressCokies.levels.GetLevelByID(tasks[i].id);
                if (value.activatedLevel && !value.isOpen) {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// True when a won saloon reward has not been taken, or when the Exactor mission is running and
    /// its value has reached the current need. dayMissionExactor wraps over the mission list: with
    /// 4 missions, day 9 uses index 9 % 4 = 1.
    /// </summary>
    bool IsNewRewardSaloon {
        get {
            var tasks = ConfigLoader.TaskRelations.tasks;
            for (int i = 0; i < tasks.Length; i++) {
                var value = ProgressCokies.levels.GetLevelByID(tasks[i].id);
                if (value.winRewardSalon && !value.tookThePrize) {
                    return true;
                }
            }
            var obj = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);

            if (ProgressCokies.gamesMission.ExactorisInit && !obj.isComplete) {
                int count = ConfigLoader.UniqueMission.listMission.Count;
                var battery = ConfigLoader.UniqueMission.listMission[ProgressCokies.gamesMission.dayMissionExactor % count];
                int need = battery.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed;
                if (obj.MyValues >= need)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// A task level that is both activated and open is ready on the map.
    /// </summary>
    bool IsNewTaskMap {
        get {
            var tasks = ConfigLoader.TaskRelations.tasks;
            for (int i = 0; i < tasks.Length; i++) {
                var value = ProgressCokies.levels.GetLevelByID(tasks[i].id);
                if (value.activatedLevel && value.isOpen) {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Ignored during the saloon tutorial step. The week mission window opens only with the same
    /// level count that shows its marker. On close, ActivedMarker redraws markers from the value*
    /// flags computed last.
    /// </summary>
    void ClickHandlerDayliMission() {
        if (TutorialToSaloon) {
            return;
        }
        if (ProgressCokies.levels.levelTasks.FindAll(w =>
             w.isOpen && !w.activatedLevel).Count >= NotDayliInMission) {
            ViewObjectCrossmenu.weekMission.gameObject.SetActive(true);
            Block();
            ViewObjectCrossmenu.weekMission.onClose = delegate () {
                UnBlock();
                ActivedMarker();
            };
        }
    }

    /// <summary>
    /// An available box opens the chest. While the next box is still waiting, the timer window
    /// opens, and timerBox.Init reports whether it did. A claimed reward whose wait has passed does
    /// nothing.
    /// </summary>
    void ClickHandlerDayliReward() {
        if (!ProgressCokies.gamesMission.claimedDayliReward && ProgressCokies.gamesMission.openNextBox <= DateTime.UtcNow) {
            StartCoroutine(ChestOpened());
        } else if (ProgressCokies.gamesMission.openNextBox > DateTime.UtcNow) {
            if (timerBox.Init(() => {
                UnBlock();
            })) {
                Block();
            }
        }
    }

    /// <summary>
    /// The game state changes at once, while the panel switch in goFirstScene runs either after
    /// MANGameManager.Transition or immediately when transiting. needEnters false is used when the
    /// map is reopened from the stack, where Map is already the top entry.
    /// </summary>
    void ClickHandlerMap(bool transiting = false, bool needEnters = true) {
        MusicManager.OnDisableFireCrossmenu();
        MANGameManager.StateChange(MANGameManager.eStates.Map, true);
        Action goFirstScene = delegate () {
            // ClickGoHome is registered for back presses here and removed again inside
            // ClickGoHome's transition.
            MANInputBackManager.Instance.RegisterAction(ClickGoHome);

            Block();

            MusicManager.StopGui();

            GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Map);
            GUIUpperPanel.Instance.typePanel = GUIUpperPanel.eTypePanel.Map;
            ViewObjectCrossmenu.SetVisibleMap(true);

            // The listeners are replaced, not added to, so the back button calls only ClickGoHome
            // while the map is open.
            GUIUpperPanel.Instance.backButton.onClick.RemoveAllListeners();
            GUIUpperPanel.Instance.backButton.onClick.AddListener(delegate () {
                ClickGoHome();
            });
            MyCamera.enabled = false;

        };

        if (needEnters)
            Enters.Push(GUIUpperPanel.eTypePanel.Map);
        if (!transiting) {
            MANGameManager.Transition(goFirstScene);
        } else goFirstScene();
    }

    void ClickHandlerAdvert() {
        if (TutorialToSaloon) {
            return;
        }
        if (AdvertWrapper.instance.CheckRewardVideo(AdvertWrapper.eRewardVideoType.Reward)
            && ProgressCokies.levels.levelTasks.FindAll(w =>
             w.isOpen && !w.activatedLevel).Count >= NotVideoInMission) {
            StartCoroutine(CameraAnimate());
        }
    }

    /// <summary>
    /// The garage is a separate scene. transiting true means it is reopened from Enters, so it is
    /// not pushed again and LoadScene receives false.
    /// </summary>
    void ClickHandlerGarage(bool transiting = false) {
        if (TutorialToSaloon) {
            return;
        }

        if (!transiting)
            Enters.Push(GUIUpperPanel.eTypePanel.Garage);
        MusicManager.OnDisableFireCrossmenu();
        MusicManager.StopGui();
        MANGameManager.StateChange(MANGameManager.eStates.Garage, true);
        MANGameManager.LoadScene(MANGameManager.eScenes.GarageScene, !transiting);

    }

    /// <summary>
    /// instantly true is used when the saloon is reopened from Enters: no push and no transition.
    /// During the saloon tutorial step, the tap trigger fires now, and goFirstScene ends that step
    /// and asks SaloonMan to show its own tutorial.
    /// </summary>
    void ClickHandlerBar(bool instantly = false) {
        MusicManager.OnDisableFireCrossmenu();
        MANGameManager.StateChange(MANGameManager.eStates.Saloon, true);
        if (TutorialToSaloon) {
            crossmenuAnimator.SetTrigger("if_tapSaloon");
        }
        Action goFirstScene = delegate () {
            MANInputBackManager.Instance.RegisterAction(ClickGoHome);
            MusicManager.StopGui();
            if (TutorialToSaloon) {
                TutorialToSaloon = false;
                SaloonMan.ShowTutorialSaloon = true;
                ViewObjectCrossmenu.TintSallon.SetActive(false);
            }

            GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Saloon);
            GUIUpperPanel.Instance.typePanel = GUIUpperPanel.eTypePanel.Saloon;
            ViewObjectCrossmenu.SetVisibleBar(true);
            Block();
            GUIUpperPanel.Instance.backButton.onClick.RemoveAllListeners();
            GUIUpperPanel.Instance.backButton.onClick.AddListener(delegate () {
                ClickGoHome();
            });
            MyCamera.enabled = false;

        };

        if (!instantly) {
            MANGameManager.Transition(goFirstScene);
            // Saloon is pushed right after the transition starts, before goFirstScene runs.
            Enters.Push(GUIUpperPanel.eTypePanel.Saloon);
        } else
            goFirstScene();
    }
    #region test

    protected void Update() {
        // Any change in money, premium, blueprints or fuel, or any ready shop timer, refreshes the
        // upper panel and recomputes every marker.
        if (Money != ProgressCokies.shop.Money ||
            PremMoney != ProgressCokies.shop.premMoney || lastEngine != ProgressCokies.shop.bluePrintSpeed ||
            lastDamage != ProgressCokies.shop.bluePrintDamage || lastFuel != ProgressCokies.shop.bluePrintFuel ||
            lastArmor != ProgressCokies.shop.bluePrintArmor || ProgressCokies.shop.HasTimerReady()
            || countLastFuel != ProgressCokies.progressGame.CountFuel) {
            lastEngine = ProgressCokies.shop.bluePrintSpeed;
            lastDamage = ProgressCokies.shop.bluePrintDamage;
            lastFuel = ProgressCokies.shop.bluePrintFuel;
            lastArmor = ProgressCokies.shop.bluePrintArmor;
            countLastFuel = ProgressCokies.progressGame.CountFuel;
            {
                SetMoney(ProgressCokies.shop.Money);
                GUIUpperPanel.Instance.BlArmor = ProgressCokies.shop.bluePrintArmor;
                GUIUpperPanel.Instance.BlDamage = ProgressCokies.shop.bluePrintDamage;
                GUIUpperPanel.Instance.BlEngine = ProgressCokies.shop.bluePrintSpeed;
                GUIUpperPanel.Instance.BlFuel = ProgressCokies.shop.bluePrintFuel;
                SetPremMoney(ProgressCokies.shop.premMoney);
            }
            ActiveMarkerCrossMenu();

        }
        // Swaps the displayed car when the chosen car changes outside the hub.
        if (lastCar != ProgressCokies.progressGame.choosenCar) {
            SetActiveCarCrossmenu(ProgressCokies.progressGame.choosenCar);
            lastCar = ProgressCokies.progressGame.choosenCar;
        }
        UpdateMarkerBox();
        valueTouch = Input.touchCount;
        // With the first touch over UI, scene input is skipped unless a touch is already being
        // tracked. With no touch, the mouse still turns the camera.
        if (valueTouch > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
            if (TouchScreen == false)
                return;
        }

        // Touch runs first, and SimulateMouse does nothing while any touch is down.
        ClickHandlerObject();
        SimulateMouse();
    }

    /// <summary>
    /// In the hub, the first back press opens a half-second window for a second press. In states
    /// other than Brief, Shop, CrossMenu and Saloon, it goes home.
    /// </summary>
    void CheckCancelClick() {
        Debug.Log("cancel ");
        if (MANGameManager.CurrentState == MANGameManager.eStates.CrossMenu && !checkQuit)
            StartCoroutine(CheckQuit());
        else if (MANGameManager.CurrentState != MANGameManager.eStates.Brief && MANGameManager.CurrentState != MANGameManager.eStates.Shop &&
            MANGameManager.CurrentState != MANGameManager.eStates.CrossMenu && MANGameManager.CurrentState != MANGameManager.eStates.Saloon) {
            ClickGoHome();
        }
    }

    /// <summary>
    /// The first yield skips the frame of the press that started the window, so only a second
    /// Escape within 0.5 s opens the exit confirmation, and only if it is not already open.
    /// </summary>
    IEnumerator CheckQuit() {
        checkQuit = true;
        float time = 0f;
        while (time < 0.5f) {
            yield return 0;
            time += Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Escape) && !ViewObjectCrossmenu.AreYouSure.gameObject.activeSelf) {
                Block();

                ViewObjectCrossmenu.AreYouSure.gameObject.SetActive(true);
                MANInputBackManager.Instance.RegisterAction(ClickNoExitGame);
            }
        }
        checkQuit = false;
    }

    /// <summary>
    /// Closes the hub sounds and shows the settings view inside a transition.
    /// </summary>
    void ClickHandlerSetting() {
        MANGameManager.Transition(delegate () {
            MusicManager.OnDisableFireCrossmenu();
            MusicManager.StopGui();
            Block();
            ViewObjectCrossmenu.SetVisibleSetting(true);
        });

    }

    /// <summary>
    /// Markers are recomputed and the briefing closed first. CheckTransition(false) pops the
    /// current panel and reports the one beneath without reopening it. A garage target loads its
    /// scene directly and skips the transition. Otherwise, inside the transition, the current panel
    /// is closed, a map or saloon target is reopened without pushing, and a hub target restores the
    /// camera, music, state and a back button that opens settings. Example: [Map, Saloon] with
    /// Saloon on top closes the bar and reopens the map.
    /// </summary>
    public void ClickGoHome() {

        ActiveMarkerCrossMenu();
        ViewObjectCrossmenu.SetBriefing(false, 0);
        var goTo = CheckTransition(false);

        if (goTo == GUIUpperPanel.eTypePanel.Garage) {
            ClickHandlerGarage(true);
            MusicManager.StopAllMusic();
            return;
        }
        MANGameManager.Transition(delegate () {

            MANInputBackManager.Instance.DestroyLast(ClickGoHome);

            // typePanel still names the panel being left here, since the reopen calls below change
            // it.
            switch (GUIUpperPanel.Instance.typePanel) {
                case GUIUpperPanel.eTypePanel.Map:
                    MusicManager.SetTransitionWindow();
                    MusicManager.OnDeactiveMarkerMap();
                    MusicManager.SetButtonMusic();

                    if (ViewObjectCrossmenu.RealMap.gameObject.activeSelf) {
                        ViewObjectCrossmenu.SetVisibleMap(false);
                    }
                    GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Crossmenu);
                    break;
                case GUIUpperPanel.eTypePanel.Saloon:
                    MusicManager.SetDisableSaloonNoise();
                    MusicManager.SetButtonMusic();
                    GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Crossmenu);

                    ViewObjectCrossmenu.SetVisibleBar(false);
                    break;
                default:
                    break;
            }
            switch (goTo) {
                case GUIUpperPanel.eTypePanel.Map:
                    ClickHandlerMap(true, false);
                    break;
                case GUIUpperPanel.eTypePanel.Saloon:
                    ClickHandlerBar(true);
                    break;
                default:

                    break;
            }

            if (goTo == GUIUpperPanel.eTypePanel.Crossmenu) {
                GUIUpperPanel.Instance.backButton.onClick.RemoveAllListeners();
                GUIUpperPanel.Instance.backButton.onClick.AddListener(delegate () {
                    ClickHandlerSetting();
                });
                MyCamera.enabled = true;
                MusicManager.OnFireCrossmenu();
                MANGameManager.StateChange(MANGameManager.eStates.CrossMenu, true);
                MusicManager.SetInterfaceMusic();
                UnBlock();
            }


        });
    }

    public bool IsActiveBriefing {
        get {
            return ViewObjectCrossmenu.briefWindow.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Turns the camera by touch drag and tells apart a swipe from a tap. The swipe state is sent
    /// to SetTypeTouch listeners when a touch starts, when it becomes a swipe, and as a click when
    /// the finger is lifted with the camera at rest (after a swipe, once its ease-out ends).
    /// </summary>
    void ClickHandlerObject() {
        if (!blocking || !blockMouse) {
            if (Input.touchCount > 0) {
                if (!TouchScreen) {
                    TouchScreen = true;

                    deltaSwipe = Vector2.zero;
                    MyTouch = EventTouchAction.none;
                    if (SetTypeTouch != null)
                        SetTypeTouch(EventTouchAction.none);
                }
                // The per-frame finger movement is scaled by frame time and CoefSwipe, then
                // clamped to ±0.1 on each axis.
                NowPosition = (Input.GetTouch(0).deltaPosition * Time.deltaTime) * CoefSwipe;
                NowPosition.x = Mathf.Clamp(NowPosition.x, -0.1f, 0.1f);
                NowPosition.y = Mathf.Clamp(NowPosition.y, -0.1f, 0.1f);
                // A frame without movement clears the drag total. Example: 0.1 and 0.1, then a
                // still frame, then 0.1 gives a total of 0.1, not 0.3.
                if (NowPosition == Vector2.zero)
                    deltaSwipe = Vector2.zero;

                deltaSwipe += NowPosition;
                SwipeLastTouch = NowPosition;
                currentTimeSwipe = 0f;
            } else {
                // If a new touch starts while the camera is still easing, TouchScreen is still
                // true. The start branch above is then skipped, so deltaSwipe and MyTouch carry
                // over and no none event is sent.
                if (TouchScreen && LastPosition == Vector2.zero) {
                    MyTouch = EventTouchAction.clicked;
                    if (SetTypeTouch != null)
                        SetTypeTouch(EventTouchAction.clicked);
                    TouchScreen = false;

                    deltaSwipe = Vector2.zero;
                }
                // Lerp clamps its factor to 1, so after maxTimeSwipe the delta is exactly zero and
                // the pending click can fire.
                NowPosition = Vector2.Lerp(SwipeLastTouch, Vector2.zero, currentTimeSwipe / maxTimeSwipe);
                currentTimeSwipe += Time.deltaTime;
            }
            if (NowPosition != Vector2.zero) {

                if (MyTouch != EventTouchAction.swipe) {
                    // The swipe event is sent once per touch, the first time either axis of the
                    // drag total reaches coeficientDelta.
                    if (Mathf.Abs(deltaSwipe.x) >= coeficientDelta || Mathf.Abs(deltaSwipe.y) >= coeficientDelta) {
                        MyTouch = EventTouchAction.swipe;
                        if (SetTypeTouch != null)
                            SetTypeTouch(EventTouchAction.swipe);
                    }
                }



                // A vertical drag pitches the camera and a horizontal drag yaws it the other way.
                Quaternion deltaObj = MyCamera.transform.rotation * Quaternion.Euler(NowPosition.y * SensitivitySwipe, -NowPosition.x * SensitivitySwipe, 0);
                // Rather than rejecting the move, the x and y components are clamped into the
                // borders, and z is zeroed so the camera never rolls.
                deltaObj = new Quaternion(Mathf.Clamp(deltaObj.x, DownBorder, UpBorder), Mathf.Clamp(deltaObj.y, leftBorder, rightBorder), 0, deltaObj.w);
                MyCamera.transform.rotation = deltaObj;
            }
            LastPosition = NowPosition;
        }
    }

    /// <summary>
    /// Turns the camera by the change in the accelerometer reading since LastVec, in degrees. The
    /// move applies only if the result stays within the borders. LastVec eases toward the current
    /// reading by deltaTime each time the threshold is passed.
    /// </summary>
    public void TransformGiroscop() {
        if (!blocking || !blockMouse) {
            NowVec = Input.acceleration;
            deltaGiro = NowVec - LastVec;
            if (Mathf.Abs(deltaGiro.x) >= DeltaAccselerator || Mathf.Abs(deltaGiro.y) >= DeltaAccselerator ||
                Mathf.Abs(deltaGiro.y) >= DeltaAccselerator) {
                Quaternion deltaObj = MyCamera.transform.rotation * Quaternion.Euler(deltaGiro.y, deltaGiro.x, 0);
                if (deltaObj.x <= UpBorder && deltaObj.x >= DownBorder && deltaObj.y <= rightBorder && deltaObj.y >= leftBorder) {
                    MyCamera.transform.rotation = deltaObj;
                    MyCamera.transform.rotation = new Quaternion(MyCamera.transform.rotation.x, MyCamera.transform.rotation.y, 0, MyCamera.transform.rotation.w);
                }
                LastVec = Vector3.Lerp(LastVec, NowVec, Time.deltaTime);
            }
        }
    }

    #endregion
    public int Money {
        get {
            return _money;
        }
        set {
            _money = value;
        }
    }

    public int PremMoney {
        get {
            return _premMoney;
        }
        set {
            _premMoney = value;
        }
    }

    public static LogicCrossMenu Instance {
        get {
            if (_instance == null) {
                _instance = (LogicCrossMenu)FindObjectOfType(typeof(LogicCrossMenu));
            }
            return _instance;
        }
    }

    /// <summary>
    /// The upper panel is written only when the value actually changes.
    /// </summary>
    public void SetMoney(int _money) {
        if (Money != _money) {

            Money = _money;
            GUIUpperPanel.Instance.Money = Money;
        }
    }

    public void SetBriefing(int id, Action callback = null) {
        ViewObjectCrossmenu.SetBriefing(true, id, callback);
    }

    public void SetFBMan(int index) {
        ViewObjectCrossmenu.SetFBMan(index);
    }

    public void SetPremMoney(int _newPremMoney) {

        if (_newPremMoney != PremMoney) {
            PremMoney = _newPremMoney;
            GUIUpperPanel.Instance.Premium = PremMoney;
        }
    }

    public void Block() {
    }

    public void UnBlock() {
    }

    IEnumerator UnlockCoroutine() {
        yield return new WaitForSeconds(0.15f);
        if (countBlock == 0) {
            blocking = false;
            blockMouse = false;
        }
    }
    #region mouse

    /// <summary>
    /// Runs only with no touch down. A held button that moves turns the camera. A held button that
    /// stays still raycasts up to 1000 units and records the hit, marking a click unless this press
    /// has already been a swipe. Releasing resets the press.
    /// </summary>
    void SimulateMouse() {
        if (Input.touchCount == 0) {
            if (Input.GetMouseButtonUp(0)) {
                // This is true unless both flags are set.
                if (!blockMouse || !blocking) {
                    isFirst = false;
                    MyTouchMouse = EventTouchAction.none;
                    return;
                }


            }
            if (Input.GetMouseButton(0) && !blockMouse) {
                if (!isFirst) {

                    isFirst = true;
                    lastMousePosition = Input.mousePosition;
                    MyTouchMouse = EventTouchAction.none;


                }
                nowMousePosition = Input.mousePosition;
                mouseDelta = nowMousePosition - lastMousePosition;
                if (nowMousePosition != lastMousePosition) {
                    if (MyTouchMouse != EventTouchAction.swipe) {
                        MyTouchMouse = EventTouchAction.swipe;
                    }

                    // 0.1 degree per pixel. Example: 10 px to the right yaws the camera by -1
                    // degree.
                    Quaternion deltaObj = MyCamera.transform.rotation * Quaternion.Euler(mouseDelta.y * 0.1f, -mouseDelta.x * 0.1f, 0);
                    // Unlike the touch path, a move past a border is rejected whole, and the
                    // camera stays where it was.
                    if (deltaObj.x <= UpBorder && deltaObj.x >= DownBorder && deltaObj.y <= rightBorder && deltaObj.y >= leftBorder) {
                        MyCamera.transform.rotation = deltaObj;
                        MyCamera.transform.rotation = new Quaternion(MyCamera.transform.rotation.x, MyCamera.transform.rotation.y, 0, MyCamera.transform.rotation.w);
                    }
                    // The start point advances even when the move was rejected, so the next frame
                    // measures only new movement.
                    lastMousePosition = nowMousePosition;
                } else if (Input.GetMouseButton(0)) {
                    ray = MyCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 1000f)) {
                        if (MyTouchMouse != EventTouchAction.swipe) {
                            MyTouchMouse = EventTouchAction.clicked;
                        }
                        clickObject = hit.collider.gameObject;
                    }
                }
            }
        }
    }

    #endregion
}
