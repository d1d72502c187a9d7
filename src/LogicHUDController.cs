/*
 * Drives the in-race HUD as a scene singleton. It wires button listeners at Start and shows or
 * hides UI groups for the tutorial, pause, options, revive and finish states. Each frame it pushes
 * the player's rockets, fuel and health into VisibleHUDManager. Player input leaves as command
 * strings through the SetValue event. Health bars above other cars come from a pool of Image pairs
 * that Init sizes from an enemy count and RegisterProgress grows on demand;
 * UpdateProgressPositions places them from a camera and Update fills them. Handlers registered
 * with MANInputBackManager are paired with DestroyLast, and the animating flag makes pause and
 * options clicks wait for their animations.
 */
using Lorvizo.Audio;
using SmartLocalization.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class LogicHUDController : MonoBehaviour
{
    /// <summary>
    /// MINHP and MAXHP bound the max-health range that SetWidthProgressBar maps onto bar width; the
    /// two COOF values scale defaultWidth at those ends.
    /// </summary>
    public const float MINHP = 700f;
    public const float MAXHP = 22000f;
    public const float MINPROGRESBARCOOF = 0.33f;
    public const float MAXPROGRESBARCOOF = 4f;
    /// <summary>
    /// World-space height above a car's position where its bar is anchored, used for the player,
    /// the support car and registered cars.
    /// </summary>
    public const float HEIGHTPROGRESSBARS = 2.3f;

    /// <summary>
    /// Receives command strings such as "Gas", "Break", "Turel", "Rocket", "Pause", "Resume",
    /// "Reset" and "Exit". Each raise checks for null, so with no subscriber the message is
    /// dropped.
    /// </summary>
    public event SetValueData SetValue;

    public delegate void SetValueData(string message);
    /// <summary>
    /// One entry per car passed to RegisterProgress; both Update and UpdateProgressPositions walk
    /// the whole list on every call.
    /// </summary>
    public List<ProgressItemPos> progressItems = new List<ProgressItemPos>();

    [Header("GameObjects")]
    public GameObject TypeControlsOne;
    public GameObject TypeControlsTwo;
    public GameObject OptionWindow;
    public GameObject AreYouSureWindow;
    public GameObject AnimButtonPause;
    private GameObject ObjectEnemyHpBar;

    [Header("Button Controls")]
    public GUIButtonSelect Gas;
    public GUIButtonSelect Break;
    public GUIButtonSelect Turrel;
    public GUIButtonSelect rocket;

    public GUIButtonSelect Gas2;
    public GUIButtonSelect Break2;
    public GUIButtonSelect Turrel2;
    public GUIButtonSelect rocket2;

    [Header("Animators")]
    public Animator AnimationFuel;

    [Header("Buttons")]
    public Button AreYouYes;
    public Button AreYouNo;

    [Header("Scripts")]
    public LocalizedText TextLocalized;
    public GUIBriefingGame brifWindows;
    public VisibleHUDManager HUD;
    [SerializeField] private ReviveHUDWindow revive;
    public GUIBossPbr bossHpBar;
    /// <summary>
    /// Last rocket count written to the HUD. It starts at 0, so a first count of 0 is not written
    /// by SetCountRocket.
    /// </summary>
    private int LastRockets;

    /// <summary>
    /// This object's RectTransform, used to turn viewport points into offsets from the canvas
    /// centre. It is set in Start, so UpdateProgressPositions needs Start to have run.
    /// </summary>
    private RectTransform CanvasRect;

    private static LogicHUDController _instance;

    /// <summary>
    /// Pool of enemy bar pairs. ProgressItemPos.IndexImage stores positions in this list, so
    /// entries must not be removed or reordered.
    /// </summary>
    private List<ImageHpEnemy> imageHpEnemy = new List<ImageHpEnemy>();
    private ImageHpEnemy HpBarSupport;
    /// <summary>
    /// Set by exit or reset; once true, SetFinishWindow and FinishAnimation return without acting.
    /// </summary>
    private bool PauseAndExit = false;
    /// <summary>
    /// Alpha last applied to the ListAnimation images. SetHpBar only rewrites their colors when the
    /// new alpha differs.
    /// </summary>
    private float lastAlpha = 0;
    /// <summary>
    /// Set by RegisterSupport; until then the support bar is neither positioned nor filled.
    /// </summary>
    private bool IsSupport;

    [HideInInspector]
    public CONPlayerControlls player;

    private ProgressItemPos SupportCar = new ProgressItemPos();

    private List<Scrollbar> enemiesScrolls = new List<Scrollbar>();

    /// <summary>
    /// Lazily finds the scene instance on first access and caches it. Unity's overloaded null check
    /// makes a destroyed instance count as null, so it is looked up again.
    /// </summary>
    public static LogicHUDController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LogicHUDController>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// True from a pause until resume, exit or reset. It stops a repeated pause click from
    /// re-running the state change and window opening.
    /// </summary>
    private bool pauseActive = false;
    private int countObjectEnemy;
    private CONPlayerControlls Issupportcar;
    /// <summary>
    /// Set by the first SetFinishWindow or FinishAnimation call so the finish screen opens once.
    /// Exit and reset clear it, but they also set PauseAndExit, which keeps blocking.
    /// </summary>
    private bool blockFinichWindow;
    /// <summary>
    /// Set by ClickHandlerPause and cleared by ClickHandlerResume. ClickHandlerReset uses it to
    /// choose between the fuel animation and an immediate "Reset".
    /// </summary>
    private bool isPause;


    /// <summary>
    /// Hides the pause and option windows before Init builds listeners and the bar pool. The finish
    /// buttons and the fuel-booster event are hooked afterwards.
    /// </summary>
    private void Start()
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        if (HUD.PauseObject.activeSelf)
        {
            HUD.PauseObject.SetActive(false);
        }
        if (OptionWindow.activeSelf)
        {
            OptionWindow.SetActive(false);
        }
        ObjectEnemyHpBar = new GameObject("Eneny Pool HP");
        ObjectEnemyHpBar.name = "Eneny Pool HP";
        ObjectEnemyHpBar.transform.SetParent(HUD.ParentHpBar.transform);
        Init();

        stopwatch.Stop();
        TimeSpan ts = stopwatch.Elapsed;
        string elapsedTime = String.Format("{0:00}:{1:00}:{2}", ts.Minutes, ts.Seconds, ts.Milliseconds);

        // Must be set before the first UpdateProgressPositions call, which divides the canvas size
        // into centred offsets.
        CanvasRect = transform.GetComponent<RectTransform>();

        // The prefab-placed scrollbar becomes the first pooled entry that SetEnemyProgress can
        // reuse.
        enemiesScrolls.Add(HUD.EnemyPosition);

        HUD.ResetFinich.onClick.AddListener(() =>
        {
            ClickHandlerReset();
        });

        HUD.ExitFinich.onClick.AddListener(() =>
        {
            ClickHandlerExit();
        });
        if (MANBaseManager.Instance != null)
        {
            // Removing before adding leaves a single subscription of AddFuel.
            MANBaseManager.Instance.PlayerBoosterFuel -= AddFuel;
            MANBaseManager.Instance.PlayerBoosterFuel += AddFuel;
        }

    }

    /// <summary>
    /// Sets the AddFuel animator bool, and the coroutine clears it at the end of the frame. The
    /// bool therefore acts as a one-frame pulse for the fuel animation.
    /// </summary>
    void AddFuel()
    {
		StartCoroutine(UpdateAddFuel());
        HUD.AnimationFuel.SetBool("AddFuel", true);
	}

    /// <summary>
    /// Drops the fuel-booster subscription made in Start.
    /// </summary>
    void OnDisable()
    {
        if (MANBaseManager.Instance != null)
        {
            MANBaseManager.Instance.PlayerBoosterFuel -= AddFuel;
        }
    }

    IEnumerator UpdateAddFuel() {
		yield return new WaitForEndOfFrame();
        HUD.AnimationFuel.SetBool("AddFuel", false);
    }

    /// <summary>
    /// Public way for other code to push any command string to SetValue subscribers.
    /// </summary>
    public void SetEvantSetValue(string value)
    {
        if (SetValue != null)
        {
            SetValue(value);
        }
    }

    public void DisableHud()
    {
        HUD.CountRockets.transform.parent.gameObject.SetActive(false);
        HUD.LeftDown.gameObject.SetActive(false);
        HUD.LeftUp.gameObject.SetActive(false);
        HUD.RightDown.gameObject.SetActive(false);
        HUD.RightUp.gameObject.SetActive(false);
        HUD.AnimationFuel.gameObject.SetActive(false);
        HUD.VisibleTimer.gameObject.SetActive(false);
        HUD.AnimatorTimer.gameObject.SetActive(false);
        HUD.Pause.gameObject.SetActive(false);
        HUD.AnimationKills.gameObject.SetActive(false);
        HUD.HpBarImage.transform.parent.gameObject.SetActive(false);
        HUD.TaskParent.transform.parent.gameObject.SetActive(false);
        HUD.SkipCinematics.gameObject.SetActive(false);
    }

    public void SetStateTimer(bool stateTimer)
    {
        HUD.VisibleTimer.gameObject.SetActive(stateTimer);
        HUD.AnimatorTimer.gameObject.SetActive(stateTimer);
    }

    /// <summary>
    /// Hides the first control layout's buttons, the booster slots, the timers and the pause
    /// controls. SetVisibleTuttorial later reveals the buttons one tip at a time.
    /// </summary>
    public void SetTutorialHUD()
    {
        HUD.PauseObject.gameObject.SetActive(false);
        HUD.ProgressBar.transform.parent.gameObject.SetActive(false);
        HUD.FuelImage.transform.parent.gameObject.SetActive(false);
        HUD.textCount.transform.parent.gameObject.SetActive(false);
        HUD.AnimatorTimer.gameObject.SetActive(false);
        HUD.VisibleTimer.gameObject.SetActive(false);
        HUD.Pause.gameObject.SetActive(false);
        Gas.gameObject.SetActive(false);
        for (int i = 0; i < HUD.Boosters.Length; i++)
        {
            HUD.Boosters[i].transform.parent.gameObject.SetActive(false);
        }
        Break.gameObject.SetActive(false);
        Turrel.gameObject.SetActive(false);
        rocket.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the rocket buttons of both control layouts together, so a layout switch keeps them
    /// in step.
    /// </summary>
    public void SetRocket(bool enable)
    {
        rocket.gameObject.SetActive(enable);
        rocket2.gameObject.SetActive(enable);
    }

    public void SetTurret(bool enable)
    {
        Turrel.gameObject.SetActive(enable);
        Turrel2.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Reads the current task by MANBaseManager.taskId. It sets the localization key for the
    /// mission name and writes the number as a prefix, so indexMapNumber 3 gives "3. ".
    /// </summary>
    public void NameMission()
    {
        SCRTasksRelations.TaskItem task = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId);
        TextLocalized.localizedKey = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).realNameMission;
        HUD.NumberMission.text = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).indexMapNumber + ". ";
    }

    /// <summary>
    /// Fires the Fuel trigger, then counts unscaled time up to the current state's length.
    /// Time.unscaledDeltaTime keeps advancing whatever Time.timeScale is. After the wait it sends
    /// "Reset".
    /// </summary>
    IEnumerator PlayRestartFuel()
    {
        AnimationFuel.SetTrigger("Fuel");
        float MaxTime = AnimationFuel.GetCurrentAnimatorStateInfo(0).length;
        float currectTime = 0;
        while (currectTime < MaxTime)
        {
            currectTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (SetValue != null)
        {
            SetValue("Reset");
        }
    }

    /// <summary>
    /// Shows or hides the tutorial arrow, then activates the first-layout button matching the tip.
    /// The button is activated whatever value is passed.
    /// </summary>
    public void SetVisibleTuttorial(bool value, TRGTutorial.eTypeTutorialTip type)
    {
        HUD.SetVisibleTutorialArrow(value, type);
        switch (type)
        {
            case TRGTutorial.eTypeTutorialTip.Acceleration:
                Gas.gameObject.SetActive(true);
                break;
            case TRGTutorial.eTypeTutorialTip.BrakeSpeed:
                Break.gameObject.SetActive(true);
                break;
            case TRGTutorial.eTypeTutorialTip.ChangeWeapon:
                Turrel.gameObject.SetActive(true);
                break;
            case TRGTutorial.eTypeTutorialTip.Rocket:
                rocket.gameObject.SetActive(true);
                break;
        }
    }

    public void DisableBoosterItems()
    {
        brifWindows.DisableBoosters();
    }

    /// <summary>
    /// 0 hides both control layouts, 1 shows only the first and 2 only the second; any other value
    /// leaves them unchanged.
    /// </summary>
    public void ChangeControls(int typeControls)
    {
        switch (typeControls)
        {
            case 0:
                {
                    TypeControlsOne.SetActive(false);
                    TypeControlsTwo.SetActive(false);
                }
                break;
            case 1:
                {
                    TypeControlsOne.SetActive(true);
                    TypeControlsTwo.SetActive(false);
                }
                break;
            case 2:
                {
                    TypeControlsOne.SetActive(false);
                    TypeControlsTwo.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Zeroes the alpha of the ListAnimation overlays to match lastAlpha's starting 0. At full
    /// health SetHpBar computes alpha 1 - 1 = 0 and skips the rewrite. CountHpBarEnamy must run
    /// before InstanceHpBarEnamy, because it sets the pool size.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < HUD.ListAnimation.Count; i++)
        {
            HUD.ListAnimation[i].color = new Color(HUD.ListAnimation[i].color.r, HUD.ListAnimation[i].color.g, HUD.ListAnimation[i].color.b, 0);
        }

        ListingButton();

        CountHpBarEnamy();
        InstanceHpBarEnamy();       
    }

    /// <summary>
    /// Listeners are added, not replaced, so each extra call to Init makes every button fire its
    /// handler once more. Both control layouts feed the same handlers.
    /// </summary>
    void ListingButton()
    {
        HUD.Resume.onClick.AddListener(() =>
        {
            ClickHandlerResume();
        });
        HUD.Pause.onClick.AddListener(() =>
        {
            ClickHandlerPause();
        });
        HUD.Reset.onClick.AddListener(() =>
        {
            MANInputBackManager.Instance.RegisterAction(AreYouSureRestartDisable);
            HUD.AreYouSure.gameObject.SetActive(true);

        });
        HUD.Exit.onClick.AddListener(() =>
        {
            ClickHandlerAreYouSure();
        });
        AreYouYes.onClick.AddListener(() =>
        {
            ClickHandlerExit();
        });
        AreYouNo.onClick.AddListener(() =>
        {
            ClickHandlerAreYouNo();
        });
        HUD.ButtonOption.onClick.AddListener(() =>
        {
            ClickHandlerOption();
        });

        Turrel.onDown += () =>
        {
            ClickHandlerTurel();
        };
        rocket.onDown += () =>
        {
            ClickHandlerRocket();
        };
        Break.onPress += () =>
        {
            ClickedEvent("Break");
        };
        Gas.onPress += () =>
        {
            ClickedEvent("Gas");
        };

        Turrel2.onDown += () =>
        {
            ClickHandlerTurel();
        };
        rocket2.onDown += () =>
        {
            ClickHandlerRocket();
        };
        Break2.onPress += () =>
        {
            ClickedEvent("Break");
        };
        Gas2.onPress += () =>
        {
            ClickedEvent("Gas");
        };

        HUD.ButtonYesRestart.onClick.AddListener(() => {
            MANInputBackManager.Instance.DestroyLast(AreYouSureRestartDisable);
            ClickHandlerReset();
        });

        HUD.ButtonNoRestart.onClick.AddListener(() => {
            AreYouSureRestartDisable();
        });

        // Width of the player's bar frame, the base for every SetWidthProgressBar call. A bar
        // sized before this line runs gets a width of 0.
        defaultWidth = (HUD.HpBarImage.transform.parent as RectTransform).sizeDelta.x;
    }

    /// <summary>
    /// Closes the restart confirmation and removes itself from MANInputBackManager, so the back
    /// input does not call it again.
    /// </summary>
    private void AreYouSureRestartDisable()
    {
        MANInputBackManager.Instance.DestroyLast(AreYouSureRestartDisable);
        HUD.AreYouSure.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opening and closing the exit confirmation are paired: opening registers this as the back
    /// action, and closing unregisters it.
    /// </summary>
    void ClickHandlerAreYouNo()
    {
        MANInputBackManager.Instance.DestroyLast(ClickHandlerAreYouNo);
        AreYouSureWindow.SetActive(false);
    }

    void ClickHandlerAreYouSure()
    {
        MANInputBackManager.Instance.RegisterAction(ClickHandlerAreYouNo);
        AreYouSureWindow.SetActive(true);
    }

    void ClickedEvent(string e)
    {
        if (SetValue != null)
        {
            SetValue(e);
        }
    }

    /// <summary>
    /// With a CarPoolEnemy it sums the pooled objects of every pool plus all shootable enemies.
    /// Otherwise it counts activators plus shootables. Two pools of 5 and 3 plus 2 shootables give
    /// 10 bars. This only sets the initial pool size, since RegisterProgress grows the pool.
    /// </summary>
    void CountHpBarEnamy()
    {
        countObjectEnemy = 0;
        if (CarPoolEnemy.Instance != null)
        {
            for (int i = 0; i < CarPoolEnemy.Instance.Pool.Count; i++)
            {
                countObjectEnemy += CarPoolEnemy.Instance.Pool[i].stackGameObject.Count;
            }
            countObjectEnemy += FindObjectsOfType<CONEnemyShootable>().Length;
        }
        else
        {
            countObjectEnemy = FindObjectsOfType<TRGEnemyActivator>().Length;
            countObjectEnemy += FindObjectsOfType<CONEnemyShootable>().Length;
        }
    }

    /// <summary>
    /// Clones either HpBarImage or the parent frame of HpEnemyBar once per counted enemy. Each
    /// clone is parented under ParentHpBar, hidden until claimed, and its first child supplies the
    /// fill image. Scale is reset to 1 because SetParent keeps the world transform by default.
    /// </summary>
    void InstanceHpBarEnamy()
    {
        for (int i = 0; i < countObjectEnemy; i++)
        {
            Image tmpImg;
            if (HUD.HpEnemyBar == null)
            {
                tmpImg = Instantiate(HUD.HpBarImage);
            }
            else
            {
                GameObject obj = Instantiate(HUD.HpEnemyBar.transform.parent.gameObject);
                tmpImg = obj.GetComponent<Image>();
            }
            if (tmpImg == null)
            {
                Debug.Log("tmpImg == null");
            }
            tmpImg.transform.SetParent(HUD.ParentHpBar.transform);
            tmpImg.transform.localScale = new Vector3(1, 1, 1);

            tmpImg.gameObject.SetActive(false);

            imageHpEnemy.Add(new ImageHpEnemy(tmpImg, tmpImg.transform.GetChild(0).gameObject.GetComponent<Image>()));
        }

        // The support bar is a clone of the player's bar frame unless a SupportHpBar is already
        // assigned. When it is cloned, the clone's fill is stored back into HUD.SupportHpBar.
        Image newBar = null;
        if (HUD.SupportHpBar == null)
        {
            GameObject newBarParent = Instantiate(HUD.HpBarImage.transform.parent.gameObject);
            newBar = newBarParent.GetComponent<Image>();

            HUD.SupportHpBar = newBar.transform.GetChild(0).gameObject.GetComponent<Image>();
            newBar.transform.SetParent(HUD.ParentHpBar.transform);
            newBar.transform.localScale = Vector3.one;
            HpBarSupport = new ImageHpEnemy(newBar, HUD.SupportHpBar);
        }
        else
        {
            HpBarSupport = new ImageHpEnemy(HUD.SupportHpBar.transform.parent.GetComponent<Image>(), HUD.SupportHpBar);
        }
        HpBarSupport.Img.gameObject.SetActive(false);
    }

    public void SetDialogueWindow(SCRDialogueBase dialogue, Action callback = null)
    {
        HUD.dialogue.ShowDialogPack(dialogue, callback, null, null, false);
    }

    public void HideDialogue()
    {
        HUD.dialogue.ForceClose();
    }

    /// <summary>
    /// Overlay alpha rises as health falls: value 0.25 gives alpha 0.75. The bar itself gets value
    /// to the power 1.3, so 0.25 shows as about 0.165.
    /// </summary>
    public void SetHpBar(float value)
    {
        float alpha = 1 - value;
        if (lastAlpha != alpha)
        {
            lastAlpha = alpha;
            for (int i = 0; i < HUD.ListAnimation.Count; i++)
            {
                HUD.ListAnimation[i].color = new Color(HUD.ListAnimation[i].color.r, HUD.ListAnimation[i].color.g, HUD.ListAnimation[i].color.b, alpha);
            }
        }
        HUD.SetHpBar(Mathf.Pow(value, 1.3f));
    }

    public void OnHpBoosterInRevive() {
        revive.BoosterHpEndRevive();
    }

    public bool ActiveRevive {
        get {
            return revive.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Closes the revive window with true, whatever res is.
    /// </summary>
    public void ReviveFinishOk(bool res) {
        revive.Close(true);
	}

    public void SetBoosterHpBar(float value)
    {
        HUD.SetBoosterHpBar(value);
    }

    public void SetBoosterFuelBar(float value)
    {
        HUD.SetBoosterFuelBar(value);
    }

    public void SetFuelBar(float value)
    {
        HUD.SetFuelBar(value);
    }

    public void SetProgressBar(float value)
    {
        HUD.SetProgressBar(value);
    }

    public void SetAllyProgressBar(float value)
    {
        HUD.SetAllyProgress(value);
    }

    public void EnableAllyProgreesBar()
    {
        HUD.EnableAllyProgress(true);
    }

    /// <summary>
    /// Ignored while an animation runs. It switches the state to Settings and plays the pause
    /// window's "PauseShadow" sequence, which ends by showing the options window. The back input is
    /// registered to return to pause.
    /// </summary>
    public void ClickHandlerOption()
    {
        if (animating)
        {
            return;
        }
        if (AreYouSureWindow.activeSelf)
        {
            AreYouSureWindow.SetActive(false);
        }
        MANGameManager.StateChange(MANGameManager.eStates.Settings, true);
        Animator optionAnim = HUD.PauseObject.GetComponent<Animator>();

        StartCoroutine(AnimationPlayBack(optionAnim, "PauseShadow"));

        MANInputBackManager.Instance.RegisterAction(ClickHandlerBackInOption);
    }

    /// <summary>
    /// Does nothing unless the timer is visible. A negative value hides the timer, but the text is
    /// still written this call. Seconds are truncated before dividing, so 125.7 gives "02:05". The
    /// raw value also goes to the float overload.
    /// </summary>
    public void SetTimer(float sec)
    {
        if (!HUD.VisibleTimer.gameObject.activeSelf)
        {
            return;
        }

        if (sec < 0)
        {
            HUD.VisibleTimer.gameObject.SetActive(false);
            HUD.AnimatorTimer.gameObject.SetActive(false);
        }

        int minutes = (int)sec / 60;
        int seconds = ((int)sec) % 60;
        HUD.SetVisibleTime(string.Format("{0:D2}:{1:D2}", minutes, seconds));
        HUD.SetVisibleTime(sec);
    }

    /// <summary>
    /// Same minutes and seconds split as SetTimer: 65.2 becomes "01:05".
    /// </summary>
    public void SetDeathMatch(float time, bool show)
    {
        int minutes = (int)time / 60;
        int seconds = ((int)time) % 60;
        HUD.SetDeathMatch(show, string.Format("{0:D2}:{1:D2}", minutes, seconds));
    }

    /// <summary>
    /// The buttons' parent is only ever activated here, so false hides the two buttons and leaves
    /// the parent as it was.
    /// </summary>
    public void ActiveFinishButton(bool value)
    {
        if (value)
        {
            HUD.ExitFinich.transform.parent.gameObject.SetActive(value);
        }
        HUD.ExitFinich.gameObject.SetActive(value);
        HUD.ResetFinich.gameObject.SetActive(value);
    }

    public void ClickHandlerTurel()
    {
        if (SetValue != null)
        {
            SetValue("Turel");
        }
    }

    public void SetPlayerDamage(int value)
    {
        HUD.SetPlayerDamage(value);
    }

    public void ClickHandlerRocket()
    {
        if (SetValue != null)
        {
            SetValue("Rocket");
        }
    }

    /// <summary>
    /// Ignored while an animation runs. It restores the task and tutorial panels, resumes music,
    /// returns the state to Game and plays the closing animation before the pause window is
    /// deactivated. It then sends "Resume".
    /// </summary>
    public void ClickHandlerResume()
    {
        if (animating)
        {
            return;
        }
        if (AreYouSureWindow.activeSelf)
        {
            AreYouSureWindow.SetActive(false);
        }
        HUD.TaskParent.SetActive(true);
        isPause = false;
        MANInputBackManager.Instance.DestroyLast(ClickHandlerResume);
        Instance.HUD.TutorialParent.SetActive(true);

        MusicManager.Resume();
        MusicManager.SetButtonMusic();
        pauseActive = false;
        MANGameManager.StateChange(MANGameManager.eStates.Game, true);
        Animator optionAnim = HUD.PauseObject.GetComponent<Animator>();
        StartCoroutine(AnimationPlayBack(optionAnim, "Resume"));
        if (SetValue != null)
        {
            SetValue("Resume");
        }
    }

    /// <summary>
    /// Keeps animating true for the whole sequence, so Option and Resume clicks are ignored until
    /// it ends. "Resume" waits one state length after CloseWindow, unless the animator's object is
    /// inactive. The other two cases first wait for layer 0 to enter a transition, so the next
    /// state's length can be read, then wait that long in unscaled time before swapping windows. An
    /// unknown type clears the flag at once.
    /// </summary>
    private IEnumerator AnimationPlayBack(Animator an, string type)
    {
        animating = true;
        float currentTime = 0f;

        switch (type)
        {
            case "Resume":
                {
                    if (an.gameObject.activeSelf)
                    {
                        an.SetTrigger("CloseWindow");

                        // The state length is re-read each frame, so the wait follows whichever
                        // state layer 0 is in.
                        for (float time = 0f; time < an.GetCurrentAnimatorStateInfo(0).length; time += Time.unscaledDeltaTime)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    HUD.PauseObject.SetActive(false);
                }
                break;
            case "PauseShadow":
                {
                    an.SetTrigger("Subwindow");

                    DateTime dt = System.DateTime.Now;
                    TimeSpan ts = dt.TimeOfDay;
                    TimeSpan endAnimTS = ts.Add(new TimeSpan(0, 0, 0, 0, ((int)(an.GetCurrentAnimatorStateInfo(0).length * 1000))));
                    while (!an.IsInTransition(0))
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    float maxTime = an.GetNextAnimatorStateInfo(0).length;

                    while (currentTime < maxTime)
                    {
                        currentTime += Time.unscaledDeltaTime;
                        yield return new WaitForEndOfFrame();
                    }
                    // Options appear only after the pause window's transition has played out, then
                    // the pause window is deactivated.
                    OptionWindow.SetActive(true);
                    HUD.PauseObject.SetActive(false);

                }
                break;
            case "OptionBackPause":
                {
                    an.SetTrigger("OptionsBackOrSubwindow");
                    currentTime = 0f;
                    while (!an.IsInTransition(0))
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    float maxT = an.GetNextAnimatorStateInfo(0).length;


                    while (currentTime < maxT)
                    {
                        currentTime += Time.unscaledDeltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    // The reverse swap: options close after their own transition, and the pause
                    // window is reactivated.
                    OptionWindow.SetActive(false);

                    Animator tmpan = HUD.PauseObject.GetComponent<Animator>();

                    HUD.PauseObject.SetActive(true);
					DateTime dt = System.DateTime.Now;
					TimeSpan ts = dt.TimeOfDay;
					TimeSpan endAnimTS = ts.Add(new TimeSpan(0, 0, 0, 0, (int)(((tmpan.GetCurrentAnimatorStateInfo(0).length* 1000)+100))));
                }
                break;
            default:
                {

                }
                break;
        }

        animating = false;
    }

    /// <summary>
    /// Sets PauseAndExit so that no finish window can open afterwards, then sends "Exit".
    /// </summary>
    public void ClickHandlerExit()
    {
        blockFinichWindow = false;
        PauseAndExit = true;
        pauseActive = false;
        if (SetValue != null)
        {
            SetValue("Exit");
        }
    }

    /// <summary>
    /// Stops music and zeroes the sound volume, then blocks the finish window as Exit does. From
    /// pause, "Reset" is sent only after the fuel animation in PlayRestartFuel; otherwise it is
    /// sent at once.
    /// </summary>
    public void ClickHandlerReset()
    {
        MusicManager.StopAllMusic();
        AudioManager.instance.soundVolume = 0;
        if (AreYouSureWindow.activeSelf)
        {
            AreYouSureWindow.SetActive(false);
        }
        pauseActive = false;
        PauseAndExit = true;

        blockFinichWindow = false;
        if (isPause)
        {
            StartCoroutine(PlayRestartFuel());
        }
        else
        {
            if (SetValue != null)
            {
                SetValue("Reset");
            }
        }
        MusicManager.SetButtonMusic();
    }

    public void DisableBoosterParent()
    {
        for (int i = 0; i < HUD.Boosters.Length; i++)
        {
            HUD.Boosters[i].transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored on the finish screen and during revive. Music pause and the fuel-cost text run on
    /// every accepted click. The state change, window opening and "Pause" message run only while
    /// pauseActive is false. During the briefing no back action is registered.
    /// </summary>
    public void ClickHandlerPause()
    {
        if (MANGameManager.CurrentState == MANGameManager.eStates.FinishWin || MANGameManager.CurrentState == MANGameManager.eStates.Revive)
        {
        	return;
        }
        MusicManager.Pause();
        MusicManager.SetButtonMusic();
        isPause = true;
        if (MANGameManager.CurrentState != MANGameManager.eStates.BriefGame)
        {
            MANInputBackManager.Instance.RegisterAction(ClickHandlerResume);
        }

        Instance.HUD.TutorialParent.SetActive(false);

        // needFuel tells whether this task consumes fuel and fuelCost is the cost for the chosen
        // car. The cost is shown as "-fuelCost" or "0", and when the stored fuel is below it, the
        // restart texts turn ColorNotFuel.
        var needFuel = MANGameManager.IsNeedFuel(ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).task);
        // With a cost of 10 and 6 stored, the text reads "-10" and the restart labels are tinted.
        // This method never restores their previous color.
        var fuelCost = DPGameConfig.GetNeedFuel(ProgressCokies.progressGame.choosenCar);
        HUD.TextCountFuel.text = !needFuel ? "0" : string.Format("-{0}", fuelCost);
        if (needFuel && ProgressCokies.progressGame.CountFuel < fuelCost)
        {
            var resetTexts = HUD.Reset.GetComponentsInChildren<Text>();
            if (resetTexts != null)
            {
                for (int i = 0; i < resetTexts.Length; i++)
                {
                    resetTexts[i].color = HUD.ColorNotFuel;
                }
            }
            HUD.TextCountFuel.color = HUD.ColorNotFuel;
        }
        if (!pauseActive)
        {
            MANGameManager.StateChange(MANGameManager.eStates.Pause, true);
            HUD.TaskParent.SetActive(false);
            pauseActive = true;
            HUD.PauseObject.SetActive(true);
            Animator pauseAnimator = HUD.PauseObject.GetComponent<Animator>();
            if (SetValue != null)
            {
                SetValue("Pause");
            }
            // A taskId of -1 means no task is loaded, so the task lookup is skipped.
            if (MANBaseManager.taskId != -1)
            {
                if (ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).task == MANTaskManager.eTypeTask.KillEnemies ||
                    ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).task == MANTaskManager.eTypeTask.KillEnemiesByTime)
                {
                    HUD.OnChange(null);
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.1 seconds of unscaled time before refreshing the HUD with a null argument.
    /// </summary>
    IEnumerator HUDOnChange()
    {
        float currentTime = 0f;
        while (currentTime < 0.1f)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        HUD.OnChange(null);
    }

    /// <summary>
    /// Unregisters itself, returns the state to Pause and plays the options window's
    /// "OptionBackPause" sequence. Unlike the option and resume handlers, it does not check
    /// animating.
    /// </summary>
    public void ClickHandlerBackInOption()
    {
        MANInputBackManager.Instance.DestroyLast(ClickHandlerBackInOption);
        MANGameManager.StateChange(MANGameManager.eStates.Pause, true);
        Animator optionAnim = OptionWindow.GetComponent<Animator>();

        StartCoroutine(AnimationPlayBack(optionAnim, "OptionBackPause"));
    }

    /// <summary>
    /// Maps hp, fuel and rocket to Boosters slots 0, 1 and 2, so the array needs at least three
    /// entries. Other types do nothing.
    /// </summary>
    public void ActiveTypeBoosterWindow(SCRBoosters.ETypeBossters type)
    {
        switch (type)
        {
            case SCRBoosters.ETypeBossters.hp:
                HUD.Boosters[0].SetActive(true);
                break;
            case SCRBoosters.ETypeBossters.fuel:
                HUD.Boosters[1].SetActive(true);
                break;
            case SCRBoosters.ETypeBossters.rocket:
                HUD.Boosters[2].SetActive(true);
                break;
        }
    }

    public void SetFamilyLost(Action callback)
    {
        StartCoroutine(FamilyLost(callback));
    }

    /// <summary>
    /// Defers the callback to the end of the frame; a null callback is skipped.
    /// </summary>
    IEnumerator FamilyLost(Action callback)
    {
        yield return new WaitForEndOfFrame();
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The alpha is an int, so only fully hidden (0) or fully shown (1) are possible. It also
    /// disables the spawn animator, which EnableSpawn turns back on.
    /// </summary>
    public void SetCanvasAlpha(int c)
    {
        HUD.groupHud.alpha = c;
        HUD.AnimationSpawn.enabled = false;
    }

    public void EnableSpawn()
    {
        HUD.AnimationSpawn.enabled = true;
    }

    /// <summary>
    /// Runs once per level and never after exit or reset. It switches the state to FinishWin, hides
    /// the play HUD, forces the canvas visible, stops music, credits countMoney to the shop and
    /// hands the stats to FinishResult.
    /// </summary>
    public void SetFinishWindow(
        MANTaskManager.eTypeOver type, 
        int countMoney, 
        int countKills, 
        float GameTime, 
        bool WinOrLose, 
        int ComboKills = 0, 
        int countEnemy = 0)
    {
        if (blockFinichWindow || PauseAndExit)
        {
            return;
        }

        blockFinichWindow = true;
        MANGameManager.StateChange(MANGameManager.eStates.FinishWin, true);

        DisableObjectHUD();
        ActiveFinishButton(false);

        if (HUD.groupHud.alpha != 1)
        {
            SetCanvasAlpha(1);
        }

        MusicManager.FinishStopMusic();

        brifWindows.NameParentWindow.gameObject.SetActive(false);
        ProgressCokies.shop.SetMoney(countMoney, "For killing enemies", "Finish");
        HUD.FinishResult.gameObject.SetActive(true);
        HUD.FinishResult.Init(countKills, countMoney, GameTime, WinOrLose, ComboKills, type, countEnemy);
    }

    /// <summary>
    /// Same guard and blocking as SetFinishWindow, but it only changes state and hides the HUD,
    /// with waits of one frame in between.
    /// </summary>
    IEnumerator FinishAnimation(
        MANTaskManager.eTypeOver type, 
        int countMoney, 
        int countKills, 
        float GameTime, 
        bool WinOrLose, 
        int ComboKills = 0, 
        int countEnamy = 0)
    {
        if (blockFinichWindow || PauseAndExit)
        {
            yield break;
        }

        blockFinichWindow = true;
        yield return new WaitForEndOfFrame();
        MANGameManager.StateChange(MANGameManager.eStates.FinishWin, true);

        DisableObjectHUD();
        ActiveFinishButton(false);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Any outcome other than a won Finish zeroes every left-over and reward except rewardCombo,
    /// and credits nothing. A win credits the sum of the four rewards: 20 + 10 + 5 + 15 gives 50.
    /// The arguments are passed on in a different order than this method takes them.
    /// </summary>
    public void InitStatistik(
        MANTaskManager.eTypeOver type, 
        bool isWin, 
        int countMoney, 
        int leftFuel, 
        int leftRocket, 
        int leftHealth, 
        int rewardRocket, 
        int rewardCombo, 
        int rewardFuel, 
        int rewardHealth)
    {
        if (type != MANTaskManager.eTypeOver.Finish || isWin == false)
        {
            rewardHealth = rewardFuel = rewardRocket = leftHealth = leftRocket = leftFuel = 0;
        }
        else
        {
            ProgressCokies.shop.SetMoney(rewardRocket + rewardFuel + rewardHealth + rewardCombo, "bonus money", "Finish");
        }

        HUD.FinishResult.InitFinishStatistik(
            countMoney, 
            leftRocket, 
            leftHealth, 
            leftFuel, 
            rewardRocket, 
            rewardHealth, 
            rewardFuel, 
            rewardCombo);
    }

    public void SetCountRocket(int _newCount)
    {
        if (LastRockets == _newCount)
        {
            return;
        }
        LastRockets = _newCount;
        HUD.SetVisibleCountRocket(_newCount.ToString());
    }

    public void SetCountRocketFB(int _newCount)
    {
        HUD.SetVisibleCountFBRocket(_newCount.ToString());
    }

    public void SetPositionPlayerStat(Vector3 _newPosition)
    {
        HUD.SetPositionPlayerStat(_newPosition);
    }

    public void SetPositionFbPlayerStat(Vector3 _newPosition)
    {
        HUD.SetPoisitionFBPlayerStat(_newPosition);
    }

    /// <summary>
    /// The second argument is true only when kills remain.
    /// </summary>
    public void SetKills(int Remains)
    {
        HUD.SetKills(Remains, Remains != 0);
    }

    public void SetCountKilsEnemy(int Remains)
    {
        HUD.SetCountKilsEnemy(Remains);
    }

    /// <summary>
    /// A KillBoss task whose level rewards a blueprint shows the Tutorial task bar; every other
    /// task shows its own type.
    /// </summary>
    public void SetTaskInHUD()
    {
        HUD.SetTaskBar(
            ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).task == MANTaskManager.eTypeTask.KillBoss && 
            ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId).rewardBluePrint > 0 
            ? 
            MANTaskManager.eTypeTask.Tutorial : 
            ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).task);
    }

    /// <summary>
    /// Each bar point goes from world space to viewport space, is scaled by the canvas size, and is
    /// then shifted by half that size to give an offset from the centre. On a 1920x1080 canvas,
    /// viewport (0.75, 0.5) becomes (1440, 540), then (480, 0). The player's point starts from
    /// localPosition, while registered cars use world position.
    /// </summary>
    public void UpdateProgressPositions(Camera maincam)
    {
        var playerPosition = player.transform.localPosition + Vector3.up * HEIGHTPROGRESSBARS;
        Vector3 screenPointsPosition = maincam.WorldToViewportPoint(playerPosition);
        screenPointsPosition = Vector3.Scale(screenPointsPosition, CanvasRect.sizeDelta);
        SetPositionPlayerStat(screenPointsPosition - (Vector3)CanvasRect.sizeDelta / 2f);
        for (int i = 0; i < progressItems.Count; i++)
        {
            if (progressItems[i].car.gameObject.activeSelf)
            {
                playerPosition = progressItems[i].car.transform.position + Vector3.up * 1.8f;
                screenPointsPosition = maincam.WorldToViewportPoint(progressItems[i].car.transform.position + Vector3.up * HEIGHTPROGRESSBARS);
                screenPointsPosition = Vector3.Scale(screenPointsPosition, CanvasRect.sizeDelta);

                if (progressItems[i].progressTransform == null)
                {
                    Debug.Log("ProgressItems null");
                }
                // anchoredPosition only sets x and y, so the local z is zeroed on the next line.
                progressItems[i].RectPosition.anchoredPosition = screenPointsPosition - (Vector3)CanvasRect.sizeDelta / 2f;
                progressItems[i].RectPosition.localPosition = new Vector3(progressItems[i].RectPosition.localPosition.x, progressItems[i].RectPosition.localPosition.y, 0);
            }
            else if (progressItems[i].IndexImage != -1)
            {
                imageHpEnemy[progressItems[i].IndexImage].Img.gameObject.SetActive(false);
            }
        }

        // The support bar is placed like the player's, and its rocket counter is refreshed when a
        // support controls component was registered.
        if (IsSupport)
        {
            playerPosition = SupportCar.car.transform.localPosition + Vector3.up * HEIGHTPROGRESSBARS;
            screenPointsPosition = maincam.WorldToViewportPoint(playerPosition);
            screenPointsPosition = Vector3.Scale(screenPointsPosition, CanvasRect.sizeDelta);
            SetPositionFbPlayerStat(screenPointsPosition - (Vector3)CanvasRect.sizeDelta / 2f);
            if (Issupportcar != null)
            {
                SetCountRocketFB(Issupportcar.Rockets);
            }
        }

    }

    /// <summary>
    /// Builds one extra pooled bar the same way InstanceHpBarEnamy does and appends it, so the new
    /// bar is the last entry.
    /// </summary>
    void AddNewImage()
    {
        Image newImage;

        if (HUD.HpEnemyBar == null)
        {
            newImage = Instantiate(HUD.HpBarImage);
        }
        else
        {
            GameObject newParent = Instantiate(HUD.HpEnemyBar.transform.parent.gameObject);
            newImage = newParent.GetComponent<Image>();
        }
        if (newImage == null)
        {
            Debug.Log("tmpImg == null");
        }
        newImage.transform.SetParent(HUD.ParentHpBar.transform);
        newImage.transform.localScale = new Vector3(1, 1, 1);

        newImage.gameObject.SetActive(false);

        imageHpEnemy.Add(new ImageHpEnemy(newImage, newImage.transform.GetChild(0).gameObject.GetComponent<Image>()));
    }

    /// <summary>
    /// Binds the single support bar to car, sizes it from the car's max health and shows it. The
    /// rocket counter appears only when issupportcar is given. A later call rebinds the same bar.
    /// </summary>
    public void RegisterSupport(CONDamageActor car, CONPlayerControlls issupportcar = null)
    {
        SupportCar.car = car;
        IsSupport = true;
        SupportCar.progressTransform = HpBarSupport.Img.transform;
        SupportCar.RectPosition = HpBarSupport.Img.GetComponent<RectTransform>();
        SetWidthProgressBar(car, SupportCar.RectPosition);
        HpBarSupport.Img.gameObject.SetActive(true);
        if (issupportcar != null)
        {
            Issupportcar = issupportcar;
            HUD.CountRocketFb.transform.parent.gameObject.SetActive(true);
        }
    }

    private float defaultWidth;

    /// <summary>
    /// Resizes the player's bar frame from the car's max health.
    /// </summary>
    public void RegisterPlayerCar(CONDamageActor car)
    {
        var rect = HUD.HpBarImage.transform.parent as RectTransform;
        SetWidthProgressBar(car, rect);
    }

    /// <summary>
    /// Claims a pooled bar for car, shows it, sizes it and adds the pairing to progressItems, so
    /// Update and UpdateProgressPositions then track it.
    /// </summary>
    public void RegisterProgress(CONDamageActor car, bool player)
    {

        ProgressItemPos progressItem = new ProgressItemPos();
        progressItem.car = car;

        bool isEndedIteration = false;

        // Reuse the first pooled bar not yet appointed. When every bar is taken, the pool grows by
        // one and the new bar is the last entry, hence Count - 1. Nothing clears appointed, so a
        // bar stays bound to its car.
        int item = imageHpEnemy.FindIndex(w => w.appointed == false);

        if (item != -1)
        {
            imageHpEnemy[item].appointed = true;
            progressItem.progressTransform = imageHpEnemy[item].Img.transform;
            progressItem.RectPosition = imageHpEnemy[item].Img.GetComponent<RectTransform>();
            progressItem.IndexImage = item;
            imageHpEnemy[item].Img.gameObject.SetActive(true);
        }

        if (item == -1)
        {
            AddNewImage();
            imageHpEnemy[imageHpEnemy.Count - 1].appointed = true;
            progressItem.progressTransform = imageHpEnemy[imageHpEnemy.Count - 1].Img.transform;
            progressItem.RectPosition = imageHpEnemy[imageHpEnemy.Count - 1].Img.GetComponent<RectTransform>();
            progressItem.IndexImage = imageHpEnemy.Count - 1;
            imageHpEnemy[imageHpEnemy.Count - 1].Img.gameObject.SetActive(true);
        }

        // Width is set on the bar image itself, which is also the RectTransform that is
        // positioned.
        SetWidthProgressBar(car, progressItem.progressTransform as RectTransform);
        progressItems.Add(progressItem);
    }

    /// <summary>
    /// Hides controls, task, timers, bars, the pause and option windows and revive. It is used when
    /// the finish screen takes over.
    /// </summary>
    private void DisableObjectHUD()
    {
        TypeControlsOne.SetActive(false);
        TypeControlsTwo.SetActive(false);

        HUD.TaskParent.SetActive(false);
        HUD.CountRockets.gameObject.SetActive(false);
        HUD.DeathMatchTimer.gameObject.SetActive(false);
        HUD.FuelImage.transform.parent.gameObject.transform.parent.gameObject.SetActive(false);
        HUD.ParentHpBar.gameObject.SetActive(false);
        HUD.ProgressBar.gameObject.SetActive(false);
        HUD.Pause.gameObject.SetActive(false);
        OptionWindow.gameObject.SetActive(false);
        revive.gameObject.SetActive(false);
        for (int i = 0; i < HUD.ListAnimation.Count; i++)
        {
            HUD.ListAnimation[i].gameObject.SetActive(false);
        }
        HUD.HpBarImage.gameObject.SetActive(false);

        if (AnimButtonPause != null)
        {
            AnimButtonPause.gameObject.SetActive(false);
        }

        if (HUD.PauseObject.activeSelf)
        {
            HUD.PauseObject.SetActive(false);
        }
        HUD.VisibleTimer.gameObject.SetActive(false);
        HUD.AnimatorTimer.gameObject.SetActive(false);

        HUD.AnimationKills.gameObject.SetActive(false);
        SetVisibleTuttorial(false, TRGTutorial.eTypeTutorialTip.Acceleration);
        HUD.SkipCinematics.gameObject.SetActive(false);
    }

    /// <summary>
    /// The getter reads SkipCinematics without a null check; the setter checks first.
    /// </summary>
    public bool ActiveSkipCinematic
    {
        get
        {
            return HUD.SkipCinematics.gameObject.activeSelf;
        }
        set
        {
            if (HUD.SkipCinematics != null)
            {
                HUD.SkipCinematics.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Each call adds another listener, and earlier ones stay attached.
    /// </summary>
    public void SkipCinimatic(Action action)
    {
        if (HUD.SkipCinematics != null)
        {
            HUD.SkipCinematics.onClick.AddListener(() =>
            {
                if (action != null)
                {
                    action();
                }
            });
        }
    }

    /// <summary>
    /// A null actor is ignored. Otherwise the boss bar is shown with the given portrait at full
    /// health and bound to the actor.
    /// </summary>
    public void CreateBossPbr(int bossOrder, CONDamageActor actor)
    {
        if (actor == null)
        {
            return;
        }
        bossHpBar.SetPbr(true);
        bossHpBar.SetPortrait(bossOrder);
        bossHpBar.ProgressHealth(1);

        bossHpBar.actor = actor;
    }

    /// <summary>
    /// Maps max health linearly onto width. For max health 11350, (11350 - 700) / 21300 = 0.5,
    /// which lerps halfway from 0.33 to 4 times defaultWidth, giving 216.5 for a width of 100.
    /// Values outside the range clamp to the ends, and only the width changes.
    /// </summary>
    void SetWidthProgressBar(CONDamageActor damage, RectTransform transform)
    {
        float v = Mathf.Clamp01((damage.MaxHealth - MINHP) / (MAXHP - MINHP));
        float w = Mathf.Lerp(defaultWidth * MINPROGRESBARCOOF, defaultWidth * MAXPROGRESBARCOOF, v);
        transform.sizeDelta = new Vector2(w, transform.sizeDelta.y);
    }

    public void SetTheftAutoPosition(float value)
    {
        HUD.TheftAuto.value = value;
    }

    public void ShowTheftAuto(bool show)
    {
        HUD.TheftAuto.gameObject.SetActive(show);
    }

    /// <summary>
    /// Reuses the first scrollbar that is not active and enabled. Otherwise it clones EnemyPosition
    /// beside it with the same scale and adds the clone to the pool.
    /// </summary>
    public void SetEnemyProgress(float pos)
    {
        Scrollbar scroll = enemiesScrolls.Find(w => (w.isActiveAndEnabled) == false);
        if (scroll == null)
        {
            scroll = Instantiate(HUD.EnemyPosition, HUD.EnemyPosition.transform.parent);
            scroll.transform.localScale = HUD.EnemyPosition.transform.localScale;
            enemiesScrolls.Add(scroll);
        }
        scroll.gameObject.SetActive(true);
        scroll.value = pos;
    }

    bool animating = false;

    /// <summary>
    /// Enemy fills use the health ratio to the power 0.85, so half health shows as about 0.555. The
    /// support bar fill is linear.
    /// </summary>
    void Update()
    {
        UpdatePlayerStats();

        for (int i = 0; i < progressItems.Count; i++)
        {
            if (progressItems[i].IndexImage != -1)
            {
                imageHpEnemy[progressItems[i].IndexImage].ChildImg.fillAmount =
                    Mathf.Pow(progressItems[i].car.Health / progressItems[i].car.health, 0.85f);
            }
        }
        if (IsSupport)
        {
            HpBarSupport.ChildImg.fillAmount = SupportCar.car.Health / SupportCar.car.health;
        }
    }

    /// <summary>
    /// Stores the callback the revive window invokes on close, then starts it with the given
    /// settings.
    /// </summary>
    public void OpenRevive(Action<bool> reviveAction)
    {
        revive.closeRevive = reviveAction;
        revive.SetRevive(10, 5f);
    }

    /// <summary>
    /// Closes revive with false and removes this handler from the back stack.
    /// </summary>
    public void BackClickInput()
    {
        revive.Close(false);
        MANInputBackManager.Instance.DestroyLast(BackClickInput);
    }

    /// <summary>
    /// Does nothing until player is assigned. The HP bar and the booster HP bar both divide by
    /// player.health.
    /// </summary>
    private void UpdatePlayerStats()
    {
        if (player == null)
        {
            return;
        }

        SetCountRocket(player.Rockets);

        // benzineCapacity 30 of startCapacity 120 gives 0.25. Booster fuel uses the same
        // startCapacity as denominator.
        fuelvalue = player.benzineCapacity / player.startCapacity;

        SetFuelBar(fuelvalue);

        //set booster hp bar
        SetBoosterHpBar(player.boosterHp / player.health);
        // Same denominator as the main fuel bar: boosterFuel 60 of startCapacity 120 gives 0.5.
        var fuel = (player.boosterFuel / player.startCapacity);
        SetBoosterFuelBar(fuel);

        SetHpBar(player.Health / player.health);
    }
    float fuelvalue = 0f;

    /// <summary>
    /// Links a car to its pooled bar. progressTransform and RectPosition point at the same bar
    /// image. An IndexImage of -1 means no pooled bar is linked, though RegisterProgress always
    /// sets a real index.
    /// </summary>
    public class ProgressItemPos
    {
        public CONDamageActor car;
        public Transform progressTransform;
        public RectTransform RectPosition;
        public int IndexImage;
    }

    /// <summary>
    /// Img is the bar frame that gets moved and resized, ChildImg is the fill, and appointed marks
    /// the bar as claimed by RegisterProgress.
    /// </summary>
    public class ImageHpEnemy
    {
        public Image Img;
        public Image ChildImg;
        public bool appointed;

        public ImageHpEnemy(Image img, Image child)
        {
            Img = img;
            ChildImg = child;
            appointed = false;
        }
    }

    public void ComboKillsVisibleEffect(int value)
    {
        HUD.SetVisibleComboKills(value);
    }

}
