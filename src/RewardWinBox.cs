/*
 * Runs the reward-chest part of the finish window for the current task. Each enable calls
 * PlayAnimation through StartSpawnBox: it hides the chests already opened, shows the next one and
 * plays its appear animation, and then, after a jiggle wait, fires "TapToContinue".
 * GetRewardFromBox grants the reward at the level's rewardBluePrint counter and then advances that
 * counter. A tap is accepted only on the chest just granted, so the grant has to come before the
 * tap. After the tap the chest opens, its particles play, the reward amount is shown once the card
 * activates, and Deactivate rewires the finish buttons. The rewards are sorted by StartValues
 * before each use, so a chest index and a reward index always name the same reward.
 */
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardWinBox : MonoBehaviour 
{
    /// <summary>
    /// One animator per chest, indexed like the sorted rewards; a chest's position in this array is
    /// also its box number in ClickRewardBox.
    /// </summary>
    public Animator[] AnimatorBox;
    /// <summary>
    /// Blocks a second accepted tap while a chest is opening; OnDisable clears it.
    /// </summary>
    bool isClick;
    /// <summary>
    /// Makes StartSpawnBox run PlayAnimation only once per enable; OnDisable clears it.
    /// </summary>
    bool isFirstStart;
    bool clickReward;
    bool permisionClick;
    [SerializeField] Animator FinishWindowAnimator;
    public CardRewardInfo[] contextReward;
    public GameObject[] StartBoxOpen;
    public Button[] rewardButton;
    public Button[] buttonBox;
    /// <summary>
    /// Stays -1 until GetRewardFromBox grants a reward, then holds that reward's index;
    /// PlayAnimation uses it in place of the stored counter.
    /// </summary>
    [HideInInspector]public int lastOpenBox = -1;
    public Reward[] levelRewards;
    /// <summary>
    /// Callback run by Deactivate once the reward display has ended.
    /// </summary>
    public System.Action BoxIsOpen;

    public FinishWindow finishWindows;
    /// <summary>
    /// Unscaled seconds to wait after the chest starts jiggling before "TapToContinue" fires.
    /// </summary>
    [SerializeField]private float TimeWaitSpawn;
    /// <summary>
    /// The running WaitJiggleBox, kept so an accepted tap can stop it before it fires
    /// "TapToContinue".
    /// </summary>
    IEnumerator TapToOpen;
    [SerializeField] float localWait = 0.35f;
    public void Start()
    {
        if (buttonBox != null)
        {
            for (int i = 0; i < buttonBox.Length; i++)
            {
                // Copies the loop index so that each listener captures its own box number;
                // capturing i itself would give every button the value the loop ends on.
                var index = i;
                buttonBox[i].onClick.AddListener(() => { ClickRewardBox(index); });
            }
        }

        // Loads the current task's rewards and orders them ascending by StartValues, the same
        // order the chests use.
        levelRewards = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).rewards;
        ComparerReward comparer = new ComparerReward();
        System.Array.Sort(levelRewards, comparer);
        if (contextReward != null)
        {
            for (int i = 0; i < contextReward.Length; i++)
            {
                // Card i shows reward i; contextReward must not be longer than the reward list, or
                // the index runs out of range.
                contextReward[i].SetInfoCard(levelRewards[i].TypeReward, levelRewards[i].Suma);
            }
        }
    }

    /// <summary>
    /// Orders rewards by StartValues, lowest first; rewards with StartValues 30, 10, 20 end up as
    /// 10, 20, 30.
    /// </summary>
    public class ComparerReward : IComparer<Reward>
    {
        public int Compare(Reward x, Reward y)
        {
            return x.StartValues.CompareTo(y.StartValues);
        }
    }

    /// <summary>
    /// Each enable asks for the chest sequence; StartSpawnBox ignores repeats until OnDisable
    /// clears its flag.
    /// </summary>
    public void OnEnable()
    {
        StartSpawnBox();
    }

    /// <summary>
    /// Grants one reward, the one at the level's rewardBluePrint counter, and then moves the
    /// counter on by one, so each call takes the next reward in StartValues order.
    /// </summary>
    public void GetRewardFromBox()
    {
        ProgressCokies.Levels.LevelsItem levelItem = ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId);

        ProgressCokies.GameMission gameMission = ProgressCokies.gamesMission;

        SCRTasksRelations.TaskItem taskItem = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId);
        // Called before this window's Start has run, so the rewards are put in Start's order.
        System.Array.Sort(taskItem.rewards, new ComparerReward());

        // All rewards are taken; for example, with three rewards and a counter of 3, nothing is
        // granted and the counter stays.
        if (levelItem.rewardBluePrint >= taskItem.rewards.Length)
        {
            return;
        }

        // Remembers which chest was granted, so that PlayAnimation shows the same chest on a later
        // enable.
        lastOpenBox = levelItem.rewardBluePrint;

        // Открытие сундука
        // Обновление ежедневной миссии 'open wood,silver,gold'
        switch (ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId).rewardBluePrint)
        {
            // Counter values 0, 1 and 2 count as opening a wood, silver and gold chest for the
            // daily missions; higher values update none of them.
            case 0:
                ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.BoxOpenWood).MyValues++;
                break;

            case 1:
                ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.BoxOpenSilver).MyValues++;
                break;

            case 2:
                ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.BoxOpenGold).MyValues++;
                break;
        }

        // Получение блюпринта из сундука
        int count_Unic_Mission = ConfigLoader.UniqueMission.listMission.Count;
        // Picks the unique mission by day, wrapping around the list: day 7 with 3 missions gives
        // index 1. An empty list would make this modulo divide by zero.
        SCRListUnicMission exactorMission = ConfigLoader.UniqueMission.listMission[ProgressCokies.gamesMission.dayMissionExactor % count_Unic_Mission];
        int exactorNeed = exactorMission.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed;
        string exactorBluePrint = exactorMission.needElements[ProgressCokies.gamesMission.indexCoefExactor].BluePrintNeed;
        ProgressCokies.GameMission.GameMissionItem exact = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);
        string typeReward = taskItem.rewards[levelItem.rewardBluePrint].TypeReward;
        // A null type grants nothing, as does any string not listed below, but the counter is
        // still advanced at the end.
        if (typeReward != null)
        {
            switch (typeReward)
            {
                case "Money":
                    ProgressCokies.shop.SetMoney(taskItem.rewards[levelItem.rewardBluePrint].Suma, "Reward on finish", "Finish Window");
                    break;

                case "BluePrintArmor":
                    {
                        // While the unique-mission task is active, asks for this blueprint and is
                        // still short of its target, the amount goes to that task's progress
                        // instead of the shop stock. Once the progress reaches valueNeed, later
                        // rewards go to the shop.
                        if (gameMission.isUseExactor && exactorBluePrint == "BluePrintArmor"
                            && !exact.isComplete && exact.MyValues < exactorNeed)
                        {
                            gameMission.GetMission(SCRDailyMission.eTypeTask.Exactor).MyValues += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                        else
                        {
                            ProgressCokies.shop.bluePrintArmor += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                    }
                    break;

                case "BluePrintFuel":
                    {
                        if (gameMission.isUseExactor && exactorBluePrint == "BluePrintFuel"
                            && !exact.isComplete && exact.MyValues < exactorNeed)
                        {
                            gameMission.GetMission(SCRDailyMission.eTypeTask.Exactor).MyValues += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                        else
                        {
                            ProgressCokies.shop.bluePrintFuel += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                    }
                    break;

                case "BluePrintEngine":
                    {
                        if (gameMission.isUseExactor && exactorBluePrint == "BluePrintEngine"
                            && !exact.isComplete && exact.MyValues < exactorNeed)
                        {
                            gameMission.GetMission(SCRDailyMission.eTypeTask.Exactor).MyValues += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                        else
                        {
                            // Engine blueprints are added to the shop's speed blueprint count.
                            ProgressCokies.shop.bluePrintSpeed += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                    }
                    break;

                case "BluePrintDamage":
                    {
                        if (gameMission.isUseExactor && exactorBluePrint == "BluePrintDamage"
                            && !exact.isComplete && exact.MyValues < exactorNeed)
                        {
                            gameMission.GetMission(SCRDailyMission.eTypeTask.Exactor).MyValues += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                        else
                        {
                            ProgressCokies.shop.bluePrintDamage += taskItem.rewards[levelItem.rewardBluePrint].Suma;
                        }
                    }
                    break;

                case "Fuel":
                    GlobalGame.Instance.SetFuel(taskItem.rewards[levelItem.rewardBluePrint].Suma, "Reward on Finish", "Finish Window");
                    break;

                case "Prem":
                    ProgressCokies.shop.AddPremMoney(taskItem.rewards[levelItem.rewardBluePrint].Suma, "Reward on Finish", "Finish Window");
                    break;
            }
        }


        // After this step, ClickRewardBox's "counter - 1" points at the chest just granted.
        levelItem.rewardBluePrint++;
    }

    /// <summary>
    /// Starts the chest sequence once per enable, and only while a task is set (taskId is not -1).
    /// </summary>
    public void StartSpawnBox()
    {
        if (isFirstStart)
        {
            return;
        }

        isFirstStart = true;

        if (MANBaseManager.taskId != -1)
        {
            StartCoroutine(PlayAnimation());
        }
    }

    /// <summary>
    /// Stops every chest animator and clears the flags, so the next enable replays the sequence
    /// from the start.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < AnimatorBox.Length; i++)
        {
            AnimatorBox[i].enabled = false;
        }

        isFirstStart = false;
        clickReward = false;
        isClick = false;
    }

    /// <summary>
    /// Opens the chest only if it is the one just granted (the counter minus one). With the counter
    /// at 2, only box 1 opens; tapping box 0 plays the bad-box sound, and a second tap on box 1
    /// during the opening is ignored silently.
    /// </summary>
    public void ClickRewardBox(int boxClick)
    {
       int currnetBox = ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId).rewardBluePrint - 1;
        if (isClick || currnetBox != boxClick)
        {
            if (currnetBox != boxClick)
            {
                MusicManager.ClickBadBox();
            }

            return;
        }

        FinishWindowAnimator.SetTrigger("GetBackTap");

        // Stops the pending jiggle wait, so "TapToContinue" cannot fire after the chest is opened.
        if (TapToOpen != null)
        {
            StopCoroutine(TapToOpen);
        }

        MusicManager.SetButtonMusic();
        MusicManager.SetOpenBox();

        isClick = true;

        AnimatorBox[boxClick].SetTrigger("if_opened");
        // These two coroutines run side by side: one waits out the opening animation and releases
        // the particles, the other waits for the card state and shows the amount.
        StartCoroutine(WaitPlayOpenBox(AnimatorBox[boxClick], boxClick));
        StartCoroutine(ShowLoseFinishButton(boxClick));
    }


    //wait jiggle and tap to continue
    IEnumerator WaitJiggleBox(Animator animation)
    {
        // Polls layer 0 every frame until the jiggle state is playing, so the timer below starts
        // only once the chest is jiggling.
        while (!animation.GetCurrentAnimatorStateInfo(0).IsName("ChestJiggle"))
        {
            yield return new WaitForEndOfFrame();
        }
        // Counts unscaled time, so the wait also runs while Time.timeScale is 0.
        float currentTime = 0;

        while (currentTime < TimeWaitSpawn)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        FinishWindowAnimator.SetTrigger("TapToContinue");
    }

    /// <summary>
    /// Once the card state plays, moves the chest's parent straight along z to -1000 over 0.8
    /// unscaled seconds.
    /// </summary>
    IEnumerator FlyCard(Animator animation)
    {
        while (!animation.GetCurrentAnimatorStateInfo(0).IsName("CardActivated"))
        {
            yield return new WaitForEndOfFrame();
        }
        float currentTime = 0;
        const float maxTime = 0.8f;
        Vector3 posParant = animation.transform.parent.transform.position;
        Vector3 finParant = new Vector3(animation.transform.parent.transform.position.x, animation.transform.parent.transform.position.y, -1000);
        // The lerp factor is elapsed / 0.8, so at 0.4 s the parent is halfway. Vector3.Lerp clamps
        // the factor, so an overshooting last frame still stops at the target.
        while (currentTime < maxTime)
        {
            currentTime += Time.unscaledDeltaTime;
            animation.transform.parent.transform.position = Vector3.Lerp(posParant, finParant, currentTime / maxTime);
            yield return new WaitForEndOfFrame();
        }
    }

    // при нажатии на Box, сундук открывается и проигривается анимация открытия. 
    IEnumerator WaitPlayOpenBox(Animator anim, int indexBox = 0)
    {
        // Waits, in unscaled time, the length of the layer-0 state that is current when this
        // coroutine starts, then releases the reward effects.
        float currentTime = 0;
        float maxTime = anim.GetCurrentAnimatorStateInfo(0).length;
        while (currentTime < maxTime)
        {
            currentTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        GetMyReward(indexBox);
        permisionClick = true;
    }

    void GetMyReward(int indexBox)
    {
        MusicManager.SetButtonMusic();
        clickReward = true;
        MusicManager.SoundRewardInSaloon();
        // Passing true also finds a particle system on an inactive child, which is then switched
        // on.
        ParticleSystem particle = AnimatorBox[indexBox].GetComponentInChildren<ParticleSystem>(true);
        if(particle != null)
        {
            particle.gameObject.SetActive(true);
        }

        ProgressCokies.Levels.LevelsItem levelItem = ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId);
    }

    /// <summary>
    /// After 1.5 unscaled seconds, runs finishWindows.SetMoney on the money label from startmoney
    /// to startmoney + addmoney, and finishes only when that coroutine does.
    /// </summary>
    public IEnumerator StartMoneySet(int startmoney, int addmoney)
    {
        float currectTime = 0;
        float maxTime = 1.5f;
        while (currectTime < maxTime)
        {
            currectTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(finishWindows.SetMoney(finishWindows.Money, startmoney, startmoney + addmoney, Vector3.one, 1.8f));
    }

    /// <summary>
    /// After the same 1.5-second delay, opens the reward panel and counts its label up from
    /// startmoney by addmoney; only after that does it hand off to Deactivate.
    /// </summary>
    public IEnumerator StartMoneyReward(int startmoney, int addmoney)
    {
        float currectTime = 0;
        float maxTime = 1.5f;
        while (currectTime < maxTime)
        {
            currectTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        FinishWindowAnimator.SetTrigger("RewardChest_opened");
        yield return StartCoroutine(finishWindows.SetMoney(finishWindows.RewardBoxText, startmoney, startmoney + addmoney, Vector3.one, 1.8f));

        // Deactivate is started on the HUD controller, so it keeps running even if this window's
        // object is switched off.
        LogicHUDController.Instance.StartCoroutine(Deactivate());
    }

    /// <summary>
    /// Ends the chest sequence. One frame later it asks for an interstitial ad, recolors the result
    /// text, runs BoxIsOpen if one is set, and shows the exit button together with its parent.
    /// </summary>
    IEnumerator Deactivate()
    {
        yield return new WaitForEndOfFrame();
        AdvertWrapper.instance.RequestInterstitialAd(null, null);


        LogicHUDController.Instance.HUD.ResultText.SetTextColorFuelRestart();
        if(BoxIsOpen != null)
        {
            BoxIsOpen();
        }
        LogicHUDController.Instance.HUD.ExitFinich.gameObject.SetActive(true);
        LogicHUDController.Instance.HUD.ExitFinich.transform.parent.gameObject.SetActive(true);
        // Each run first drops the earlier handlers (the HUD's own from its Start too), so a tap
        // runs its handler once.
        LogicHUDController.Instance.HUD.ResetFinich.onClick.RemoveAllListeners();
        LogicHUDController.Instance.HUD.ExitFinich.onClick.RemoveAllListeners();
        LogicHUDController.Instance.HUD.ResetFinich.onClick.AddListener(() =>
        {
            LogicHUDController.Instance.ClickHandlerReset();
        });
        LogicHUDController.Instance.HUD.ExitFinich.onClick.AddListener(() =>
        {
            LogicHUDController.Instance.ClickHandlerExit();
        });

    }

    /// <summary>
    /// Waits for the card state, then shows the amount of the reward at this box index; this relies
    /// on the rewards already being sorted into chest order.
    /// </summary>
    IEnumerator ShowLoseFinishButton(int index)
    {
        while (!AnimatorBox[index].GetCurrentAnimatorStateInfo(0).IsName("CardActivated"))
        {
            yield return new WaitForEndOfFrame();
        }

        Reward[] mission = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).rewards;
        switch (mission[index].TypeReward)
        {
          
            // When the money label reads as an integer, both labels are animated: "120" with Suma
            // 50 counts 120→170, and the reward label counts 0→50.
            case "Money":
                int money = 0;
                if (int.TryParse(LogicHUDController.Instance.HUD.FinishResult.Money.text, out money))
                {
                    StartCoroutine(StartMoneySet(money, mission[index].Suma));
                    StartCoroutine(StartMoneyReward(0, mission[index].Suma));
                    break;
                }
                // When the label is not a plain number, the amount is appended as text, for
                // example " + 50", instead of being animated.
                FinishWindowAnimator.SetTrigger("RewardChest_opened");
                LogicHUDController.Instance.HUD.FinishResult.Money.text += string.Format(" + {0}", mission[index].Suma);
                LogicHUDController.Instance.HUD.FinishResult.RewardBoxText.text = string.Format("+ {0}", mission[index].Suma);
                LogicHUDController.Instance.StartCoroutine(Deactivate());
                break;
            default:
                FinishWindowAnimator.SetTrigger("RewardChest_opened");
                LogicHUDController.Instance.HUD.FinishResult.RewardBoxText.text = string.Format("+ {0}", mission[index].Suma);
                LogicHUDController.Instance.StartCoroutine(Deactivate());
                break;
        }      
    }
    /// <summary>
    /// Shows the next chest to open. For example, with a counter of 1, chest 0 is hidden and chest
    /// 1 appears and starts jiggling.
    /// </summary>
    IEnumerator PlayAnimation()
    {
        int openBox = 0;
        // A grant made in this window takes priority; otherwise the stored counter for the task is
        // used.
        if (lastOpenBox==-1)
        {
            openBox = ProgressCokies.levels.GetLevelByID(MANBaseManager.taskId).rewardBluePrint;
        }
        else
        {
            openBox = lastOpenBox;
        }
        

        // Hides every chest before the next one; this loop needs at least openBox entries in
        // AnimatorBox.
        for (int i = 0; i < openBox; i++)
        {
            AnimatorBox[i].gameObject.SetActive(false);
        }

        // With three or more chests opened, nothing is left to show, so the sequence goes straight
        // to Deactivate.
        if (openBox >= 3)
        {
            LogicHUDController.Instance.StartCoroutine(Deactivate());
        }
        else
        {
            var config = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId);
            // The first enable runs before Start, so the rewards are put in Start's order here.
            System.Array.Sort(config.rewards, new ComparerReward());
            // Sets the window's reward image to the type of the chest about to appear.
            finishWindows.SetImageRewardBox(config.rewards[openBox].TypeReward);
            AnimatorBox[openBox].gameObject.SetActive(true);
            AnimatorBox[openBox].enabled = true;
            AnimatorBox[openBox].Play("ChestAppear");
            // Kept in TapToOpen, so that an accepted tap can stop this wait early.
            TapToOpen = WaitJiggleBox(AnimatorBox[openBox]);
            StartCoroutine(TapToOpen);

            yield return new WaitForEndOfFrame();
        }
    }
}
