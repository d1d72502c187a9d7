/*
 * Fills the end-of-race window with time, kills, mission name and rewards, then reveals it through
 * coroutines that poll GlobalAnimator's base layer for named states. Init is the entry point. It
 * sets texts and colours and starts the mini-chest sequence. On a win it sets the WinRace trigger
 * and waits for the reward box state; on a loss it sets LoseRace and waits for the lose-button
 * state. The state names come from serialized fields, so each must match a state in the controller
 * or its coroutine keeps waiting. InitFinishStatistik and SetImageRewardBox fill the reward
 * figures and the box picture separately, and SetMoney animates a counter in unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public class FinishWindow : MonoBehaviour
{
    [Header("Keys Animator State")] [SerializeField]
    string ShowButtonLose;

    [SerializeField] string ShowButtonWin;
    [SerializeField] string StartOpenBox;
    [SerializeField] string StartOpenMiniChest;

    [Header("Texts")] public Text Timer;
    public Text Money;
    public Text ComboKills;
    public Text EnemyKills;
    public Text RocketsLeft;
    public Text HealthLeft;
    public Text FuelLeft;

    [Space] public Text EnemiesKillsReward;
    public Text ComboKillsReward;
    public Text RocketsLeftReward;
    public Text HealthLeftReward;
    public Text FuelLeftReward;
    public Text RewardBoxText;

    [Space] public Text NumberMissionWin;
    public Text MissionNameWin;
    public Text NumberMissionLose;
    public Text MissionNameLose;

    public Text TextCountFuelRestart;
    [Space] public GameObject fuelPriceGO;
    public GameObject[] rewardGo;

    [Header("Color")] [SerializeField]
    Color DefautColorText = Color.clear;

    [SerializeField] Color ColorNotFuel = Color.clear;

    [Header("Animator")] public Animator GlobalAnimator;
    public Animator[] miniChestOpen;

    [Header("Others")] public float WaitChestTime;
    public ListText.RecordStruct RecordObject;

    public LocalizedText keyLocalizionNumberMission;

    public RewardWinBox finishBoxReward;
    public List<ResultStruct> results = new List<ResultStruct>();

    [SerializeField]
    Button TutorialButton;

    /// <summary>
    /// Pairs a result banner with the way the race ended; Init enables the banners whose type
    /// matches.
    /// </summary>
    [System.Serializable]
    public struct ResultStruct
    {
        public GameObject resultgo;
        public MANTaskManager.eTypeOver type;
    }

    public void Init(float countKills, float countMoney, float timeGame,
        bool isWin = false, int countComboKills = 0, MANTaskManager.eTypeOver type = MANTaskManager.eTypeOver.Dead,
        int countEnamy = 0)
    {
        // The saved level record is fetched up front so that WaitChestBox can read its blueprint
        // reward count later.
        var save = ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId);

        // Minutes and seconds are truncated separately, so 125.7 seconds gives 2 and 5, shown as
        // "02:05".
        Timer.text = string.Format("{0:D2}:{1:D2}", (int) (timeGame / 60), (int) (timeGame % 60));
        EnemyKills.text = string.Format("{0}/{1}", countKills, countEnamy);
        ComboKills.text = string.Format("{0}", countComboKills);
        int i;

        // A race that ended with Finish but is not a win shows the Dead banners instead of the
        // Finish ones.
        if (!isWin && type == MANTaskManager.eTypeOver.Finish)
        {
            for (i = 0; i < results.Count; i++)
            {
                results[i].resultgo.SetActive(results[i].type == MANTaskManager.eTypeOver.Dead);
            }
        }
        else
        {
            for (i = 0; i < results.Count; i++)
            {
                results[i].resultgo.SetActive(results[i].type == type);
            }
        }

        var cur = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId);

        var missionname = MANLocalizationManager.Instance.GetWord(cur.realNameMission);
        var number = cur.indexMapNumber;
        var misssionNunberLocalization = MANLocalizationManager.Instance.GetWord(keyLocalizionNumberMission.localizedKey);
        MissionNameLose.text = MissionNameWin.text = missionname;
        // The localized mission-number text holds a "*" placeholder, so with "Mission *" and
        // indexMapNumber 3 both labels read "Mission 3".
        NumberMissionLose.text = NumberMissionWin.text = misssionNunberLocalization.Replace("*", number.ToString());


        SetTextColorFuelRestart();
        SetColorCondition(countKills, isWin, type);

        // The chest sequence starts for wins and losses alike and waits only for the animator to
        // reach StartOpenMiniChest.
        StartCoroutine(WaitChestBox(save));
        if (isWin)
        {
            var last = cur.finalBoss;
            if (isWin)
            {
                // The flag is only raised here, on a win of a mission marked finalBoss, and
                // nothing in this window clears it.
                if (last && !ProgressCokies.progressGame.WatchFinishAnimation)
                {
                    ProgressCokies.progressGame.WatchFinishAnimation = true;
                }
            }

            StartCoroutine(StartWinAnimation());
            StartCoroutine(ShowRewardBox());
        }
        else
        {
            StartCoroutine(StartWinAnimation(false));
            // LoseRace is set at once, while StartWinAnimation(false) only plays the lose finish
            // sound after its two-frame wait.
            GlobalAnimator.SetTrigger("LoseRace");
            StartCoroutine(ShowLoseFinishButton());
        }
    }

    /// <summary>
    /// Waits for two end-of-frame yields before acting, so the WinRace trigger or the finish sound
    /// comes after Init's frame has been rendered.
    /// </summary>
    IEnumerator StartWinAnimation(bool win = true)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (win)
        {
            GlobalAnimator.SetTrigger("WinRace");
        }
        else
        {
            MusicManager.SetSoundFinish(false);
        }
    }

    /// <summary>
    /// Only fills texts. The money label adds the kill money to every reward, so 100 with rewards
    /// of 20, 30, 40 and 10 shows 200.
    /// </summary>
    public void InitFinishStatistik(int countMoney, int countleftRocket, int countleftHealth, int countleftFuel,
        int rewardRocket, int rewardHealth, int rewardFuel, int rewardCombo)
    {
        RocketsLeft.text = string.Format("{0}", countleftRocket);
        HealthLeft.text = string.Format("{0}%", countleftHealth);
        FuelLeft.text = string.Format("{0}%", countleftFuel);

        EnemiesKillsReward.text = string.Format("{0}", countMoney);
        ComboKillsReward.text = string.Format("{0}", rewardCombo);
        RocketsLeftReward.text = string.Format("{0}", rewardRocket);
        HealthLeftReward.text = string.Format("{0}", rewardHealth);
        FuelLeftReward.text = string.Format("{0}", rewardFuel);
        Money.text = string.Format("{0}", countMoney + rewardFuel +
                                          rewardHealth +
                                          rewardRocket + rewardCombo);
    }

    /// <summary>
    /// Hides every reward picture, then shows the one for the type. An unknown type leaves all of
    /// them hidden, and "Prem" needs at least six entries in rewardGo.
    /// </summary>
    public void SetImageRewardBox(string type)
    {
        for (int i = 0; i < rewardGo.Length; i++)
        {
            rewardGo[i].SetActive(false);
        }

        switch (type)
        {
            case "Money":
                rewardGo[0].SetActive(true);
                break;
            case "BluePrintArmor":
                rewardGo[1].SetActive(true);
                break;
            case "BluePrintFuel":
                rewardGo[2].SetActive(true);
                break;
            case "BluePrintDamage":
                rewardGo[3].SetActive(true);
                break;
            case "BluePrintEngine":
                rewardGo[4].SetActive(true);
                break;
            case "Prem":
                rewardGo[5].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Polls once per frame until layer 0 is in the StartOpenBox state, then shows the reward box;
    /// there is no timeout.
    /// </summary>
    IEnumerator ShowRewardBox()
    {
        while (!GlobalAnimator.GetCurrentAnimatorStateInfo(0).IsName(StartOpenBox))
        {
            yield return new WaitForEndOfFrame();
        }

        finishBoxReward.gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the same polling for ShowButtonLose, after which the HUD enables its finish button.
    /// </summary>
    IEnumerator ShowLoseFinishButton()
    {
        while (!GlobalAnimator.GetCurrentAnimatorStateInfo(0).IsName(ShowButtonLose))
        {
            yield return new WaitForEndOfFrame();
        }

        LogicHUDController.Instance.ActiveFinishButton(true);
    }

    IEnumerator ShowWinFinishButton()
    {
        while (!GlobalAnimator.GetCurrentAnimatorStateInfo(0).IsName(ShowButtonWin))
        {
            yield return new WaitForEndOfFrame();
        }

        LogicHUDController.Instance.ActiveFinishButton(true);
    }

    /// <summary>
    /// After StartOpenMiniChest is reached, each chest in turn waits WaitChestTime unscaled
    /// seconds. It is then shown, and its Animator enabled, only if its index is below
    /// rewardBluePrint. With 2 blueprints and three chests, the first two open and the third stays
    /// hidden.
    /// </summary>
    IEnumerator WaitChestBox(ProgressCokies.Levels.LevelsItem save)
    {
        while (!GlobalAnimator.GetCurrentAnimatorStateInfo(0).IsName(StartOpenMiniChest))
        {
            yield return new WaitForEndOfFrame();
        }

        float time = 0;
        for (int i = 0; i < miniChestOpen.Length; i++)
        {
            time = 0;
            while (time < WaitChestTime)
            {
                time += Time.unscaledDeltaTime;
                yield return new WaitForEndOfFrame();
            }

            miniChestOpen[i].gameObject.SetActive(save.rewardBluePrint > i);
            miniChestOpen[i].enabled = save.rewardBluePrint > i;
        }
    }

    /// <summary>
    /// Updates the level's saved records and lights the matching record badge. A RecordTime of 0
    /// counts as no record, and only wins set a time. The time badge shows only when a faster win
    /// beats a stored time.
    /// </summary>
    private void ShowRecord(ProgressCokies.Levels.LevelsItem save, int countKill, float time, int combokills, bool isWin)
    {
        if (save.RecordTime == 0 && isWin)
        {
            save.RecordTime = time;
        }
        else if (save.RecordTime > time)
        {
            if (isWin)
            {
                save.RecordTime = time;
                RecordObject.TimeRecord.gameObject.SetActive(true);
            }
        }

        // A kill record of -1 means none has been set. The first count is stored without a badge,
        // while beating a stored record with a non-zero count also shows the badge.
        if (save.RecordKill != -1 && save.RecordKill < countKill && countKill != 0)
        {
            save.RecordKill = countKill;
            RecordObject.KillRecord.gameObject.SetActive(true);
        }

        if (save.RecordKill == -1)
        {
            save.RecordKill = countKill;
        }

        // A first combo is stored, and the badge shows only when it is non-zero. After that, a new
        // combo must be strictly greater than the stored record.
        if (save.RecordCombo == -1)
        {
            save.RecordCombo = combokills;
            if (combokills != 0)
            {
                RecordObject.ComboRecord.gameObject.SetActive(true);
            }
        }
        else if (save.RecordCombo < combokills)
        {
            save.RecordCombo = combokills;
            RecordObject.ComboRecord.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the kill counter red when a lost kill task stays below needValue, and turns the timer
    /// red when a lost timed task ended in death. Other task types return untouched, and the
    /// colours are never reset here.
    /// </summary>
    public void SetColorCondition(float countKills, bool isWin, MANTaskManager.eTypeOver type)
    {
        var cur = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId);
        if (cur.task != MANTaskManager.eTypeTask.KillEnemies && cur.task != MANTaskManager.eTypeTask.KillEnemiesByTime &&
            cur.task != MANTaskManager.eTypeTask.Time) return;

        if (cur.task == MANTaskManager.eTypeTask.KillEnemies || cur.task == MANTaskManager.eTypeTask.KillEnemiesByTime)
        {
            if (!isWin && countKills < cur.needValue)
            {
                EnemyKills.color = Color.red;
            }
        }

        if (cur.task == MANTaskManager.eTypeTask.Time || cur.task == MANTaskManager.eTypeTask.KillEnemiesByTime)
        {
            if (!isWin && type == MANTaskManager.eTypeOver.Dead)
            {
                Timer.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Shows the restart fuel cost as "-N". When the task needs fuel, the text is tinted by whether
    /// the stored fuel covers the cost; otherwise the price object is hidden.
    /// </summary>
    public void SetTextColorFuelRestart()
    {
        var needFuel = DPGameConfig.GetNeedFuel(ProgressCokies.progressGame.choosenCar);
        TextCountFuelRestart.text = string.Format("-{0}", needFuel);
        bool result = MANGameManager.IsNeedFuel(ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).task);
        if (!result)
        {
            fuelPriceGO.SetActive(false);
        }
        else
        {
            // Having exactly the needed amount counts as enough.
            if (ProgressCokies.progressGame.CountFuel >= needFuel)
            {
                TextCountFuelRestart.color = DefautColorText;
            }
            else
            {
                TextCountFuelRestart.color = ColorNotFuel;
            }
        }
    }

    /// <summary>
    /// Counts the text from start to nextValue over timePlay unscaled seconds while the text is
    /// scaled up, then restores its scale. Counting from 0 to 100 over 1 second shows 50 half a
    /// second in.
    /// </summary>
    public IEnumerator SetMoney(Text text, int start, int nextValue, Vector3 scale, float timePlay = 1)
    {
        float currectTime = 0;
        Vector3 startscale = text.transform.localScale;
        text.transform.localScale = scale;
        int lastcoint = start;
        int currectMonney = start;
        float lastStartSound = 0;
        while (currectTime < timePlay)
        {
            currectTime += Time.unscaledDeltaTime;
            // Limits the coin sound: after one plays, the next waits until 0.07 s of unscaled time
            // has run this timer down to zero.
            lastStartSound = Mathf.Clamp(lastStartSound - Time.unscaledDeltaTime, 0, 1);

            // The cast truncates, and only changed values are written. On the last pass
            // currectTime is at or past timePlay, so the label ends on nextValue.
            currectMonney = (int) Mathf.Lerp(start, nextValue, currectTime / timePlay);
            if (lastcoint != currectMonney)
            {
                text.text = currectMonney.ToString();
                if (lastStartSound == 0)
                {
                    MusicManager.AddSoundCoins();
                    lastStartSound = 0.07f;
                }

                lastcoint = currectMonney;
            }

            yield return new WaitForEndOfFrame();
        }

        text.transform.localScale = startscale;
    }
}
