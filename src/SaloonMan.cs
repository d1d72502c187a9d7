/*
 * Runs the saloon screen, where giver objects under parentGO offer level missions and hand out
 * prizes for won levels, and a separate TaskGiver runs a daily mission that asks the player to
 * gather a count of one blueprint kind. On enable, SetRewardInMission shows only givers with
 * unclaimed prizes; when none are pending, SetTaskGiver shows the givers of activated levels and
 * decides whether the daily giver appears. Mission taps arrive through transformLayout.onChoosed
 * and set activatedTask, where null means the daily mission, and prize taps arrive through each
 * giver button's own listener. Both open the shared dialog, which types its text with the Texts
 * coroutine and fills the prize slots. The accept button is rebound for each mode, and its
 * handlers write progress to ProgressCokies and may switch to the map or the garage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Разоварка с барменом
/// </summary>
public class SaloonMan : MonoBehaviour
{
    /// <summary>
    /// Pairs a blueprint key with how many of that blueprint open levels still offer;
    /// SetDayUniqueMission builds one pair per entry of keysBluePrints and matches the pairs
    /// against the day's needs.
    /// </summary>
    private class StructBluePrints
    {
        public string namebl;
        public int count;

        public StructBluePrints(string name, int value)
        {
            namebl = name;
            count = value;
        }
    }
    
    private const int TaskMissionBluePrint = -1;
    
    /// <summary>
    /// Static, so it is shared by all instances; OnEnable sets it to true when LogicCrossMenu
    /// reports the tutorial, and this class never sets it back.
    /// </summary>
    public static bool ShowTutorialSaloon = false;
    #region Serializable

    [SerializeField] private GameObject PrizeZone;
    [SerializeField] private GameObject TextReward;  
    [SerializeField] private GameObject ParentTutorial;
    [SerializeField] private GameObject TutorialSaloonReward; 
    [SerializeField] private GameObject TutorialSaloonMission; 
    /// <summary>
    /// Alternate text bubbles for the prize dialog; ClickHandlerRewardClick hides all of them,
    /// shows one at random and types the reward text into that one.
    /// </summary>
    [SerializeField] private List<GameObject> ListDialog = new List<GameObject>();
    
    /// <summary>
    /// Tasks of activated levels, rebuilt by SetTaskGiver; TaskGiverClicked searches it by giver
    /// index, so a giver with no entry here is treated as the daily-mission giver.
    /// </summary>
    private List<SCRTasksRelations.TaskItem> activatedTasks = new List<SCRTasksRelations.TaskItem>();

    [Header("GameObjects")]
    public GameObject FirstWindow;
	public GameObject SelectedWindow;
    public GameObject dialogWindow;
    public GameObject Map;
    [SerializeField] private  Text missionName;

    [Header("Texts")] 
    public Text NameAlly;
    public Text DmgAlly;
    public Text AcceptTxt;
    public Text RewardTxt;
    public Text TakeTxt;
    public Text ContinueTxt;
    
    [Header("Button")] 
    public Button Gunnter;
    public Button accept;
    public Button closeBtn;
    public Button closeBtnTab;
    public Button skipText;
    public GUITransformLayout transformLayout;

    [Header("Transform")] 
    public Transform dialogPack;
    public Transform parentGO;
    #endregion
    
    #region Fields

    
    private GUIShopPanel.eTypePanel typeAnim = GUIShopPanel.eTypePanel.None;
    /// <summary>
    /// Seconds waited after each typing step in Texts; the wait uses WaitForSeconds, so it follows
    /// scaled time.
    /// </summary>
    [SerializeField] private float letterDelay = 0.2f;

    [Header("Other")] 
    private bool closing;
    /// <summary>
    /// Guards the prize dialog against a second open. ClickHandlerRewardClick sets it, it is
    /// cleared after the prize is taken, and the ActiveDialog setter also writes it. The
    /// ActiveDialog getter does not read it.
    /// </summary>
    private bool ActiveDialog_;
    /// <summary>
    /// The regular task whose giver was tapped last, or null when the tapped giver has no activated
    /// task; ClickedTaskGiver and the ActiveDialog setter both branch on null to run the
    /// daily-mission path.
    /// </summary>
    private SCRTasksRelations.TaskItem activatedTask;
    /// <summary>
    /// Task list cached on each enable and scanned by SetRewardInMission.
    /// </summary>
    private SCRTasksRelations.TaskItem[] allTask;

    [SerializeField] private FBSaloonComplete fbcomplete;
    #endregion

    /// <summary>
    /// True when SetRewardInMission found at least one unclaimed prize; the ActiveDialog setter
    /// uses it to keep the Reward label on after a dialog closes.
    /// </summary>
    private bool BlockReward;

    /// <summary>
    /// The four blueprint kinds the daily mission can ask for; SetDayUniqueMission counts each
    /// across open levels, and they match the per-stat cases in GettingReward and SetMyBluePrints.
    /// </summary>
    private string[] keysBluePrints = new[]
        {"BluePrintArmor", "BluePrintDamage", "BluePrintFuel", "BluePrintEngine"};

    
    public int activeMan;

    /// <summary>
    /// Every reward listener added to a giver button, in the order added. A listener's index here
    /// is passed along with it so the exact delegate can be removed later.
    /// </summary>
    private  List<UnityAction> listAction = new List<UnityAction>();
    int _count;
    
    #region Exactor
    [Header("Mission Exactor")]
    public GameObject TaskGiver;
    #endregion

    
   
    /// <summary>
    /// Wires the fixed listeners once per object. The accept listener added here does not last:
    /// OnDisable removes all accept listeners, and OnEnableNew or ClickHandlerRewardClick binds a
    /// new one.
    /// </summary>
    private void Awake()
    {
        accept.onClick.AddListener(() => ClickedTaskGiver());
        transformLayout.onReward += RewardTaskGiverClicked;
        closeBtn.onClick.AddListener(() => CloseDialogWindow());
        closeBtnTab.onClick.AddListener(() => CloseDialogWindow());
        skipText.onClick.AddListener(() => isSkip = true);
    }

    /// <summary>
    /// Ф-ция закрывает диалоговое окно
    /// </summary>
    private void CloseDialogWindow()
    {
        // While the layout blocks public transforms the close is ignored entirely, so the back
        // action stays registered.
        if (transformLayout.BlockPublicTransform) return;
        // Stops the typing coroutine midway, so its closing steps do not run; the ActiveDialog
        // setter below makes accept interactable again.
        if (TextStart != null) StopCoroutine(TextStart);
        // Reads the getter, so the button sound plays only when the dialog window was actually
        // showing.
        if (ActiveDialog) MusicManager.SetButtonMusic();
        // Removes this method from the back-button stack, pairing with the RegisterAction made
        // when the dialog opened.
        MANInputBackManager.Instance.DestroyLast(CloseDialogWindow);
        // Goes through the setter, which hides the window, stops the dialog sound and restores the
        // Accept label where needed.
        ActiveDialog = false;

        transformLayout.SetToAll();
    }

    /// <summary>
    /// Handler for transformLayout.onChoosed, subscribed once by OnEnableNew. Only presses (reverse
    /// false) do anything. A giver index found in activatedTasks opens that level's dialog; any
    /// other index is taken as the daily-mission giver, with activatedTask left null.
    /// </summary>
    private void TaskGiverClicked(int index, bool reverse)
    {
        if (!reverse) // нажатие
        {
            // Find returns the first match or null; null is what selects the daily-mission branch
            // both here and later in ClickedTaskGiver.
            activatedTask = activatedTasks.Find(w => w.taskGiver == index);
            if (activatedTask != null)
            {
                // On the first mission dialog the tutorial pointer (the giver's last child) and
                // the tutorial overlays are hidden, and the flag is saved so they are not shown
                // again.
                if (!ProgressCokies.progressGame.TutorialSaloonMission)
                {
                    parentGO.GetChild(activatedTask.taskGiver).transform
                        .GetChild(parentGO.GetChild(activatedTask.taskGiver).transform.childCount - 1).gameObject.SetActive(false);
                    TutorialSaloonMission.SetActive(false);
                    ParentTutorial.SetActive(false);
                    ProgressCokies.progressGame.TutorialSaloonMission = true;
                }   
                // Set before the title: the setter fills the dialog text and prize slots for
                // activatedTask.
                ActiveDialog = true;
                MANInputBackManager.Instance.RegisterAction(CloseDialogWindow);
                // An empty localization result means no translation, so the raw mission key is
                // shown; the title reads as the map number, a dot, then the name.
                string namemis = SmartLocalization.MANLocalizationManager.Instance.GetWord(activatedTask.realNameMission);
                if(namemis == string.Empty)
                    namemis = activatedTask.realNameMission;
                missionName.text = string.Format("{0}. {1}", activatedTask.indexMapNumber, namemis);
            }
            else
            {
                ActiveDialog = true;
                MANInputBackManager.Instance.RegisterAction(CloseDialogWindow);
                // The daily mission cycles through listMission by day: with 5 missions, day 7
                // gives index 7 % 5 = 2. With an empty list the modulo divides by zero and throws.
                int countMission = ConfigLoader.UniqueMission.listMission.Count;
                int dayGame = ProgressCokies.gamesMission.dayMissionExactor;
                string namemis = SmartLocalization.MANLocalizationManager.Instance.GetWord(ConfigLoader.UniqueMission.GetUniqMissionDay(dayGame % countMission).NameMission);
                missionName.text = namemis != string.Empty
                    ? namemis
                    : ConfigLoader.UniqueMission.GetUniqMissionDay(dayGame % countMission).NameMission;
            }
        }
    }

    /// <summary>
    /// Handler for transformLayout.onReward. index is passed to TaskRelations.Task to fetch the
    /// task whose giver pointer gets hidden. The window is shown directly rather than through
    /// ActiveDialog, so none of the setter's text or prize filling runs here.
    /// </summary>
    private void RewardTaskGiverClicked(bool isScale, int index)
    {
       MANInputBackManager.Instance.RegisterAction(CloseDialogWindow);
       SCRTasksRelations.TaskItem activatedtask = ConfigLoader.TaskRelations.Task(index);
       // First prize tap only: the reward tutorial overlay and the giver's pointer are hidden and
       // the flag is saved.
       if (!ProgressCokies.progressGame.TutorialSaloonReward)
       {
           TutorialSaloonReward.SetActive(false);
           ParentTutorial.SetActive(false);
           parentGO.GetChild(activatedtask.taskGiver).transform. GetChild(parentGO.GetChild(activatedtask.taskGiver).transform.childCount-1).gameObject.SetActive(false);
           ProgressCokies.progressGame.TutorialSaloonReward = true;
       }
       dialogWindow.SetActive(true);
    }
    
    /// <summary>
    /// Accept handler bound by OnEnableNew. With a regular task chosen it opens the level and moves
    /// to its map briefing. Otherwise it advances the daily mission through three stages: accept
    /// it, send the player to collect, or hand out the prize once enough blueprints are held.
    /// </summary>
    private void ClickedTaskGiver()
    {
        if (activatedTask != null)
        {
            // All of these changes run in the callback passed to Transition, not at the tap
            // itself.
            MANGameManager.Transition(() =>
            {
                ActiveDialog = false;
                // Marking the level open also hides the giver's child 0 marker the next time
                // SetTaskGiver runs.
                ProgressCokies.levels.GetLevelByID(activatedTask.id).isOpen = true;
                MusicManager.SetDisableSaloonNoise();
                MusicManager.StopTextDial();
                LogicCrossMenu.Instance.SetBriefing(activatedTask.id);
                // Without a Map reference the level and briefing are still set, but the screen
                // stays on the saloon.
                if (Map == null) return;
                MANGameManager.StateChange(MANGameManager.eStates.Map);
                GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Map);
                GUIUpperPanel.Instance.typePanel = GUIUpperPanel.eTypePanel.Map;
                LogicCrossMenu.Enters.Push(GUIUpperPanel.eTypePanel.Map);
                Map.SetActive(true);
                gameObject.SetActive(false);
            });
        }
        else
        {
            // Mission and required blueprint come from the day-based index and the
            // indexCoefExactor chosen by SetDayUniqueMission, so that choice must already be
            // saved.
            int countMission = ConfigLoader.UniqueMission.listMission.Count;
            SCRListUnicMission mission = ConfigLoader.UniqueMission.listMission[ProgressCokies.gamesMission.dayMissionExactor % countMission];
            string bl = mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].BluePrintNeed;
            int valueNeed = mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed;
            // isUseExactor means the player already accepted the daily mission on an earlier tap.
            if (ProgressCokies.gamesMission.isUseExactor)
            {
                // Not enough collected yet: MyValues is the progress on the Exactor daily mission
                // and valueNeed is the target.
                if (
                    ProgressCokies.gamesMission.GetMission(
                        SCRDailyMission.eTypeTask.Exactor).MyValues < valueNeed)
                {
                    // The map trip happens only when some open level still has the needed
                    // blueprint among its remaining rewards; otherwise the dialog just closes.
                    if (IsFindBluePrintInReward(bl))
                    {
                        MANGameManager.Transition(() =>
                        {
                            // The needed blueprint key is handed to MissionLoadMultiTasks.findBl
                            // before the switch to the map.
                            MissionLoadMultiTasks.findBl = bl;
                                MANGameManager.StateChange(MANGameManager.eStates.Map);
                                GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Map);
                                GUIUpperPanel.Instance.typePanel = GUIUpperPanel.eTypePanel.Map;
                                MusicManager.SetDisableSaloonNoise();
                                Map.SetActive(true);
                                LogicCrossMenu.Enters.Push(GUIUpperPanel.eTypePanel.Map);
                                Debug.Log("To map from mission blueprint");
                                gameObject.SetActive(false);
                            });
                    }
                    else
                    {
                        CloseDialogWindow();
                    }
                }
                else
                {
                    // Read before dayMissionExactor advances, for the analytics label.
                    int indexchos = ProgressCokies.gamesMission.indexCoefExactor;
                    ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor).isComplete = true;
                    // Advancing the day moves the next visit on to the next mission in
                    // listMission.
                    ProgressCokies.gamesMission.dayMissionExactor++;
                    GettingReward(mission.WinPrize);
                    // Logged after the increment, so finishing on day 4 with need index 1 sends
                    // give_blueprint_day_5_1.
                    Lorvizo.Analytics.AnalyticsManager.Log_Event("level_win", $"give_blueprint_day_{ProgressCokies.gamesMission.dayMissionExactor}_{indexchos}");
                    // Hides the daily giver at once; SetTaskGiver skips it while the mission stays
                    // marked complete.
                    TaskGiver.gameObject.SetActive(false);
                    
                    CloseDialogWindow();
                }                
            }
            else
            {
                // The first tap accepts the mission: the label swaps from Continue to Accept, and
                // fbcomplete shows current progress against the target.
                ProgressCokies.gamesMission.isUseExactor = true;
               
                ContinueTxt.gameObject.SetActive(false);
                AcceptTxt.gameObject.SetActive(true);
                ProgressCokies.GameMission.GameMissionItem m = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);
                fbcomplete.InitBluePrints(m.MyValues, mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed, 
                    mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].BluePrintNeed);
            }
        }
            
    }

    /// <summary>
    /// Chooses which need of today's mission is used. For each of the four keys it counts the
    /// blueprints still offered by open levels, then takes the first need whose count reaches
    /// valueNeed. Example: needs Armor 3 then Damage 1, with 2 armor and 1 damage available, skip
    /// the first and pick index 1. If no need qualifies, ExactorisInit stays false and the daily
    /// giver stays hidden.
    /// </summary>
    private void SetDayUniqueMission()
    {
        List< StructBluePrints> list_bl = new List<StructBluePrints>();

        for (int i = 0; i < keysBluePrints.Length; i++)
        {
            list_bl.Add(new StructBluePrints(keysBluePrints[i], 0));
        }

        for (int i = 0; i < list_bl.Count; i++)
        {
            // Both lists follow the order of keysBluePrints, so index i refers to the same key in
            // each.
            list_bl[i].count += MapBluePrint(keysBluePrints[i]);
        }
        int countMission = ConfigLoader.UniqueMission.listMission.Count;
        
        SCRListUnicMission missionday = ConfigLoader.UniqueMission.listMission[ProgressCokies.gamesMission.dayMissionExactor % countMission];
        for (int i = 0; i < missionday.needElements.Count; i++)
        {
            // Matching is by exact key string, so each need must name one of the four keys.
            StructBluePrints needBluePrints = list_bl.Find(w => w.namebl == missionday.needElements[i].BluePrintNeed);
            if (needBluePrints.count >= missionday.needElements[i].valueNeed)
            {
                ProgressCokies.gamesMission.ExactorisInit = true;
                ProgressCokies.gamesMission.indexCoefExactor = i;
                // break keeps the first qualifying need; later needs are not considered.
                break;
            }
        }
    }
    
    /// <summary>
    /// Grants the daily mission's WinPrize. For each reward, when GetTypes returns true, the key
    /// and amount it wrote replace TypeReward and Suma. Types that match no case are skipped with
    /// nothing granted. The upper-panel animation plays once, after all rewards, with the collected
    /// entries.
    /// </summary>
    private void GettingReward(List<Reward> reward)
    {
        List<GUIShopPanel.UpAnimation> animationUp = new List<GUIShopPanel.UpAnimation>();
        bool res = false;
        int value = 0;
        string bl = string.Empty;
        for (int i = 0; i < reward.Count; i++)
        {
            
            res = ConfigLoader.SubstituteBlueprint.GetTypes(reward[i].TypeReward,ref bl, ref value);
            // bl and value are shared across iterations but are read only when this iteration's
            // GetTypes returned true.
            switch (res ? bl : reward[i].TypeReward)
            {
                case "Money":
                    ProgressCokies.shop.SetMoney(res ? value : reward[i].Suma, "For task: uniq mission ", "Saloon");
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Coins, res ? value : reward[i].Suma));
                    break;
                case "Prem":
                    ProgressCokies.shop.AddPremMoney(res ? value : reward[i].Suma, "For task: uniq mission ", "Saloon");
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, res ? value : reward[i].Suma));
                    break;
                case "Fuel":
                    // Fuel is added to the save and also reported through DPPrices with the same
                    // amount.
                    ProgressCokies.progressGame.CountFuel += res ? value : reward[i].Suma;   
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Fuel, res ? value : reward[i].Suma));
                    DPPrices.AddFuelPack(res ? value : reward[i].Suma,"For task: uniq mission ", "Saloon");
                    break;
                case "BluePrintArmor":
                    ProgressCokies.shop.bluePrintArmor +=res ? value : reward[i].Suma;
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlArror, res ? value : reward[i].Suma));
                    break;
                case "BluePrintDamage":
                    ProgressCokies.shop.bluePrintDamage += res ? value : reward[i].Suma;
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlDamege, res ? value : reward[i].Suma));
                    break;
                case "BluePrintFuel":
                    ProgressCokies.shop.bluePrintFuel +=res ? value : reward[i].Suma;
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlFuel, res ? value : reward[i].Suma));
                    break;
                case "BluePrintEngine":
                    ProgressCokies.shop.bluePrintSpeed += res ? value : reward[i].Suma;
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlEngine, res ? value : reward[i].Suma));
                    break;
                // The car blueprint cases add the amount to that car, then add the car's new total
                // to showPrint, and CheckGarage may start the trip to the garage. Example: a car
                // with 1 blueprint gaining 2 ends at 3, and its showPrint rises by 3.
                case "BluePrint":
                    DPPrices.BluePrint(2, res ? value : reward[i].Suma,"For task: uniq mission ", "Saloon");
                    ProgressCokies.shop.cars[1].BluePrint +=res ? value : reward[i].Suma;
                    ProgressCokies.shop.cars[1].showPrint += ProgressCokies.shop.cars[1].BluePrint;
                    CheckGarage(true, 1);
                    break;
                case "BluePrintCar3":
                    DPPrices.BluePrint(3, res ? value : reward[i].Suma,"For task: uniq mission ", "Saloon");
                    ProgressCokies.shop.cars[2].BluePrint +=res ? value : reward[i].Suma;
                    ProgressCokies.shop.cars[2].showPrint += ProgressCokies.shop.cars[2].BluePrint;
                    CheckGarage(true, 2);
                    break;
                case "PremCar":
                    ProgressCokies.shop.cars[3].BluePrint += res ? value : reward[i].Suma;
                    ProgressCokies.shop.cars[3].showPrint += ProgressCokies.shop.cars[3].BluePrint;
                    CheckGarage(true, 3);
                    break;
                case "BluePrintCar4":
                    DPPrices.BluePrint(4, res ? value : reward[i].Suma, "For task: uniq mission ", "Saloon");
                    ProgressCokies.shop.cars[4].BluePrint += res ? value : reward[i].Suma;
                    ProgressCokies.shop.cars[4].showPrint += ProgressCokies.shop.cars[4].BluePrint;
                    CheckGarage(true, 4);
                    break;
            }
        }
        GUIUpperPanel.Instance._shopPanelAnimationUpPlay(animationUp);
    }
    
    /// <summary>
    /// Adds setvalue to the saved counter for one stat blueprint; BluePrintEngine feeds
    /// bluePrintSpeed, and any other key is ignored.
    /// </summary>
    private void SetMyBluePrints(string key, int setvalue)
    {
            switch (key)
            {
                case "BluePrintArmor":
                    ProgressCokies.shop.bluePrintArmor += setvalue;
                    break;
                case "BluePrintDamage":
                    ProgressCokies.shop.bluePrintDamage += setvalue;
                    break;
                case "BluePrintFuel":
                    ProgressCokies.shop.bluePrintFuel += setvalue;
                    break;
                case "BluePrintEngine":
                    ProgressCokies.shop.bluePrintSpeed += setvalue;
                    break;
            }
    }
    
    /// <summary>
    /// Ф-ция переходит к выбору ally
    /// </summary>
	private void ClickHandlerGunner()
    {
        // Swaps to the ally selection and points the upper back button at ClickHandlerBackToSalon;
        // RemoveAllListeners runs first, so the back button keeps a single handler.
        MANGameManager.Transition(() =>
        {
            FirstWindow.SetActive(false);
            SelectedWindow.SetActive(true);
            GUIUpperPanel.Instance.backButton.onClick.RemoveAllListeners();
            GUIUpperPanel.Instance.backButton.onClick.AddListener(() => ClickHandlerBackToSalon());
        });
    }

    /// <summary>
    /// Ф-ция возвращает из выбора ally к выбору бармена
    /// </summary>
    public void ClickHandlerBackToSalon()
    {
        // Reverse of the gunner step: the back button now leads to GoHome and the first window
        // shows again.
        MANGameManager.Transition(() =>
        {
            GUIUpperPanel.Instance.backButton.onClick.RemoveAllListeners();
            GUIUpperPanel.Instance.backButton.onClick.AddListener(() => GoHome());
            SelectedWindow.SetActive(false);
            FirstWindow.SetActive(true);
        });
    }

    /// <summary>
    /// Rebuilds the givers. Pending prizes take priority: while any exist, the regular and daily
    /// givers stay hidden, and accept has no listener until a prize giver is tapped. Otherwise
    /// accept is rebound to ClickedTaskGiver and SetTaskGiver lays out the mission givers.
    /// </summary>
    private void OnEnableNew()
    {
        closing = false;
        if (!SetRewardInMission())
        {
            // delegateActive makes onChoosed get TaskGiverClicked only once for the object's life,
            // since each enable runs this code; the handler is never unsubscribed.
            if (!delegateActive)
            {
                delegateActive = true;
                transformLayout.onChoosed += TaskGiverClicked;   
                   
            }
            AcceptTxt.gameObject.SetActive(true);
            RewardTxt.gameObject.SetActive(false);
            // RemoveAllListeners drops the prize handler that an earlier reward dialog may have
            // bound.
            accept.onClick.RemoveAllListeners();
            accept.onClick.AddListener(() => ClickedTaskGiver());
            SetTaskGiver();
            transformLayout.SetTransforms();
        }
        
    }

    /// <summary>
    /// Called by Unity on each activation. allTask must be cached before OnEnableNew runs, because
    /// SetRewardInMission reads it.
    /// </summary>
    private void OnEnable()
    {
        MusicManager.OnSaloonOpenDoor();
        MusicManager.SetNoiseSaloon();
        MusicManager.SaloonMusicBack();
        allTask = ConfigLoader.TaskRelations.tasks;
        // Paired with the unsubscribe in OnDisable, so the daily giver's ready marker is refreshed
        // whenever the shop panel closes.
        GUIUpperPanel.Instance._newShopPanel.OnClose += UpdateExcactor;
        if (LogicCrossMenu.Instance.IsTutorial)
        {
            SaloonMan.ShowTutorialSaloon = true;
            GUIUpperPanel.Instance.DisableButton();
            MANInputBackManager.Instance.DestroyAll();
        }

        OnEnableNew();
        MANGameManager.StateChange(MANGameManager.eStates.Saloon);
    }

    /// <summary>
    /// Shows only the givers of won levels whose saloon prize is not yet taken. Each gets a click
    /// handler carrying its giver index, task id and listener position, and its child 1 is shown as
    /// the prize marker. Returns true when at least one such giver exists.
    /// </summary>
    private bool SetRewardInMission()
    {
       
        BlockReward = false;
        // All givers start hidden, so a giver stays hidden unless a pending prize turns it on.
        for (int i = 0; i< parentGO.childCount; i++)
            parentGO.GetChild(i).gameObject.SetActive(false);

        ProgressCokies.Levels.LevelsItem lvi = null;
        for (int i = 0; i < allTask.Length; i++)
        {

            lvi = ProgressCokies.levels.GetLevelByID(allTask[i].id);
            if (lvi.winRewardSalon && !lvi.tookThePrize)
            {
                parentGO.transform.GetChild(allTask[i].taskGiver).gameObject.SetActive(true);
                AcceptTxt.gameObject.SetActive(false);
                RewardTxt.gameObject.SetActive(true);
                int index = allTask[i].taskGiver;
                int id = allTask[i].id;
                // The listener's position in listAction lets the reward handler remove this exact
                // delegate later. listAction only ever grows, so stored positions stay valid. A
                // giver keeps one reward listener: the one an earlier pass added is removed.
                int positionAction = listAction.Count;
                var ev = new UnityAction(() => ClickHandlerRewardClick(index, id, positionAction));
                foreach (UnityAction action in listAction)
                    parentGO.transform.GetChild(allTask[i].taskGiver).GetComponent<Button>().onClick.RemoveListener(action);
                listAction.Add(ev);
                parentGO.transform.GetChild(allTask[i].taskGiver).GetComponent<Button>().onClick.AddListener(ev);
                // Every child is hidden before child 1 is turned on, which clears the mission
                // marker and tutorial pointer left by an earlier pass.
                for (int j = 0; j < parentGO.transform.GetChild(allTask[i].taskGiver).childCount; j++)
                {
                    parentGO.transform.GetChild(allTask[i].taskGiver).GetChild(j).gameObject.SetActive(false);
                }   
                
                parentGO.transform.GetChild(allTask[i].taskGiver).GetChild(1).gameObject.SetActive(true);

                BlockReward = true;
                // The reward tutorial shows only until its flag is saved and only while at most
                // one level is won; the pointer is the giver's last child.
                if (!ProgressCokies.progressGame.TutorialSaloonReward && ProgressCokies.levels.CountWonLevels <= 1)
                {
                    ParentTutorial.SetActive(true);
                    TutorialSaloonReward.SetActive(true);
                    parentGO.GetChild(allTask[i].taskGiver).transform
                        .GetChild(parentGO.GetChild(allTask[i].taskGiver).transform.childCount - 1).gameObject.SetActive(true);
                }
            }
        }

        return BlockReward;
    }


    /// <summary>
    /// Ф-ция открывает активированное награждающее диалоговое окно
    /// </summary>
    private void ClickHandlerRewardClick(int index, int id, int position)
    {

        // While a prize dialog is open, further taps on prize givers are ignored.
        if (!ActiveDialog_)
        {
            ActiveDialog_ = true;
            // The title uses the same fallback as regular missions: an empty translation shows the
            // raw key.
            SCRTasksRelations.TaskItem activatedtask = ConfigLoader.TaskRelations.Task(id);
            string namemis = SmartLocalization.MANLocalizationManager.Instance.GetWord(activatedtask.realNameMission);
            if(namemis == string.Empty)
                namemis = activatedtask.realNameMission; 
            missionName.text = string.Format("{0}. {1}", activatedtask.indexMapNumber, namemis);

            // childCount-1 leaves the last child of dialogPack untouched, matching the
            // ActiveDialog setter, which also picks bubbles only from the other children.
            for (int i = 0; i < dialogPack.transform.childCount-1; i++)
            {
                dialogPack.transform.GetChild(i).gameObject.SetActive(false);
            }
            
            for (int i = 0; i < ListDialog.Count; i++)
            {
                ListDialog[i].SetActive(false);
            }
            AcceptTxt.gameObject.SetActive(false);

            dialogWindow.SetActive(true);
            // Random.Range with ints excludes the upper bound, so every entry of ListDialog can be
            // chosen; with 3 entries the result is 0, 1 or 2.
            int ranIndx = Random.Range(0, ListDialog.Count);
            ListDialog[ranIndx].SetActive(true);
            // Unlike the title, the reward dialog text has no fallback to its key.
            string _revieceTxt = SmartLocalization.MANLocalizationManager.Instance.GetWord(activatedtask.rewardDialog);
            // Kept in TextStart so CloseDialogWindow can stop it.
            TextStart = Texts(ListDialog[ranIndx].GetComponent<Text>(), _revieceTxt);
            StartCoroutine(TextStart);
            if (PrizeZone != null)
            {
                // PrizeZone and TextReward are walked in parallel, so TextReward needs at least as
                // many children as PrizeZone, and both need one slot per reward.
                for (int i = 0; i < PrizeZone.transform.childCount; i++)
                {
                    PrizeZone.transform.GetChild(i).gameObject.SetActive(false);
                    TextReward.transform.GetChild(i).gameObject.SetActive(false);
                }

                List<Reward> taskItems = new List<Reward>(activatedtask.rewardInSalon);
                string nameblprint = string.Empty;
                int valuePrint = 0;
                string itemblprint = string.Empty;
                bool res = false;
                for (int i = 0; i < taskItems.Count; i++)
                {
                    nameblprint = taskItems[i].TypeReward;
                    res = ConfigLoader.SubstituteBlueprint.GetTypes(nameblprint, ref itemblprint, ref valuePrint);    
                    PrizeZone.transform.GetChild(i).GetChild(0).GetComponent<RawImage>().texture =
                        ConfigLoader.TypeReward.FindReward(res ? itemblprint : taskItems[i].TypeReward).Image;
                    // Shows the amount GetTypes wrote when it returns true, else the reward's
                    // Suma, with a plus sign, for example +50.
                    TextReward.transform.GetChild(i).GetComponent<Text>().text = "+"+(res ?  valuePrint.ToString() : taskItems[i].Suma.ToString());
                    PrizeZone.transform.GetChild(i).gameObject.SetActive(true);
                    TextReward.transform.GetChild(i).gameObject.SetActive(true);
                }

               
            }

            accept.onClick.RemoveAllListeners();
            // id and position are captured, so the accept press grants this task's prize and
            // removes this giver's listener.
            accept.onClick.AddListener(() => ClickHandlerRewardInMission(id, position));
        }

    }

    /// <summary>
    /// Accept handler for a prize. It grants each of the task's rewards using the same substitution
    /// as GettingReward, marks the prize taken, closes the dialog and removes the giver's listener.
    /// It then re-runs OnEnableNew, which shows the next pending prize or the mission givers.
    /// </summary>
    private void ClickHandlerRewardInMission(int id, int positionAction)
    {
        MusicManager.SoundRewardInSaloon();
        for (int i = 0; i < ListDialog.Count; i++)
        {
            ListDialog[i].gameObject.SetActive(false);
        }
        List<GUIShopPanel.UpAnimation> animationUp = new List<GUIShopPanel.UpAnimation>();
        SCRTasksRelations.TaskItem activatedtask = ConfigLoader.TaskRelations.Task(id);
        List<Reward> taskItems = new List<Reward>(activatedtask.rewardInSalon);
        bool res = false;
        int value = 0;
        string bl = string.Empty;
        for (int i = 0; i < taskItems.Count; i++)
        {
            
            res = ConfigLoader.SubstituteBlueprint.GetTypes(taskItems[i].TypeReward,ref bl, ref value);
            switch (res ? bl : taskItems[i].TypeReward)
            {
                case "Money":
                    ProgressCokies.shop.SetMoney(res ? value : taskItems[i].Suma, "For task: " + activatedtask.name, "Saloon");
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Coins, res ? value : taskItems[i].Suma));
                    break;
                case "Prem":
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, res ? value : taskItems[i].Suma));
                    ProgressCokies.shop.AddPremMoney( res ? value : taskItems[i].Suma, "For task: " + activatedtask.name, "Saloon");
                    break;
                case "Fuel":
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Fuel, res ? value : taskItems[i].Suma));
                    ProgressCokies.progressGame.CountFuel += res ? value : taskItems[i].Suma;
                    DPPrices.AddFuelPack(res ? value : taskItems[i].Suma,"For task: " + activatedtask.name,  "Saloon");
                    break;
                case "BluePrintArmor":
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlArror, res ? value : taskItems[i].Suma));
                    ProgressCokies.shop.bluePrintArmor += res ? value : taskItems[i].Suma;    
                    break;
                case "BluePrintDamage":
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlDamege, res ? value : taskItems[i].Suma));
                    ProgressCokies.shop.bluePrintDamage += res ? value : taskItems[i].Suma;   
                    break;
                case "BluePrintFuel":
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlFuel, res ? value : taskItems[i].Suma));
                    ProgressCokies.shop.bluePrintFuel += res ? value : taskItems[i].Suma;
                    break;
                case "BluePrintEngine":
                    animationUp.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlEngine, res ? value : taskItems[i].Suma));
                    ProgressCokies.shop.bluePrintSpeed += res ? value : taskItems[i].Suma;
                    break;
                // Car blueprints go through GainBlueprints, which adds no upper-panel animation
                // entry and makes no DPPrices call, unlike the car cases in GettingReward.
                case "BluePrint":
                    GainBlueprints(1, res, value, taskItems[i]);
                    break;
                case "BluePrintCar3":
                    GainBlueprints(2, res, value, taskItems[i]);
                    break;
                case "PremCar":
                    GainBlueprints(3, res, value, taskItems[i]);
                    break;
                case "BluePrintCar4":
                    GainBlueprints(4, res, value, taskItems[i]);
                    break;
            }
        }
        // Setting tookThePrize drops this task from the next SetRewardInMission scan.
        ProgressCokies.levels.GetLevelByID(id).tookThePrize = true;
        GUIUpperPanel.Instance.SpecialButton = ConfigLoader.ShowMegapacksLevels.GetActiveUpperMarker();
        dialogWindow.SetActive(false);
        // The closed dialog's back action, registered when its giver was tapped, goes with it.
        MANInputBackManager.Instance.DestroyLast(CloseDialogWindow);
        // positionAction indexes listAction, which holds the delegate added in SetRewardInMission.
        // It leaves whichever giver holds it, wherever the layout has moved that giver.
        for (int i = 0; i < parentGO.childCount; i++)
            parentGO.GetChild(i).GetComponent<Button>().onClick.RemoveListener(listAction[positionAction]);
        // Cleared here so the next prize giver can open its dialog.
        ActiveDialog_ = false;
        transformLayout.SetToAllInstantly();
        
        GUIUpperPanel.Instance._shopPanelAnimationUpPlay(animationUp);
        typeAnim = GUIShopPanel.eTypePanel.None;
        // Re-scans after the prize is saved: with no prizes left, the regular givers and the
        // ClickedTaskGiver handler come back.
        OnEnableNew();
        // The first time armor blueprints reach 2 or more, the player is sent to the garage with
        // the upgrade tutorial; the saved flag prevents a repeat.
        if (!ProgressCokies.progressGame.showFirstGarage && ProgressCokies.shop.bluePrintArmor >= 2)
        {
            ProgressCokies.progressGame.showFirstGarage = true;
            GUIGarageModel.ShowTutorial = GUIDataTutorial.eTypeTurorial.upgradeCar;
            // Started on LogicCrossMenu rather than on this object, so the delayed scene load
            // still runs if the saloon is deactivated in the meantime.
            LogicCrossMenu.Instance.StartCoroutine(ToGarage());
        }
    }

    /// <summary>
    /// Shared car-blueprint grant for prizes: it adds the amount, adds the car's resulting total to
    /// showPrint, and lets CheckGarage decide on a garage trip.
    /// </summary>
    private void GainBlueprints(int car, bool res, int value, Reward reward)
    {
        int valueBp = res ? value : reward.Suma;
        ProgressCokies.shop.cars[car].BluePrint += valueBp;
        ProgressCokies.shop.cars[car].showPrint += ProgressCokies.shop.cars[car].BluePrint;
        CheckGarage(true, car);
    }

    /// <summary>
    /// Waits about half a second of unscaled time, checked once per frame at end of frame, so the
    /// time scale does not stretch the wait; then it leaves the saloon for the garage scene.
    /// </summary>
    private IEnumerator ToGarage()
    {
        float currectTime = 0;
        float maxTime = 0.5f;
        while (currectTime < maxTime)
        {
            currectTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        MusicManager.SetDisableSaloonNoise();
        MANGameManager.StateChange(MANGameManager.eStates.Garage);
        MANGameManager.LoadScene(MANGameManager.eScenes.GarageScene);
    }

    /// <summary>
    /// Starts the garage trip for car i when that car's bluePrintShow is not 0, except for car 1
    /// while it has fewer than 2 blueprints. For car 1 with exactly 2 and the collect tutorial
    /// unseen, it also sets that tutorial once. Car 0 never sets LoadToCar.
    /// </summary>
    private void CheckGarage(bool instantly = false, int i = 0)
    {   
        int bluePrintShow = ProgressCokies.shop.cars[i].bluePrintShow;
        bool isok = ProgressCokies.shop.cars[i].BluePrint >=
                    ConfigLoader.CarUpgrade.Cars[i].CountBluePrint && bluePrintShow != 0;
        // Example: car 1 with 1 blueprint is closedzero and stays in the saloon; with 2 it goes,
        // and while the collect flag is unset it also gets the collect tutorial.
        bool closedzero = (i == 1 && ProgressCokies.shop.cars[i].BluePrint < 2);
        bool tuturial = i == 1 && ProgressCokies.shop.cars[i].BluePrint == 2 &&
                        !ProgressCokies.progressGame.showCollectCar;
        if (!closedzero && bluePrintShow != 0)
        {
            if (i != 0)
                GUIGarageModel.LoadToCar = i;
            if (tuturial)
            {
                ProgressCokies.progressGame.showCollectCar = true;
                GUIGarageModel.ShowTutorial = GUIDataTutorial.eTypeTurorial.collectCar;
            }
            LogicCrossMenu.Instance.StartCoroutine(ToGarage());
        }
    }

    /// <summary>
    /// Метод включающий биография бойца
    /// </summary>
    private void SetTaskGiver()
    {
        // Rebuilt on every call; TaskGiverClicked relies on this list matching the givers shown.
        activatedTasks.Clear();
        // This local shadows the allTask field and is read fresh from ConfigLoader.
        SCRTasksRelations.TaskItem[] allTask = ConfigLoader.TaskRelations.tasks;
        
        for (int i = 0; i < parentGO.childCount; i++)
            parentGO.GetChild(i).gameObject.SetActive(false);

        bool activeTask = false;

        for (int i = 0; i < allTask.Length; i++)
        {
            if (ProgressCokies.levels.GetLevelByID(allTask[i].id).activatedLevel)
            {
                activatedTasks.Add(allTask[i]);
                parentGO.GetChild(allTask[i].taskGiver).gameObject.SetActive(true);
                for (int j = 0; j < parentGO.GetChild(allTask[i].taskGiver).childCount; j++)
                {
                    parentGO.GetChild(allTask[i].taskGiver).GetChild(j).gameObject.SetActive(false);
                }
                // Child 0 is the new-mission marker; it stays visible only while the level is not
                // yet open, and ClickedTaskGiver is what opens the level.
                parentGO.GetChild(allTask[i].taskGiver).GetChild(0).gameObject.SetActive(true);

                if (ProgressCokies.levels.GetLevelByID(allTask[i].id).isOpen)
                {
                    parentGO.GetChild(allTask[i].taskGiver).GetChild(0).gameObject.SetActive(false);
                }
                
                // activeTask limits the mission tutorial pointer to the first activated giver in
                // task order.
                if (!ProgressCokies.progressGame.TutorialSaloonMission &&
                    ProgressCokies.levels.CountWonLevels <= 1 && !activeTask)
                {
                    activeTask = true;
                    ParentTutorial.SetActive(true);
                    parentGO.GetChild(allTask[i].taskGiver).GetChild(
                        parentGO.GetChild(allTask[i].taskGiver).transform.childCount - 1).gameObject.SetActive(true);
                    TutorialSaloonMission.SetActive(true);
                }
            }
        }
        
        // The daily giver needs all of these: enough game days, the unlocking level open but not
        // itself activated, and today's mission not complete.
        ProgressCokies.Levels.LevelsItem lvl = ProgressCokies.levels.GetLevelByID(ConfigLoader.UniqueMission.indexOpenLevel);
        ProgressCokies.GameMission.GameMissionItem gameMissionItem = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);
        
        if (ConfigLoader.UniqueMission.countOpenMissionDay <= ProgressCokies.gamesMission.gameDays &&
            lvl.isOpen && !lvl.activatedLevel && !gameMissionItem.isComplete)

        {
            // A need is chosen only while ExactorisInit is false, so a saved choice is reused on
            // later visits.
            if (!ProgressCokies.gamesMission.ExactorisInit)
            {
                SetDayUniqueMission();
            }
            int countMission = ConfigLoader.UniqueMission.listMission.Count;

            // The giver shows only while car 3 has fewer blueprints than its upgrade config
            // requires.
            if (ProgressCokies.gamesMission.ExactorisInit &&
                ProgressCokies.shop.cars[3].BluePrint <
                ConfigLoader.CarUpgrade.Cars[3].CountBluePrint)
            {
                SCRListUnicMission mission = ConfigLoader.UniqueMission.listMission[ProgressCokies.gamesMission.dayMissionExactor % countMission];
                TaskGiver.gameObject.SetActive(true);
                int indexCoef = ProgressCokies.gamesMission.indexCoefExactor;
                // Child 0 marks a mission not yet accepted; child 1 marks an accepted one whose
                // progress has reached the target, for example 3 collected of 3 needed.
                TaskGiver.transform.GetChild(0).gameObject.SetActive(
                    !ProgressCokies.gamesMission.isUseExactor);
                TaskGiver.transform.GetChild(1).gameObject.SetActive(ProgressCokies.gamesMission.isUseExactor && 
                                                                     !(gameMissionItem.MyValues < mission.needElements[indexCoef].valueNeed));
            }
        }
        // Lays out the givers after their visibility is set.
        transformLayout.SetTransforms();
    }


    /// <summary>
    /// Resets the screen for the next visit: the back action is removed, the ally window closed,
    /// the dialog hidden, accept stripped of listeners and the layout snapped back; it also drops
    /// the shop-close subscription.
    /// </summary>
    private void OnDisable()
    {
        MANInputBackManager.Instance.DestroyLast(CloseDialogWindow);
        SelectedWindow.SetActive(false);
        FirstWindow.SetActive(true);
        ActiveDialog = false;
	    accept.onClick.RemoveAllListeners();
        transformLayout.SetToAllInstantly();
        GUIUpperPanel.Instance._newShopPanel.OnClose -= UpdateExcactor;
    }

    /// <summary>
    /// Shop-close handler that recomputes the ready marker on the daily giver, since blueprint
    /// progress may have changed. It does nothing unless the mission is accepted and not complete.
    /// </summary>
    private void UpdateExcactor()
    {
        ProgressCokies.GameMission.GameMissionItem gameMissionItem = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);

        if (ProgressCokies.gamesMission.isUseExactor && 
            !ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor).isComplete)
        {
            int indexCoef = ProgressCokies.gamesMission.indexCoefExactor;
            int countMission = ConfigLoader.UniqueMission.listMission.Count;
            SCRListUnicMission mission =
                ConfigLoader.UniqueMission.listMission[ProgressCokies.gamesMission.dayMissionExactor % countMission];
            TaskGiver.transform.GetChild(1).gameObject.SetActive(
                ProgressCokies.gamesMission.isUseExactor &&
                !(gameMissionItem.MyValues < mission.needElements[indexCoef].valueNeed));
        }
    }
    #region Properties
    
    /// <summary>
    /// The getter reports whether dialogWindow is active. The setter opens or closes the shared
    /// dialog and, when opening, builds it for activatedTask, or for today's daily mission when
    /// activatedTask is null.
    /// </summary>
    private bool ActiveDialog
    {
        get
        {
            return dialogWindow.activeSelf;
        }
        set
        {
            ActiveDialog_ = value;
            // Every open or close makes accept interactable, stops the dialog sound and sets
            // fbcomplete.Active to false; Texts then greys accept out again while it types.
            accept.interactable = true;
            dialogWindow.SetActive(value);
            MusicManager.StopTextDial();
            fbcomplete.Active = false;
            if (value)
            {
                if (activatedTask != null)
                {
                    fbcomplete.Init(activatedTask.id);
                    
                    ProgressCokies.Levels.LevelsItem lvl = ProgressCokies.levels.GetLevelByID(activatedTask.id);
                    // For theft and rescue tasks on an open level whose rewardBluePrint is at most
                    // 3, Continue replaces Accept.
                    if ((activatedTask.task == MANTaskManager.eTypeTask.TheftAuto ||
                         activatedTask.task == MANTaskManager.eTypeTask.RescueFriend) &&
                        lvl.isOpen && lvl.rewardBluePrint <= 3)
                    {
                        
                        AcceptTxt.gameObject.SetActive(false);
                        ContinueTxt.gameObject.SetActive(true);
                        
                    }
                    

                    // The bubble is picked from every child of dialogPack except the last: with 4
                    // children, Random.Range(0, 3) yields 0 to 2, and exactly one of those three
                    // is shown.
                    int ranInd = Random.Range(0, dialogPack.childCount - 1);
                    for (int i = 0; i < dialogPack.childCount - 1; i++)
                    {
                        dialogPack.GetChild(i).gameObject.SetActive(i == ranInd);
                    }
                    
                    string dialTask = string.Empty;
                    // No fallback here: if the dialog key has no translation, the result of
                    // GetWord is typed as it is.
                    dialTask = SmartLocalization.MANLocalizationManager.Instance.GetWord(activatedTask.dialog);
                    TextStart = Texts(dialogPack.GetChild(ranInd).GetComponent<Text>(), dialTask);
                   StartCoroutine(TextStart);
                    // Prize slots are cleared first, so slots beyond this task's reward count stay
                    // hidden.
                    for (int i = 0; i < PrizeZone.transform.childCount; i++)
                    {
                        PrizeZone.transform.GetChild(i).gameObject.SetActive(false);
                        TextReward.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    List<Reward> taskItems = new List<Reward>(activatedTask.rewardInSalon);
                   bool res = false;
                   int val = 0;
                   string bl = string.Empty;
                    for (int i = 0; i < taskItems.Count; i++)
                    {
                        
                        res = ConfigLoader.SubstituteBlueprint.GetTypes(taskItems[i].TypeReward,ref bl, ref val);
                        
                        PrizeZone.transform.GetChild(i).GetChild(0).GetComponent<RawImage>().texture =
                            ConfigLoader.TypeReward.FindReward(res ? bl : taskItems[i].TypeReward).Image;
                        TextReward.transform.GetChild(i).GetComponent<Text>().text = "+"+(res ? val.ToString() : taskItems[i].Suma.ToString());
                        PrizeZone.transform.GetChild(i).gameObject.SetActive(true);
                        TextReward.transform.GetChild(i).gameObject.SetActive(true);
                    }
                }
                else
                {
                    
                    int ranInd = Random.Range(0, dialogPack.childCount - 1);
                    for (int i = 0; i < dialogPack.childCount - 1; i++)
                    {
                        dialogPack.GetChild(i).gameObject.SetActive(i == ranInd);
                    }
                    int countMission = ConfigLoader.UniqueMission.listMission.Count;
                    // Uses GetUniqMissionDay with the same day index that ClickedTaskGiver uses to
                    // read listMission directly.
                    SCRListUnicMission mission = ConfigLoader.UniqueMission.GetUniqMissionDay(ProgressCokies.gamesMission.dayMissionExactor % countMission);
                    string dialogText = string.Empty;
                    ProgressCokies.GameMission.GameMissionItem gameMissionItem = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);
                    
                    if (mission != null)
                    {
                        // Before the target is met the mission dialog is used, after it the reward
                        // dialog; an empty translation falls back to the DialogMission key even
                        // when the reward dialog was asked for.
                        dialogText = MANLocalizationManager.Instance.GetWord(gameMissionItem.MyValues < mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed
                            ? mission.DialogMission : mission.RewardDisalog);
                        
                        if (dialogText == string.Empty)
                            dialogText = mission.DialogMission;
                        TextStart = Texts(dialogPack.GetChild(ranInd).GetComponent<Text>(), dialogText);
                        StartCoroutine(TextStart);


                        List<Reward> taskItems = mission.WinPrize;
                        for (int i = 0; i < PrizeZone.transform.childCount; i++)
                        {
                            PrizeZone.transform.GetChild(i).gameObject.SetActive(false);
                            TextReward.transform.GetChild(i).gameObject.SetActive(false);
                        }
                        bool res = false;
                        int val = 0;
                        string bl = string.Empty;
                        for (int i = 0; i < taskItems.Count; i++)
                        {
                            res = ConfigLoader.SubstituteBlueprint.GetTypes(taskItems[i].TypeReward,ref bl, ref val);
                            PrizeZone.transform.GetChild(i).GetChild(0).GetComponent<RawImage>().texture =
                                ConfigLoader.TypeReward.FindReward(res ? bl: taskItems[i].TypeReward).Image;
                            // Here the plus sign is joined to the int directly, which gives the
                            // same text as the ToString form used elsewhere.
                            TextReward.transform.GetChild(i).GetComponent<Text>().text = "+"+(res ? val: taskItems[i].Suma);
                            PrizeZone.transform.GetChild(i).gameObject.SetActive(true);
                            TextReward.transform.GetChild(i).gameObject.SetActive(true);
                        }
                        
                        // Accepted: fbcomplete shows progress, and the Reward label replaces
                        // Accept once the target is met. Not yet accepted: Continue is shown, and
                        // the first accept press takes the mission.
                        if (ProgressCokies.gamesMission.isUseExactor)
                        {
                            fbcomplete.InitBluePrints(gameMissionItem.MyValues,
                                mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed, 
                                mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].BluePrintNeed);
                            if (gameMissionItem.MyValues >= mission.needElements[ProgressCokies.gamesMission.indexCoefExactor].valueNeed)
                            {
                                AcceptTxt.gameObject.SetActive(false);
                                RewardTxt.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            AcceptTxt.gameObject.SetActive(false);
                            ContinueTxt.gameObject.SetActive(true);
                        }  
                    }
                }
            }
            else
            {
                // On close, restores the Accept label if Take, Continue or, outside the prize
                // givers' turn, Reward had replaced it.
                if (TakeTxt.gameObject.activeSelf || ContinueTxt.gameObject.activeSelf || (RewardTxt.gameObject.activeSelf && !BlockReward))
                {
                    AcceptTxt.gameObject.SetActive(true);
                    TakeTxt.gameObject.SetActive(false);
                    ContinueTxt.gameObject.SetActive(false);
                    RewardTxt.gameObject.SetActive(BlockReward);
                }
            }
        }
    }

    #endregion

    
    /// <summary>
    /// Typewriter effect. Each step shows the first i characters and appends the rest inside a
    /// rich-text colour tag with zero alpha, so the full text keeps its final layout while the
    /// letters appear. Steps run from 0 to the full length, with a wait of letterDelay after each:
    /// a 2-letter text takes 3 waits, 0.6 s at 0.2. Pressing skip jumps i to the end, which shows
    /// all the text followed by one last wait.
    /// </summary>
    private IEnumerator Texts(Text text, string needText)
    {
        float currentTime = 0;
        skipText.gameObject.SetActive(true);
        isSkip = false;
        Animator an = null;
        // The loop keeps the last active child of accept, so that child's Animator is the one
        // paused; accept must have at least one active child with an Animator.
        for (int i = 0; i < accept.transform.childCount; i++)
        {
            if (accept.transform.GetChild(i).gameObject.activeSelf)
            {
                an = accept.transform.GetChild(i).GetComponent<Animator>();
            }
        }
        an.enabled = false;
        accept.interactable = false;
        // Accept is dimmed to half alpha and made non-interactable until typing finishes.
        CanvasGroup CG = accept.GetComponent<CanvasGroup>();
        CG.alpha = 0.5f;
        MusicManager.TextSaloonDial();
        for (int i = 0; i <= needText.Length; i++)
        {
            if (isSkip)
                i = needText.Length;
            currentTime += Time.deltaTime;
            text.text = needText.Substring(0, i);
            string nextText = "<color=#00000000>" + needText.Substring(i, needText.Length - i) + "</color>";
            text.text += nextText;
            yield return new WaitForSeconds(letterDelay);
        }
        CG.alpha = 1;
        accept.interactable = true;
        an.enabled = true;
        // isSkip is left true after finishing; the next run resets it at the start.
        isSkip = true;
        skipText.gameObject.SetActive(false);
        MusicManager.StopTextDial();
    }
    
    // проверка на совпадение нужного BP
    private bool IsFindBluePrintInReward(string find)
    {
        // True when any open level still has a reward of the given type at or after its
        // rewardBluePrint position; ClickedTaskGiver uses it to decide whether a map trip can
        // help.
        foreach (SCRTasksRelations.TaskItem tasks in ConfigLoader.TaskRelations.tasks)
        {
            ProgressCokies.Levels.LevelsItem level = ProgressCokies.levels.GetLevelByID(tasks.id);
            if (level.isOpen)
            {
                for (int i = level.rewardBluePrint; i < tasks.rewards.Length; i++)
                {
                    if (tasks.rewards[i].TypeReward == find)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts, across open levels, reward entries of the given type from position rewardBluePrint
    /// to the end. Example: rewards of length 5 with rewardBluePrint 3 checks positions 3 and 4
    /// only, so a match at both gives 2.
    /// </summary>
    private int MapBluePrint(string find)
    {
        int res = 0;
        foreach (SCRTasksRelations.TaskItem tasks in ConfigLoader.TaskRelations.tasks)
        {
            ProgressCokies.Levels.LevelsItem level = ProgressCokies.levels.GetLevelByID(tasks.id);
            if (level.isOpen)
            {
                for (int i = level.rewardBluePrint; i < tasks.rewards.Length; i++)
                {
                    if (tasks.rewards[i].TypeReward == find)
                    {
                        res++;
                    }
                }
            }
        }

        return res;
    }
    
    /// <summary>
    /// The running typing coroutine, stored so CloseDialogWindow can stop it; both dialog builders
    /// set it.
    /// </summary>
    private IEnumerator TextStart;
    /// <summary>
    /// Set once TaskGiverClicked is subscribed to onChoosed, which prevents duplicate subscriptions
    /// across enables.
    /// </summary>
    private bool delegateActive;
    /// <summary>
    /// Set by the skip button and read by Texts on its next step.
    /// </summary>
    private bool isSkip;

    public void SetNameAlly(string _name)
    {
        NameAlly.text = _name;
    }

    public void SetDmgAlly(string _name)
    {
        DmgAlly.text = _name;
    }

    /// <summary>
    /// Bound to the upper back button by ClickHandlerBackToSalon; it closes the dialog through the
    /// setter before handing off to LogicCrossMenu.
    /// </summary>
    private void GoHome()
    {
        closing = true;
        ActiveDialog = false;
        LogicCrossMenu.Instance.ClickGoHome();
    }
}
