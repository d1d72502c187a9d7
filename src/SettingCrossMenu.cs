/*
 * Drives the settings screen, whose sub-panels are numbered controls 0, language 1, credits 2,
 * audio 3, reset progress 4 and tutorial 5. Each button handler starts PlayAnimationSettingButtons
 * with a panel number. That coroutine calls ActiveWindowsSetting, which hides every panel and
 * highlight through DisableObject, shows the chosen pair, then fades the panel's CanvasGroup in.
 * OnEnable resets the screen to the controls panel, subscribes to login, logout and reset events
 * and registers the back handler; OnDisable drops those subscriptions and saves the tutorial
 * toggle.
 */
using System.Collections;
using System.Collections.Generic;
using Lorvizo.Social;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingCrossMenu : MonoBehaviour
{
    public Button LanguageButton;

    public Button ControlsButton;

    public Button CreditsButton;

    public Button BackButton;

    public Button AudioButton;
    
    public Button ResetProgressButton;

    public Button TutorialButton;

    public Button FaceBookLogout;
    // кнопка входа в гугл плей сервис
    public Button ConnectGp;

    #region GameObject для подсвечивания активной кнопки в окне Setting

    public GameObject SelectedLanguageButton;

    public GameObject SelectedControlsButton;

    public GameObject SelectedCreditsButton;

    public GameObject SelectedAudioButton;

    public GameObject SelectedResetProgressButton;

    public GameObject SelectedBackButton;
    public GameObject SelectedConnectGp;
    /// <summary>
    /// кнопка входа в фейсбук
    /// </summary>
    public GameObject SelectedFb;

    

    #endregion


    /// <summary>
    /// 
    /// размещение gameobject в которой размещаются элементы для сабменю
    /// 
    /// </summary>
    public GameObject LanguagePanel;

    public GameObject ControlsPanel;

    public GameObject TutorialPanel;

    public GameObject CreditsPanel;

    public GameObject AudioPanel;

    public GameObject ProgressResetPanel;

    /// <summary>
    /// Filled lazily by InitLanguage the first time the language panel opens; null means the
    /// language listeners are not attached yet.
    /// </summary>
    private Button[] LanguageButtonArrs;

    /// <summary>
    /// These groups are filled in Start, where the button listeners that start the fades are also
    /// added.
    /// </summary>
    private CanvasGroup langGroup;

    private CanvasGroup controlsGroup;

    private CanvasGroup creditsGroup;

    private CanvasGroup audioGroup;

    private CanvasGroup helpGroup;

    /// <summary>
    /// Read in Awake rather than Start because OnEnable, which runs before Start, calls
    /// DisableObject, and DisableObject uses it.
    /// </summary>
    private CanvasGroup resetProgress;
    
    private CanvasGroup tutorialGroup;

    public Button NextControls;

    #region Ползунки для настроки звука

    public Slider soundSlider;

    public Slider musicSlider;

    #endregion

    /// <summary>
    /// Static, so every instance shares the count of reset clicks and it survives this object being
    /// disabled.
    /// </summary>
    public static int CountClick;
    

    #region Контролы для управления
    
    /// <summary>
    /// Indexed by the saved controls scheme, so it needs an entry for each value the scheme takes;
    /// the cycling in ClickHandlerNextControls uses 0 to 2.
    /// </summary>
    public List<GameObject> ListControls = new List<GameObject>();

    #endregion
    
    public GUIResetProgress ResetProgress;

    private static SettingCrossMenu _instance;
    //Для хранения последнего окна
    private int lastWindow;

    public Animator AnimationPlay;

    [SerializeField] private Toggle tutorialToggle;

    [SerializeField] private Text SingIn;

    [SerializeField] private Text Logout;

    private int indexActiveButton;

    private bool isFirst = true;

    /// <summary>
    /// Fade length in seconds; PlayAnimationSettingButtons converts it to milliseconds.
    /// </summary>
    public float timerLoad = 0.2f;

    private void Awake()
    {
        resetProgress = ProgressResetPanel.GetComponent<CanvasGroup>();
    }
    private void OnEnable()
    {
        AnimationPlay.Play("Options");
        
        // Starts from a known state: every panel and highlight off, then the controls panel and
        // its highlight on.
        DisableObject();

        SelectedControlsButton.SetActive(true);

        ControlsPanel.SetActive(true);

        // The toggle shows the saved tutorial setting here, and OnDisable writes it back.
        tutorialToggle.isOn = ProgressCokies.progressGame.showTutorial;

        MANInputBackManager.Instance.RegisterAction(ClickHandlerBack);

        if (ResetProgress != null)
            ResetProgress.IsReset += ResetProgress_IsReset;

        // Each subscription is removed in OnDisable, so enabling the screen again doesn't add
        // duplicate handlers.
        SPFacebook.OnLogOut += SPFacebook_OnLogOut;

        FBLeaderboard.OnUserLoggedIn += FBLeaderboard_OnUserLoggedIn;
        
        FaceBookLogout.gameObject.SetActive(true);
        // Listeners are cleared first because OnEnable runs on every opening; otherwise one click
        // would run the login or logout several times.
        FaceBookLogout.onClick.RemoveAllListeners();
        // Each click initialises the leaderboard, then logs out when the user is both logged in
        // and initialised, and logs in otherwise.
        FaceBookLogout.onClick.AddListener(() =>
        {
            FBLeaderboard.Init();

            if (FBLeaderboard.IsUserLoggedIn && FBLeaderboard.IsFBInited)
            {
                FBLeaderboard.LogOut();
            }
            else
            {
                FBLeaderboard.LogIn();
            }
            
        });
        
      
        
        // When the user is logged in but not initialised, neither branch runs and the labels keep
        // their last state.
        if (FBLeaderboard.IsFBInited && FBLeaderboard.IsUserLoggedIn)
        {
            SingIn.gameObject.SetActive(false);
            Logout.gameObject.SetActive(true);
        }
        else if (!FBLeaderboard.IsUserLoggedIn)
        {
            SingIn.gameObject.SetActive(true);
            Logout.gameObject.SetActive(false);
        }
        
        
        // Progress reset is offered only in the Garage and CrossMenu states.
        if (MANGameManager.CurrentState == MANGameManager.eStates.Garage || MANGameManager.CurrentState == MANGameManager.eStates.CrossMenu)
        {
            ResetProgressButton.gameObject.SetActive(true);
        }
        else
        {
            ResetProgressButton.gameObject.SetActive(false);
        }
        

        //Обнуляем последнее выбраное окно
        lastWindow = 0;
        
        // Outside Garage and CrossMenu, the Facebook button shown above is hidden again.
        if (MANGameManager.CurrentState == MANGameManager.eStates.Garage ||
            MANGameManager.CurrentState == MANGameManager.eStates.CrossMenu)
        {
            
        }
        else
        {
            FaceBookLogout.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        FBLeaderboard.OnUserLoggedIn -= FBLeaderboard_OnUserLoggedIn;
        SPFacebook.OnLogOut -= SPFacebook_OnLogOut;
        if (ResetProgress != null)
            ResetProgress.IsReset -= ResetProgress_IsReset;
        ProgressCokies.progressGame.showTutorial = tutorialToggle.isOn;
    }

    /// <summary>
    /// Only a successful login switches the labels; a failed one leaves them as they were.
    /// </summary>
    private void FBLeaderboard_OnUserLoggedIn(bool obj)
    {
        if (obj)
        {
            SingIn.gameObject.SetActive(false);
            Logout.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A cancelled reset (false) reopens the panel recorded in lastWindow; a confirmed one does
    /// nothing here.
    /// </summary>
    private void ResetProgress_IsReset(bool res)
    {
        if (!res)
        {
            StartCoroutine(PlayAnimationSettingButtons(lastWindow));
        }
    }
    
    /// <summary>
    /// Listeners are attached once per component, and each optional button is checked for null
    /// first.
    /// </summary>
    private void Start()
    {
        ControlsButton.onClick.AddListener(() =>
        {
            ClickHandlerControls();
        });
        CreditsButton.onClick.AddListener(() =>
        {
            ClickHandlerCredirs();
        });
        LanguageButton.onClick.AddListener(() =>
        {
            ClickHandlerLanguage();
        });
        BackButton.onClick.AddListener(() =>
        {
            ClickHandlerBack();
        });

        langGroup = LanguagePanel.GetComponent<CanvasGroup>();
        controlsGroup = ControlsPanel.GetComponent<CanvasGroup>();
        creditsGroup = CreditsPanel.GetComponent<CanvasGroup>();
        audioGroup = AudioPanel.GetComponent<CanvasGroup>();
        tutorialGroup = TutorialPanel.GetComponent<CanvasGroup>();

        if (AudioButton != null)
        {
            AudioButton.onClick.AddListener(() =>
            {
                ClickHandlerAudio();
            });
        }

        if (NextControls != null)
        {
            NextControls.onClick.AddListener(() =>
            {
                ClickHandlerNextControls();
            });
        }

        if (ResetProgressButton != null)
        {
            ResetProgressButton.onClick.AddListener(() =>
            {
                ClickHandlerResetProgress();
            });
        }

        if (TutorialButton != null)
        {
            TutorialButton.onClick.AddListener(() =>
            {
                ClickHandlerTutorial();
            });
        }

        isFirst = true;
    }


    private void SPFacebook_OnLogOut()
    {
        SingIn.gameObject.SetActive(true);
        Logout.gameObject.SetActive(false);
    }

    private void InitLanguage()
    {
        LanguageButtonArrs = LanguagePanel.GetComponentsInChildren<Button>();

        for (int i = 0; i < LanguageButtonArrs.Length; i++)
        {
            // Each button's GameObject name serves as its language value, and the per-iteration
            // local gives each listener its own name rather than the last one.
            string _tmpLang = LanguageButtonArrs[i].name;

            LanguageButtonArrs[i].onClick.AddListener(() =>
            {
                ClickHandlerLangs(_tmpLang);
            });
        }

        
    }

    private void ClickHandlerResetProgress()
    { 
        // lastWindow is left unchanged so that cancelling returns to the earlier panel: after
        // audio is opened lastWindow is 3, and a cancel reopens audio.
        CountClick++;
        StartCoroutine(PlayAnimationSettingButtons(4));
    }


    private void ClickHandlerAudio()
    {
        StartCoroutine(PlayAnimationSettingButtons(3));
        lastWindow = 3;
    }


    private void ClickHandlerNextControls()
    {

        // Outside the Settings state the button cycles the saved scheme from 0 to 1 to 2 and back
        // to 0 and shows the matching control object; in Settings it signals the HUD and shows the
        // current scheme unchanged.
        if (MANGameManager.CurrentState != MANGameManager.eStates.Settings)
        {
            for (int i = 0; i < ListControls.Count; i++)
            {
                ListControls[i].SetActive(false);
            }

            // A value of 2 becomes 0; any other value is pre-incremented and stored, so 1 becomes
            // 2.
            ProgressCokies.progressGame.controls = ProgressCokies.progressGame.controls == 2 ? 0 : ++ProgressCokies.progressGame.controls;

            ListControls[ProgressCokies.progressGame.controls].SetActive(true);

        }
        else
        {
            LogicHUDController.Instance.SetEvantSetValue("Change");

            for (int i = 0; i < ListControls.Count; i++)
            {
                ListControls[i].SetActive(false);
            }

            ListControls[ProgressCokies.progressGame.controls].SetActive(true);
        }
    }


    private void ClickHandlerLangs(string lang)
    {
        Debug.Log(lang);
    }

    private void ClickHandlerBack()
    {     
        // Removes the handler that OnEnable registered with the back-input manager.
        MANInputBackManager.Instance.DestroyLast(ClickHandlerBack);

        // In Pause or Settings the HUD closes the options; otherwise this screen runs its own
        // closing animation.
        if (MANGameManager.CurrentState == MANGameManager.eStates.Pause ||
            MANGameManager.CurrentState == MANGameManager.eStates.Settings )
        {
            LogicHUDController.Instance.ClickHandlerBackInOption();
        }
        else
        {
            SelectedBackButton.SetActive(true);
            StartCoroutine(PlayAnimationBack(GetComponent<Animator>()));
        }
    }

    private void ClickHandlerControls()
    {
        for (int i = 0; i < ListControls.Count; i++)
        {
            ListControls[i].gameObject.SetActive(false);
        }

        // Only the control object for the saved scheme is shown before the panel fades in.
        ListControls[ProgressCokies.progressGame.controls].gameObject.SetActive(true);

        StartCoroutine(PlayAnimationSettingButtons(0));
        //Запоминаем последний открытый лист
        lastWindow = 0;
    }

    private void ClickHandlerCredirs()
    {
        StartCoroutine(PlayAnimationSettingButtons(2));
        //Запоминаем последний открытый лист
        lastWindow = 2;
    }

    private void ClickHandlerLanguage()
    {
        StartCoroutine(PlayAnimationSettingButtons(1));
        //Запоминаем последний открытый лист
        lastWindow = 1;
    }

    private void ClickHandlerTutorial()
    {
        StartCoroutine(PlayAnimationSettingButtons(5));
        //Запоминаем последний открытый лист
        lastWindow = 5;
    }
    /// <summary>
    /// Все для скрытие панельи, с контролом , языком и сетингами аудио
    /// </summary>
    void DisableObject()
    {
        LanguagePanel.gameObject.SetActive(false);
        ControlsPanel.gameObject.SetActive(false);
        CreditsPanel.gameObject.SetActive(false);
        AudioPanel.gameObject.SetActive(false);
        // resetProgress is the reset panel's CanvasGroup, so its GameObject is the reset panel
        // itself.
        resetProgress.gameObject.SetActive(false);
        TutorialPanel.gameObject.SetActive(false);

        // There is no tutorial highlight, so opening panel 5 leaves every highlight off.
        SelectedAudioButton.SetActive(false);
        SelectedControlsButton.SetActive(false);
        SelectedCreditsButton.SetActive(false);
        SelectedLanguageButton.SetActive(false);
        SelectedResetProgressButton.SetActive(false);
        SelectedBackButton.SetActive(false);
        SelectedFb.SetActive(false);
        SelectedConnectGp.SetActive(false);
    }

    private void ActiveWindowsSetting(int index)
    {
        DisableObject();

        switch (index)
        {
            case 0:
                ControlsPanel.gameObject.SetActive(true);
                SelectedControlsButton.SetActive(true);
                break;
            case 1:
                LanguagePanel.gameObject.SetActive(true);
                SelectedLanguageButton.SetActive(true);
                // Language listeners are attached only once, on the first opening of this panel.
                if (LanguageButtonArrs == null)
                    InitLanguage();
                break;
            case 2:
                CreditsPanel.gameObject.SetActive(true);
                SelectedCreditsButton.SetActive(true);
                break;
            case 3:
                AudioPanel.gameObject.SetActive(true);
                SelectedAudioButton.SetActive(true);
                break;
            case 4:
                resetProgress.gameObject.SetActive(true);
                SelectedResetProgressButton.SetActive(true);
                break;
            case 5:
                TutorialPanel.gameObject.SetActive(true);
                break;
        }
    }

    IEnumerator PlayAnimationBack(Animator an)
    {
        LogicCrossMenu.Instance.ActiveMarkerCrossMenu();
        MusicManager.OnFireCrossmenu();

        AnimationPlay.SetTrigger("OptionsBackOrSubwindow");

        // The length of the state that layer 0 of an is in at this moment becomes the wait before
        // the screen is hidden.
        float MaxTime = an.GetCurrentAnimatorStateInfo(0).length;
        float currentTime = 0;

        yield return new WaitForEndOfFrame();

        while (currentTime < MaxTime)
        {
            // Unscaled time lets the wait end even when Time.timeScale is zero.
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Deactivating runs OnDisable; no yield follows, so the lines after it still run in this
        // step.
        gameObject.SetActive(false);

        // UnBlock on the cross menu is called only outside the Settings state.
        if (MANGameManager.CurrentState != MANGameManager.eStates.Settings)
        {
            LogicCrossMenu.Instance.UnBlock();
        }

        SelectedBackButton.SetActive(false);
        MusicManager.SetInterfaceMusic();
    }

    /// <summary>
    /// Анимация кнопок в окне Setting , глобальная анимация открытия и закрытия находиться
    /// Во вьюху клипов
    /// </summary>
    /// <param name="indexLoad"></param>
    /// <returns></returns>
    IEnumerator PlayAnimationSettingButtons(int indexLoad)
    {
        // The panel switch happens at once; only the fade takes time.
        ActiveWindowsSetting(indexLoad);

        // Elapsed time comes from the wall clock rather than Time, so the time scale doesn't
        // affect the fade.
        System.DateTime start = System.DateTime.Now;

        float delta = 0;

        // The default timerLoad of 0.2 gives 200 ms, and 50 ms in the alpha is 50 / 200 = 0.25.
        // With timerLoad 0 the loop never runs and the alpha is left as it was.
        float TimePlay = timerLoad * 1000;

        while (delta < TimePlay)
        {
            System.DateTime end = System.DateTime.Now;
            float current = end.Second;
            delta = (float)System.DateTime.Now.Subtract(start).TotalMilliseconds;

            // Only the opened panel fades; an index outside 0 to 5 hides every panel and fades
            // none.
            switch (indexLoad)
            {
                case 0:
                    controlsGroup.alpha = delta/TimePlay;
                    break;
                case 1:
                    langGroup.alpha = delta / TimePlay;
                    break;
                case 2:
                    creditsGroup.alpha = delta / TimePlay;
                    break;
                case 3:
                    audioGroup.alpha = delta / TimePlay;
                    break;
                case 4:
                    resetProgress.alpha = delta / TimePlay;
                    break;
                case 5:
                    tutorialGroup.alpha = delta / TimePlay;
                    break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
