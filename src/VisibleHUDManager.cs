/*
 * Holds the in-race HUD widgets and gives other code setters that move bars, timers, counters,
 * tutorial arrows and the task banner. The fill setters return quietly when their image is not
 * assigned. For kill tasks, SetTaskBar activates the matching child in both the HUD task list and
 * the pause task list, writes the needed kill count in place of "*", and subscribes to language
 * changes. SetCountKilsEnemy later rewrites the remaining count from the localized template.
 * OnDisable removes the language subscription, and Update mirrors the progress fill onto the
 * position scrollbar every frame.
 */
using SmartLocalization;
using SmartLocalization.Editor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VisibleHUDManager : MonoBehaviour
{
    public enum ResultatInWin
    {
        Win,
        Lose,
        TimeOff,
        EndFuel,
        Support
    }

    [Header("Images")]
    public Image HpBarImage;
    public Image ProgressBar;
    public Image FuelImage;
    public Image HpEnemyBar;
    public Image SupportHpBar;
    public Image BoosterHpProgress;
    public Image BoosterFuelProgress;
    [Header("HP borders")]
    public RectTransform HPBorderPlayer;
    public RectTransform HPBorderSupport;
    public List<Image> ListAnimation = new List<Image>();

    [Header("Button")]
    public Button Resume;
    public Button Pause;
    public Button Reset;
    public Button ResetFinich;
    public Button Exit;
    public Button ExitFinich;
    public Button LeftUp;
    public Button LeftDown;
    public Button RightUp;
    public Button RightDown;
    public Button ButtonOption;
    public Button SkipCinematics;
    public Button ButtonYesRestart;
    public Button ButtonNoRestart;

    [Header("Text")]
    public Text VisibleTimer;
    public Text DeathMatchTimer;
    public Text CountRockets;
    public Text TextCountFuel;
    public Text NumberMission;
    public Text textCount;
    public Text CountRocketFb;
    /// <summary>
    /// Name of the tutorial tip currently shown, or empty when the last call hid one.
    /// </summary>
    private string tutLast = string.Empty;

    [Header("GameObject")]
    public GameObject TaskParent;
    public GameObject TaskParentPause;
    public GameObject TutorialParent;
    public GameObject PauseObject;
    public GameObject ParentHpBar;
    public GameObject RewardInFinishNew;
    public GameObject ImageFail;
    public GameObject StatPlayer;
    public GameObject RocketCountObject;
    public GameObject AreYouSure;
    public GameObject StatFbUser;
    public GameObject[] Boosters;

    [Header("Tutorial Effects")]
    public GameObject tutorialGas;
    public GameObject tutorialTurret;
    public GameObject tutorialBrake;
    public GameObject tutorialRocket;

    [Header("Scrollbar")]
    public Scrollbar MyPos;
    public Scrollbar EnemyPosition;
    public Scrollbar TheftAuto;
    public Scrollbar AllyBar;

    [Header("SmartLocalization")]
    public LocalizedText LocalizedMission;
    public LocalizedText LocalizedMissionPause;

    /// <summary>
    /// True while OnChange is subscribed to language changes, so that OnDisable unsubscribes only
    /// then.
    /// </summary>
    bool killsEnemy;
    /// <summary>
    /// Kills the current task needs, read from the task config's needValue.
    /// </summary>
    int CountKills;
    /// <summary>
    /// Remaining kills last written to the texts; reused when the language changes.
    /// </summary>
    int LastCountKills;
    /// <summary>
    /// Text of the active kill-task child, set by SetDestroyEnemiesChild; it must be set before
    /// SetCountKilsEnemy or IELangChange runs.
    /// </summary>
    Text needText;
    Text needTextPause;
    [Header("Animator")]
    public Animator AnimationFuel;
    public Animator AnimationSpawn;
    public Animator AnimatorFamilyLost;

    public Animator ComboKills;
    public Animator AnimationKills;
    public Animator AnimatorTimer;

    [Header("Other")]
    public FinishWindow FinishResult;
    public ListText ResultText;
    /// <summary>
    /// Cached in Start; the position setters need Start to have run first.
    /// </summary>
    RectTransform PleyerTransform;
    RectTransform FbPlayerTransform;
    public HUDFriendHpBar friendHp;
    public GUIDialogueController dialogue;

    public Color ColorNotFuel;
    public CanvasGroup groupHud;

    [Header("Big Damage Items")]
    public GameObject damageParent;
    public Text damageText;

    /// <summary>
    /// With withAnim false, only the number changes and the kill animation trigger is skipped.
    /// </summary>
    public void SetKills(int count, bool withAnim = true)
    {
        if (withAnim)
        {
            AnimationKills.SetTrigger("killCount");
        }
        textCount.text = count.ToString();
    }

    /// <summary>
    /// The value is used as an Image fill amount, where 0 is empty and 1 is full.
    /// </summary>
    public void SetHpBar(float value)
    {
        if (HpBarImage == null)
        {
            return;//для некоторых режимов нет прогрессбар хп
        }
        this.HpBarImage.fillAmount = value;
    }

    public void SetBoosterHpBar(float value)
    {
        if (this.BoosterHpProgress == null)
        {
            return;//для некоторых режимов нет прогрессбар хп
        }
        this.BoosterHpProgress.fillAmount = value;
    }

    public void SetFuelBar(float value)
    {
        if (this.FuelImage == null)
        {
            return;
        }
        this.FuelImage.fillAmount = value;

        // Also hands the fill level to the fuel animator; AnimationFuel must be assigned whenever
        // FuelImage is.
        AnimationFuel.SetFloat("Fuel", value);
    }    

    public void SetBoosterFuelBar(float value)
    {
        if (this.BoosterFuelProgress == null)
        {
            return;
        }
        this.BoosterFuelProgress.fillAmount = value;
    }

    public void SetProgressBar(float value)
    {
        if (this.ProgressBar == null)
        {
            return;
        }
        this.ProgressBar.fillAmount = value;
    }

    public void EnableAllyProgress(bool enable)
    {
        AllyBar.gameObject.SetActive(enable);
    }

    public void SetAllyProgress(float value)
    {
        AllyBar.value = value;
    }

    public void SetVisibleTime(string time)
    {
        if (this.VisibleTimer != null)
        {
            this.VisibleTimer.text = time;
        }
    }

    /// <summary>
    /// Drives only the timer animator's Time parameter, and only while the timer object is active;
    /// the timer text stays as it is.
    /// </summary>
    public void SetVisibleTime(float time)
    {

        if (VisibleTimer.gameObject.activeSelf)
        {
            AnimatorTimer.SetFloat("Time", time);
        }


    }

    public void SetVisibleTutorialArrow(bool value, TRGTutorial.eTypeTutorialTip type)
    {
        int controls = ProgressCokies.progressGame.controls;
        if (controls == 1)
        {
            controls = 0;
        }
        else if (controls == 0)
        {
            controls = 2;
        }
        else
        {
            controls = 1;
        }

        // Only these four tip types toggle an object; any other type changes no object but still
        // updates tutLast below.
        switch (type)
        {
            case TRGTutorial.eTypeTutorialTip.Acceleration:
                tutorialGas.gameObject.SetActive(value);
                break;

            case TRGTutorial.eTypeTutorialTip.BrakeSpeed:
                tutorialBrake.gameObject.SetActive(value);
                break;

            case TRGTutorial.eTypeTutorialTip.ChangeWeapon:
                tutorialTurret.gameObject.SetActive(value);
                break;
            case TRGTutorial.eTypeTutorialTip.Rocket:
                tutorialRocket.gameObject.SetActive(value);
                break;
        }

        if (value)
        {
            tutLast = type.ToString();
        }
        else
        {
            tutLast = string.Empty;
        }
    }
    /// <summary>
    /// Shows the damage panel with the value as a percentage: 35 becomes "35%".
    /// </summary>
    public void SetPlayerDamage(int value)
    {
        damageParent.gameObject.SetActive(true);
        damageText.text = value + "%";
    }

    /// <summary>
    /// The timer text is written even when the timer is being hidden.
    /// </summary>
    public void SetDeathMatch(bool visible, string timer)
    {
        if (this.DeathMatchTimer == null)
        {
            return;
        }

        this.DeathMatchTimer.text = timer;

        // Toggles the object only on a change of its own active state.
        if (this.DeathMatchTimer.gameObject.activeSelf != visible)
        {
            this.DeathMatchTimer.gameObject.SetActive(visible);
        }
    }
    public void SetVisibleCountRocket(string count)
    {
        CountRockets.text = count;
    }
    public void SetVisibleCountFBRocket(string count)
    {
        CountRocketFb.text = count;
    }

    /// <summary>
    /// Copies the progress fill to the position scrollbar every frame: a fill of 0.4 puts the
    /// handle at 0.4.
    /// </summary>
    public void Update()
    {
        if (ProgressBar != null)
        {
            MyPos.value = ProgressBar.fillAmount;
        }
    }

    /// <summary>
    /// The count is the kills so far; the text shows CountKills minus count, written in place of
    /// "*" in a freshly fetched localized template, so repeated calls do not depend on text already
    /// replaced.
    /// </summary>
    public void SetCountKilsEnemy(int count)
    {
        Debug.Log("count = " + count);

        string needString = MANLocalizationManager.Instance.GetWord(LocalizedMission.localizedKey);
        string needStringPause = MANLocalizationManager.Instance.GetWord(LocalizedMissionPause.localizedKey);

        // Reaching the target exactly (for example 10 of 10) plays the task-done sound.
        if (CountKills - count == 0)
        {
            MusicManager.OnTask();
        }

        // Counts past the target (11 of 10) leave the texts unchanged, so the display stops at 0.
        if (CountKills - count < 0) return;

        LastCountKills = CountKills - count;
        needText.text = needString.Replace("*", LastCountKills.ToString());

        needTextPause.text = needStringPause.Replace("*", LastCountKills.ToString());
    }

    public void SetPositionPlayerStat(Vector3 _newPos) 
    {
        PleyerTransform.anchoredPosition = _newPos;
    }

    public void SetPoisitionFBPlayerStat(Vector3 _newPos)
    {
        FbPlayerTransform.anchoredPosition = _newPos;
    }

    public void SetTaskBar(MANTaskManager.eTypeTask task)
    {
        // Hides every task child; the pause list needs at least as many children as TaskParent.
        for (int i = 0; i < TaskParent.transform.childCount; i++)
        {
            TaskParent.transform.GetChild(i).gameObject.SetActive(false);
            TaskParentPause.transform.GetChild(i).gameObject.SetActive(false);
        }
        PauseObject.SetActive(true);

        // Child index by task: 0 is finish, 1 kill enemies, 2 boss, 3 support, 4 time, 5 kill
        // enemies by time.
        switch (task)
        {
            case MANTaskManager.eTypeTask.KillBoss:
                TaskParent.transform.GetChild(2).gameObject.SetActive(true);
                TaskParentPause.transform.GetChild(2).gameObject.SetActive(true);
                break;
            case MANTaskManager.eTypeTask.KillEnemies:
                
                SetDestroyEnemiesChild(1);
                break;
            case MANTaskManager.eTypeTask.KillEnemiesByTime:
                SetDestroyEnemiesChild(5);
                break;
            case MANTaskManager.eTypeTask.Support:
                TaskParent.transform.GetChild(3).gameObject.SetActive(true);
                TaskParentPause.transform.GetChild(3).gameObject.SetActive(true);
                break;
            case MANTaskManager.eTypeTask.Time:
                TaskParent.transform.GetChild(4).gameObject.SetActive(true);
                TaskParentPause.transform.GetChild(4).gameObject.SetActive(true);
                break;
            case MANTaskManager.eTypeTask.ToFinish:
                TaskParent.transform.GetChild(0).gameObject.SetActive(true);
                TaskParentPause.transform.GetChild(0).gameObject.SetActive(true);
                break;
        }
        PauseObject.SetActive(false);
    }

    /// <summary>
    /// Writes the combo count as "3x" for 3 and plays the combo animation; it does nothing when no
    /// combo animator is assigned.
    /// </summary>
    public void SetVisibleComboKills(int count)
    {
        if (ComboKills != null)
        {
            Text counttext = ComboKills.gameObject.GetComponentInChildren<Text>(true);
            if (counttext != null)
            {
                counttext.text = string.Format("{0}x", count);
            }
            StartCoroutine(StartVisibleComboKills());

        }
    }

    /// <summary>
    /// Fires the trigger, then waits the length of the current state; no further step follows the
    /// wait.
    /// </summary>
    IEnumerator StartVisibleComboKills()
    {
        ComboKills.SetTrigger("Combo");
        yield return new WaitForSeconds(ComboKills.GetCurrentAnimatorStateInfo(0).length);
    }

    /// <summary>
    /// Prepares the kill-task banner at this child index in both lists and subscribes to language
    /// changes; OnDisable's unsubscribe relies on the killsEnemy flag set here.
    /// </summary>
    void SetDestroyEnemiesChild(int child)
    {
        killsEnemy = true;

        MANLocalizationManager.Instance.OnChangeLanguage += OnChange;

        TaskParent.transform.GetChild(child).gameObject.SetActive(true);
        TaskParentPause.transform.GetChild(child).gameObject.SetActive(true);

        needText = TaskParent.transform.GetChild(child).gameObject.GetComponent<Text>();
        needTextPause = TaskParentPause.transform.GetChild(child).gameObject.GetComponent<Text>();

        CountKills = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).needValue;
        // Replaces "*" in the text as currently shown; with a need of 10, "*" becomes "10".
        needText.text = needText.text.Replace("*", CountKills.ToString());
        needTextPause.text = needTextPause.text.Replace("*", CountKills.ToString());
        LastCountKills = CountKills;

        // From here on, the localized-text fields point at this child's components, so
        // SetCountKilsEnemy fetches this child's template.
        LocalizedMission = TaskParent.transform.GetChild(child).GetComponent<LocalizedText>();
        LocalizedMissionPause = TaskParentPause.transform.GetChild(child).GetComponent<LocalizedText>();
    }

    /// <summary>
    /// Defers the text update to the end of the frame through a coroutine.
    /// </summary>
    public void OnChange(LanguageManager obj)
    {
        StartCoroutine(IELangChange());
    }

    IEnumerator IELangChange()
    {
        yield return new WaitForEndOfFrame();

        string keyWord = MANLocalizationManager.Instance.GetWord(LocalizedMission.localizedKey);
        string keyWordPause = MANLocalizationManager.Instance.GetWord(LocalizedMissionPause.localizedKey);
        // Fills "*" with the remaining kills; a text that no longer contains "*" is left
        // unchanged.
        needText.text = needText.text.Replace("*", LastCountKills.ToString());
        needTextPause.text = needTextPause.text.Replace("*", LastCountKills.ToString());
    }

    /// <summary>
    /// Caches the stat panels' RectTransforms for the two position setters.
    /// </summary>
    void Start()
    {
        PleyerTransform = StatPlayer.GetComponent<RectTransform>();
        FbPlayerTransform = StatFbUser.GetComponent<RectTransform>();
        if (ResultText == null)
        {
            Debug.Log("result text null ((");
        }

    }

    /// <summary>
    /// Unsubscribes from language changes only if a kill task subscribed, then clears the flag.
    /// </summary>
    void OnDisable() 
    {
        if (killsEnemy)
        {
            MANLocalizationManager.Instance.OnChangeLanguage -= OnChange;
        }
        killsEnemy = false;
    }
}
