/*
 * Builds and drives a scrollable mission map. On enable it walks the configured task graph in
 * dependency order, fills one reward card per open mission from a pool and wires each map marker.
 * It then decides which cards and markers to show, highlight and scroll to. Card and marker clicks
 * both go through ClickHandlerMissionLoad and AllMission, which narrow the cards to one mission or
 * one marker. ClickMapClearMission restores the whole-map view and serves as the back action while
 * a narrowed view is on. OnDisable returns every card to the pool and resets per-marker state, so
 * each enable rebuilds the map from scratch.
 */
using Lorvizo.Social;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
/// <summary>
/// логика миссий на карте.
/// </summary>
public class MissionLoadMultiTasks : MonoBehaviour
{
    public static bool disableAnimRawImage = false;
    /// <summary>
    /// Reward type name set from outside before the map opens. OnEnable copies it to isFindBl and
    /// shows only cards that still offer that reward, and FiltrToBluePrint empties it so the filter
    /// applies to a single enable.
    /// </summary>
    public static string findBl = string.Empty;
    [Header("GameObjects")]
    public GameObject MissionArea, FBArea;
    /// <summary>
    /// Card prefab; instantiated when the pool is empty, and its task lines are the source text for
    /// the KillEnemies count substitution.
    /// </summary>
    public GameObject Prototype;
    public GameObject Saloon;
    /// <summary>
    /// Cards in use for the current enable, in display order once sorted; OnDisable moves them all
    /// into stackOjbect.
    /// </summary>
    public List<PrototypeScript> ListPrototype = new List<PrototypeScript>();

    /// <summary>
    /// Length in seconds of each avatar cross-fade in MapAvatarsV3 and FaceBookAvatars.
    /// </summary>
    public float TimeAlpfaTint = 1;
    [Header("Tansforms")]
    public Transform parentAvatars, parentFrames;

    [SerializeField, Header("Scripts")]
    private GUIFriendList friendObject;
    public MissionPointsList PointMap;
    [Header("Others")]
    public RawImage ProtImageReward;
    public Button MapButton;
    [SerializeField]
    private Animator AnimationStart;
    private Vector3 PositionAvatars = new Vector3(0, 31f, 0);
    /// <summary>
    /// Last marker position scrolled to by a card click in AllMission.
    /// </summary>
    private Vector2 vecLoc = -Vector2.one;
    /// <summary>
    /// True while ClickMapClearMission is registered as the back action; set by FiltrToBluePrint or
    /// the first click, cleared by ClickMapClearMission.
    /// </summary>
    private bool IsFiltr;
    /// <summary>
    /// True once cards are ordered by ascending indexMission; ClickMapClearMission re-sorts only
    /// while it is still false.
    /// </summary>
    private bool isReversSort;
    /// <summary>
    /// Per-enable copy of findBl that outlives it, so the next marker click can still filter by
    /// that reward type; ClickHandlerMissionLoad or ClickMapClearMission empties it.
    /// </summary>
    private string isFindBl = string.Empty;
    /// <summary>
    /// Counts cards filled by InitPrototypeMission since the last enable.
    /// </summary>
    private int countinit = 1;

    /// <summary>
    /// Scroll content position that puts a target marker at the content origin, i.e. the negation
    /// of the marker's anchored position.
    /// </summary>
    private Vector2 AvgAnchor;

    private GameObject InitPrototypeGameObject;

    /// <summary>
    /// Tasks already placed by SetLevelsInOrder in this enable; HasAllIds checks prerequisites
    /// against it.
    /// </summary>
    private List<SCRTasksRelations.TaskItem> sortedTasks = new List<SCRTasksRelations.TaskItem>();

    /// <summary>
    /// Card filled by the latest InitPrototypeMission call; SetToSpawnPositionTask reads it right
    /// after that call, and only when the task is open.
    /// </summary>
    private PrototypeScript prot;

    /// <summary>
    /// Markers wired by InitializationClick, each added once per game object; ClickMapClearMission
    /// and AllMission reset their animations.
    /// </summary>
    private List<SpamPosition> spawns = new List<SpamPosition>();

    /// <summary>
    /// Ids already passed through SetToSpawnPositionTask this enable, so a task reached twice in
    /// the graph still gets one card.
    /// </summary>
    private List<int> initMission = new List<int>();

    /// <summary>
    /// Pool of cards; OnEnable seeds it from ListPrototype when empty and InitPrototypeMission pops
    /// from it before instantiating.
    /// </summary>
    public Stack<PrototypeScript> stackOjbect = new Stack<PrototypeScript>();

    /// <summary>
    /// Static scroll start position; OnDisable restores it only when it holds a value other than
    /// -Vector3.one.
    /// </summary>
    private static Vector3 StartPosition = -Vector3.one;

    private RewardType RewardListRewards;
    private SCRTasksRelations ConfigTask;
    /// <summary>
    /// Set as soon as InitializationClick finds a marker for any task; OnEnable runs the sorting
    /// and filtering only when it is non-null, and OnDisable does not clear it.
    /// </summary>
    private GameObject Point;
    private RawImage im;
    private MarkerInMission cnfMarker;
    private ScrollRect rectSroll;

    private SpamPosition point;
    private IEnumerator SetImageFaceBook;
    /// <summary>
    /// Config tasks in config order; an index into it matches ConfigLoader.TaskRelations.tasks.
    /// </summary>
    private SCRTasksRelations.TaskItem[] allLevels;

    private void OnEnable()
    {
        // Seeds the pool once with any cards already in the list, so InitPrototypeMission reuses
        // them before instantiating new ones.
        if (stackOjbect.Count == 0)
        {
            for (int i = 0; i < ListPrototype.Count; i++)
            {
                stackOjbect.Push(ListPrototype[i]);
            }
            ListPrototype.Clear();
        }
        countinit = 0;
        MusicManager.StopGui();
        MusicManager.MapBackMusic();
        sortedTasks.Clear();
        // With no opened level the map has nothing to show, so the saloon is opened instead and
        // the map's parent is switched off.
        if (!ProgressCokies.levels.HasOpenedLevel)
        {

            Saloon.SetActive(true);
            MANGameManager.StateChange(MANGameManager.eStates.Saloon, true);
            GUIUpperPanel.Instance.ChangeTypePanel(GUIUpperPanel.eTypePanel.Saloon);
            GUIUpperPanel.Instance.typePanel = GUIUpperPanel.eTypePanel.Saloon;
            LogicCrossMenu.Instance.ViewObjectCrossmenu.SetVisibleBar(true);
            transform.parent.gameObject.SetActive(false);
            return;
        }
        else
        {
            RewardListRewards = ConfigLoader.TypeReward;
            ConfigTask = ConfigLoader.TaskRelations;
            cnfMarker = ConfigLoader.MarkerMission;
            // Removing before adding keeps a single listener however many times the map is
            // enabled.
            MapButton.onClick.RemoveListener(ClickMapClearMission);
            MapButton.onClick.AddListener(ClickMapClearMission);
            // Without map markers no task can be placed, so the rest of setup is skipped.
            if (PointMap.ListNameScene.Count == 0)
            {
                Debug.Log("Point map list multitasks == 0");
                return;
            }
            allLevels = ConfigTask.tasks;
            // Roots are tasks with an empty openBy; SetLevelsInOrder reaches the rest layer by
            // layer and builds cards and marker wiring on the way.
            SetLevelsInOrder(allLevels,
                Array.FindAll(allLevels, delegate (SCRTasksRelations.TaskItem w) { return w.openBy.Length == 0; }));
            if (Point != null)
            {
                MusicManager.OnOpenMap();
                // A pending blueprint search takes the place of the usual choice of active
                // missions; either way, markers beyond the highest opened number are hidden
                // afterwards.
                if (findBl != string.Empty)
                {
                    isFindBl = findBl;
                    FiltrToBluePrint();
                    DeactivePoint();
                }
                else
                {
                    SortToActiveMission();
                    DeactivePoint();
                }
                SetStars();
            }
            StartCoroutine(MapAvatarsV3());
            // The normal view lists cards by descending indexMission; after a blueprint filter
            // they go ascending and the first visible card is opened in the briefing.
            if (isFindBl == string.Empty)
            {
                SortPrototypes();
            }
            else
            {
                isReversSort = true;
                SortPrototypesRevers();
                ActiveFirstPrototype();
            }
            if (LogicCrossMenu.Instance.IsTutorial)
            {
                GUIUpperPanel.Instance.DisableButton();
            }
            StartCoroutine(StartShowAnim());
        }
    }

    /// <summary>
    /// Plays the side bar intro only after the preloader is gone, waiting one more end of frame
    /// after that.
    /// </summary>
    private IEnumerator StartShowAnim()
    {
        while (PreloaderGUI.Instance.Active)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        AnimationStart.Play("MapSideBarSpawn");
    }

    /// <summary>
    /// Highlights the card of every open and activated task; for each task only the first card with
    /// its name is touched.
    /// </summary>
    private void ActiveSelected()
    {
        int count = 0;
        foreach (SCRTasksRelations.TaskItem a in ConfigLoader.TaskRelations.tasks)
        {
            if (ProgressCokies.levels.GetLevelByID(a.id).isOpen && ProgressCokies.levels.GetLevelByID(a.id).activatedLevel)
            {
                for (int i = 0; i < ListPrototype.Count; i++)
                {
                    if (ListPrototype[i].NameConfigMission == a.name)
                    {
                        ListPrototype[i].ActiveMission.gameObject.SetActive(true);
                        count++;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the first visible card in current list order, which after SortPrototypesRevers has the
    /// lowest indexMission: it scrolls to that card's marker, opens its briefing and marks it as
    /// clicked. The closing loop then clears the highlight on every visible card, that one
    /// included.
    /// </summary>
    private void ActiveFirstPrototype()
    {
        PrototypeScript ps = ListPrototype.Find(w => w.gameObject.activeSelf);
        SpamPosition sp;
        SCRTasksRelations.TaskItem currentTask;
        if (ps != null)
        {
            sp = PointMap.FindSpam(ps.NameConfigMission);
            if (sp != null)
                TransformMapToPoint(sp.gameObject);
            currentTask = Array.Find(ConfigLoader.TaskRelations.tasks, w => w.name == ps.NameConfigMission);
            if (currentTask != null)
            {
                LogicCrossMenu.Instance.SetBriefing(currentTask.id);
                ps.ClickMission.SetActive(true);
                ps.ActiveMission.SetActive(false);
            }
        }
        List<PrototypeScript> firstPrototype = ListPrototype.FindAll(w => w.gameObject.activeSelf);
        for (int i = 0; i < firstPrototype.Count; i++)
        {
            firstPrototype[i].ActiveMission.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every card, then shows each card with a reward slot of type findBl whose text is still
    /// visible, i.e. a slot at or beyond rewardBluePrint as set in InitPrototypeMission. The map
    /// jumps to each shown card's marker in turn, so it ends on the last one in list order. With
    /// exactly one match, that card's task opens in the briefing.
    /// </summary>
    private void FiltrToBluePrint()
    {
        MANInputBackManager.Instance.RegisterAction(ClickMapClearMission);
        IsFiltr = true;
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            ListPrototype[i].gameObject.SetActive(false);
        }
        int countPrototypes = 0;
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            bool isActive = false;
            // The !isActive condition stops at the first matching slot, so each card is counted
            // once in countPrototypes.
            for (int j = 0; j < ListPrototype[i].typeReward.Length && !isActive; j++)
            {
                if (ListPrototype[i].typeReward[j] == findBl && ListPrototype[i]._rewardText[j].gameObject.activeSelf)
                {
                    ListPrototype[i].gameObject.SetActive(true);
                    ListPrototype[i].ActiveMission.SetActive(true);
                    isActive = true;
                    countPrototypes++;
                }
            }

        }
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            if (ListPrototype[i].gameObject.activeSelf)
            {
                SpamPosition sp = PointMap.FindSpam(ListPrototype[i].NameConfigMission);
                if (sp != null)
                {
                    TransformMapToPoint(sp.gameObject);
                    StartCoroutine(SetAnimation(sp, true));
                    MusicManager.SetPlayMarkerInMap();
                }
            }
        }
        if (countPrototypes == 1)
        {
            PrototypeScript ps = ListPrototype.Find(w => w.gameObject.activeSelf == true);
            if (ps != null)
            {
                for (int i = 0; i < allLevels.Length; i++)
                {
                    if (allLevels[i].name == ps.NameConfigMission)
                    {
                        LogicCrossMenu.Instance.SetBriefing(allLevels[i].id);
                    }
                }
            }
        }
        findBl = string.Empty;
    }


    /// <summary>
    /// Animates the marker of every open and activated task and refreshes its icon; SetImage is
    /// skipped when no marker carries the task's name.
    /// </summary>
    private void ActiveAnimator()
    {
        ProgressCokies.Levels.LevelsItem level = null;
        for (int i = 0; i < allLevels.Length; i++)
        {
            level = ProgressCokies.levels.GetLevelByID(allLevels[i].id);
            if (level.isOpen && level.activatedLevel)
            {
                SpamPosition sp = PointMap.FindSpam(allLevels[i].name);
                try
                {
                    StartCoroutine(SetAnimation(sp, true));
                }
                catch (Exception)
                {
                    Debug.Log("adadad");
                }
                if (sp != null)
                    SetImage(sp, allLevels[i].id);
                MusicManager.SetPlayMarkerInMap();
            }
        }
    }

    private void SortToActiveMission()
    {
        // With a briefing open, only the briefed task's card is shown and highlighted, and the map
        // jumps to its marker.
        if (LogicCrossMenu.Instance.IsActiveBriefing)
        {
            var activeId = LogicCrossMenu.Instance.ViewObjectCrossmenu.briefWindow.ActiveIdTask;
            ListPrototype.ForEach(delegate (PrototypeScript item) { if (item.gameObject.activeSelf) { item.gameObject.SetActive(false); } });
            var task = ConfigLoader.TaskRelations.Task(activeId);
            var actProt = ListPrototype.Find(w => w.NameConfigMission == task.name);
            if (!actProt)
            {
                Debug.LogError("wtf not find prototype");
                return;
            }
            actProt.gameObject.SetActive(true);
            actProt.ActiveMission.SetActive(true);
            SpamPosition sp = PointMap.FindSpam(task.name);
            if (sp != null)
            {
                TransformMapToPoint(sp.gameObject);
                StartCoroutine(SetAnimation(sp, true));
                SetImage(sp, activeId);
            }
            MusicManager.SetPlayMarkerInMap();
        }
        else
        {
            // Otherwise the open and activated levels are collected in levelTasks order and their
            // cards shown; the map jumps to the marker of the last one.
            List<int> taskList = new List<int>();
            ProgressCokies.Levels.LevelsItem currentLevel = null;

            List<ProgressCokies.Levels.LevelsItem> list = ProgressCokies.levels.levelTasks.FindAll(w => w.isOpen && w.activatedLevel);
            for (int i = 0; i < list.Count; i++)
            {
                taskList.Add(list[i].id);
            }
            if (taskList.Count != 0)
            {
                ListPrototype.ForEach(delegate (PrototypeScript item) { if (item.gameObject.activeSelf) { item.gameObject.SetActive(false); } });
                SCRTasksRelations.TaskItem task = null;
                PrototypeScript pr = null;
                for (int i = 0; i < taskList.Count; i++)
                {
                    task = ConfigLoader.TaskRelations.Task(taskList[i]);
                    pr = ListPrototype.Find(w => w.NameConfigMission == task.name);
                    if (pr != null)
                    {
                        pr.gameObject.SetActive(true);
                    }
                }
                int id = taskList[taskList.Count - 1];
                SpamPosition sp = PointMap.FindSpam(ConfigTask.Task(id).name);
                if (sp != null)
                    TransformMapToPoint(sp.gameObject);
                // A single candidate opens in the briefing directly and is marked as clicked; with
                // several, all of them are highlighted.
                if (taskList.Count == 1)
                {
                    LogicCrossMenu.Instance.SetBriefing(taskList[taskList.Count - 1]);
                    PrototypeScript pr2 = ListPrototype.Find(w => w.NameConfigMission == ConfigLoader.TaskRelations.Task(taskList[taskList.Count - 1]).name);
                    if (pr2 != null)
                    {
                        pr2.ActiveMission.SetActive(false);
                        pr2.ClickMission.SetActive(true);
                    }
                }
                else
                {
                    ActiveSelected();
                }
            }
            else
            {
                // No active mission: cards go ascending, every card becomes visible again and the
                // map jumps to the marker of the task at progressGame.IndexAlly.
                SortPrototypesRevers();
                isReversSort = true;
                TransformMapToPoint(null);
                ActiveSelected();
            }
            taskList.Clear();
            // Runs after both branches and animates every open and activated marker.
            ActiveAnimator();
        }

    }
    /// <summary>
    /// Jumps without easing so the given marker sits at the content origin; a marker at (200, -150)
    /// puts the content at (-200, 150). The value is clamped before being kept in AvgAnchor. With
    /// null, it targets the marker of the task at progressGame.IndexAlly and makes every card
    /// visible. The nested call always gets a marker, so recursion goes one level deep.
    /// </summary>
    private void TransformMapToPoint(GameObject point)
    {
        if (point != null)
        {
            rectSroll = transform.GetChild(1).GetComponent<ScrollRect>();
            RectTransform rect = rectSroll.content;
            rectSroll.normalizedPosition = Vector2.zero;
            rect.anchoredPosition = Vector2.zero - point.GetComponent<RectTransform>().anchoredPosition;
            // Writing back the normalized position clamped to 0..1 pulls the content inside the
            // scrollable range when the marker lies near an edge.
            rectSroll.normalizedPosition = new Vector2(Mathf.Clamp01(rectSroll.normalizedPosition.x),
                Mathf.Clamp01(rectSroll.normalizedPosition.y));
            AvgAnchor = rect.anchoredPosition;
        }
        else
        {
            SpamPosition sp = PointMap.FindSpam(ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.IndexAlly).name);
            ListPrototype.ForEach(delegate (PrototypeScript item) { if (!item.gameObject.activeSelf) { item.gameObject.SetActive(true); } });
            if (sp != null)
                TransformMapToPoint(sp.gameObject);
        }
    }

    /// <summary>
    /// Copies each task's countWon onto its marker, skipping tasks without a progress entry or
    /// marker; where tasks share a marker, the last in config order sets the value.
    /// </summary>
    private void SetStars()
    {
        SCRTasksRelations.TaskItem[] allTasks = ConfigLoader.TaskRelations.tasks;
        SpamPosition sp = null;
        for (int i = 0; i < allTasks.Length; i++)
        {
            var level = ProgressCokies.levels.GetLevelByID(allTasks[i].id);
            if (level != null)
            {
                sp = PointMap.FindSpam(allTasks[i].name);
                if (sp != null)
                    sp.SetWon(ProgressCokies.levels.GetLevelByID(allTasks[i].id).countWon);
            }
        }
    }

    /// <summary>
    /// Reads the second character of each task name as a single digit. The first pass finds the
    /// highest digit among open tasks, starting from 1; the second hides each marker whose task
    /// digit is above it. Example: open tasks with digits 1 and 2 give 2, so a marker for a task
    /// with digit 3 is switched off.
    /// </summary>
    private void DeactivePoint()
    {
        int count = 1;
        int value = 1;
        SCRTasksRelations.TaskItem[] allTasks = ConfigLoader.TaskRelations.tasks;
        for (int i = 0; i < allTasks.Length; i++)
        {
            if (ProgressCokies.levels.GetLevelByID(allTasks[i].id).isOpen)
            {
                try
                {
                    value = Int32.Parse(allTasks[i].name[1].ToString());

                }
                catch (Exception)
                {
                    // A non-digit character is rethrown as an exception carrying that character;
                    // the second pass adds the full name.
                    throw new Exception(allTasks[i].name[1].ToString());
                }
                if (value > count)
                    count = value;
            }
        }
        SpamPosition sp = null;
        for (int i = 0; i < allTasks.Length; i++)
        {
            try
            {
                value = Int32.Parse(allTasks[i].name[1].ToString());
            }
            catch (Exception)
            {
                throw new Exception(allTasks[i].name + "     " + allTasks[i].name[1].ToString());
            }
            sp = PointMap.FindSpam(allTasks[i].name);
            if (Int32.Parse(allTasks[i].name[1].ToString()) > count && sp != null)
            {
                sp.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// сортировка заданий по порядку в зависимости от зависимостей
    /// </summary>
    /// <param name="alltasks">все задания из конфига</param>
    /// <param name="tasks">задания которые нужно сортировать</param>
    private void SetLevelsInOrder(SCRTasksRelations.TaskItem[] alltasks, SCRTasksRelations.TaskItem[] tasks)
    {
        // Each call handles one layer. Every task in it is placed. Each task it opens joins the
        // next layer if that task exists, is not yet placed, and has all its openBy ids placed.
        // Order within a layer matters: if C is opened by both A and B in one layer, A's check
        // fails because B is not placed yet, and B's succeeds. Two tasks can add the same item to
        // one layer; SetToSpawnPositionTask ignores the repeat. Recursion ends when a layer adds
        // nothing, and tasks whose prerequisites never all get placed are not set up.
        List<SCRTasksRelations.TaskItem> findNext = new List<SCRTasksRelations.TaskItem>();
        for (int i = 0; i < tasks.Length; i++)
        {
            SetToSpawnPositionTask(tasks[i]);
            sortedTasks.Add(tasks[i]);
            for (int j = 0; j < tasks[i].openId.Length; j++)
            {
                SCRTasksRelations.TaskItem item = Array.Find(alltasks, (SCRTasksRelations.TaskItem w) => { return w.id == tasks[i].openId[j]; });
                if (item != null && HasAllIds(item) && sortedTasks.FindIndex((SCRTasksRelations.TaskItem w) => { return w.id == tasks[i].openId[j]; }) == -1)
                {
                    findNext.Add(Array.Find(alltasks, (SCRTasksRelations.TaskItem w) => { return w.id == tasks[i].openId[j]; }));
                }
            }
        }
        if (findNext.Count > 0)
        {
            SetLevelsInOrder(alltasks, findNext.ToArray());
        }
    }

    /// <summary>
    /// True when each openBy id is already in sortedTasks; an empty openBy gives true.
    /// </summary>
    private bool HasAllIds(SCRTasksRelations.TaskItem task)
    {
        for (int i = 0; i < task.openBy.Length; i++)
        {
            if (sortedTasks.FindIndex((w) => { return task.openBy[i] == w.id; }) == -1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Works once per task id per enable. It lets InitPrototypeMission prepare a card and wire the
    /// marker. For an open task it then fills the card in prot with the matching task line, a
    /// numbered localized title and indexMission.
    /// </summary>
    private void SetToSpawnPositionTask(SCRTasksRelations.TaskItem task)
    {
        if (initMission.FindIndex((int w) => { return w == task.id; }) == -1)
        {
            initMission.Add(task.id);
            ProgressCokies.Levels.LevelsItem item = ProgressCokies.levels.GetLevelByID(task.id);
            int indexOfTaskInConfig = Array.IndexOf(allLevels, task);
            InitPrototypeMission(item.id, indexOfTaskInConfig);
            int pointIndex = 0;
            int findIndex;
            for (int j = 0; j < PointMap.ListNameScene.Count; j++)
            {
                findIndex = PointMap.ListNameScene[j].ListMission.FindIndex(w => w == ConfigLoader.TaskRelations.Task(allLevels[indexOfTaskInConfig].id).name);
                if (findIndex != -1)
                {
                    pointIndex = findIndex;
                    break;
                }
            }
            if (item.isOpen || pointIndex == 0)
            {
                // prot was filled by InitPrototypeMission only for an open level, so card text is
                // written only then.
                if (item.isOpen)
                {

                    for (int j = 0; j < prot.tasks.Length; j++)
                    {
                        // Only the task line whose typeTask matches the config task stays visible.
                        // For KillEnemies, "*" in that line as the card prefab holds it is replaced
                        // by needValue; for example, needValue 15 turns "Kill *" into "Kill 15". A
                        // reused entry so drops the count of its last mission.
                        prot.tasks[j].textTask.gameObject.SetActive(prot.tasks[j].typeTask == task.task);
                        if (task.task == MANTaskManager.eTypeTask.KillEnemies && prot.tasks[j].typeTask == task.task)
                        {
                            prot.tasks[j].textTask.text = Prototype.GetComponent<PrototypeScript>().tasks[j].textTask.text.Replace("*", task.needValue.ToString());
                        }
                    }
                    string mis = string.Empty;
                    mis = MANLocalizationManager.Instance.GetWord(ConfigLoader.TaskRelations.tasks[indexOfTaskInConfig].realNameMission);
                    // Title format: indexMapNumber 4 and a localized name X give "4. X".
                    prot.NameMission.text = ConfigLoader.TaskRelations.tasks[indexOfTaskInConfig].indexMapNumber + ". " + mis;
                    prot.indexMission = ConfigLoader.TaskRelations.tasks[indexOfTaskInConfig].indexMission;
                }
            }
        }
    }

    /// <summary>
    /// Sorts by descending indexMission and copies that order into the sibling order, so the layout
    /// shows cards as the list holds them; indexMission 3, 1, 2 becomes 3, 2, 1.
    /// </summary>
    private void SortPrototypes()
    {
        ListPrototype.Sort(sortPrototypes);
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            ListPrototype[i].gameObject.transform.SetSiblingIndex(i);
        }
    }
    /// <summary>
    /// Same as SortPrototypes but ascending, giving 1, 2, 3 for the same input.
    /// </summary>
    private void SortPrototypesRevers()
    {
        ListPrototype.Sort(sortReversPrototypes);
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            ListPrototype[i].gameObject.transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Compares y to x, so the larger indexMission comes first.
    /// </summary>
    private int sortPrototypes(PrototypeScript x, PrototypeScript y)
    {
        return y.indexMission.CompareTo(x.indexMission);
    }
    private int sortReversPrototypes(PrototypeScript x, PrototypeScript y)
    {
        return x.indexMission.CompareTo(y.indexMission);
    }
    /// <summary>
    /// Карта с аватарами
    /// </summary>
    /// <returns></returns>
    private IEnumerator MapAvatarsV3()
    {
        // Cycles the giver faces on each visible marker with more than one face. It first shows
        // imageGiver with the current face. Each round then puts the next face on the image about
        // to fade in, cross-fades the two images over TimeAlpfaTint seconds, swaps their draw
        // order and flips rev. Markers with blockShowMordochka set are skipped. The loop has no
        // exit.
        yield return new WaitForEndOfFrame();
        bool rev = false;
        List<SpamPosition> allPoint = PointMap.ListNameScene.FindAll(w => w.gameObject.activeSelf && w.MorduChuvaki.Count > 1);
        float currentTime = 0;

        for (int i = 0; i < PointMap.ListNameScene.Count; i++)
        {
            if (PointMap.ListNameScene[i].gameObject.activeSelf && PointMap.ListNameScene[i].MorduChuvaki.Count > 1)
            {
                PointMap.ListNameScene[i].imageGiver.gameObject.SetActive(true);
                int indexPoint = PointMap.ListNameScene[i].ActiveMordocka;
                PointMap.ListNameScene[i].imageGiver.texture = PointMap.ListNameScene[i].MorduChuvaki[indexPoint];
            }
        }
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < PointMap.ListNameScene.Count; i++)
            {
                if (PointMap.ListNameScene[i].blockShowMordochka) { continue; }
                if (PointMap.ListNameScene[i].gameObject.activeSelf && PointMap.ListNameScene[i].MorduChuvaki.Count > 1)
                {
                    int indexPoint = PointMap.ListNameScene[i].ActiveMordocka;
                    if (!rev)
                        PointMap.ListNameScene[i].imageGiver.texture = PointMap.ListNameScene[i].MorduChuvaki[indexPoint];
                    else
                        PointMap.ListNameScene[i].imageGiverOne.texture = PointMap.ListNameScene[i].MorduChuvaki[indexPoint];
                    indexPoint++;
                    // Wraps the face index: with three faces, index 2 moves to 3, which is past
                    // the last index, so it becomes 0.
                    PointMap.ListNameScene[i].ActiveMordocka = indexPoint > PointMap.ListNameScene[i].MorduChuvaki.Count - 1 ? 0 : indexPoint;
                }
            }
            yield return new WaitForEndOfFrame();
            currentTime = 0;
            while (currentTime < TimeAlpfaTint)
            {
                currentTime += Time.deltaTime;
                for (int i = 0; i < PointMap.ListNameScene.Count; i++)
                {
                    if (PointMap.ListNameScene[i].blockShowMordochka) { continue; }
                    RawImage first = rev ? PointMap.ListNameScene[i].imageGiver : PointMap.ListNameScene[i].imageGiverOne;
                    RawImage second = rev ? PointMap.ListNameScene[i].imageGiverOne : PointMap.ListNameScene[i].imageGiver;
                    if (PointMap.ListNameScene[i].gameObject.activeSelf && PointMap.ListNameScene[i].MorduChuvaki.Count > 1)
                    {
                        // Lerping from the current colour by the elapsed fraction runs faster than
                        // linear and lands exactly on the target on the last pass, where the
                        // fraction reaches at least 1 and Lerp clamps.
                        first.color = Color.Lerp(first.color, new Color(1, 1, 1, 0), currentTime / TimeAlpfaTint);
                        second.color = Color.Lerp(second.color, new Color(1, 1, 1, 1), currentTime / TimeAlpfaTint);
                    }

                }
                yield return new WaitForEndOfFrame();
            }
            for (int i = 0; i < PointMap.ListNameScene.Count; i++)
            {
                if (PointMap.ListNameScene[i].blockShowMordochka) { continue; }
                if (PointMap.ListNameScene[i].MorduChuvaki.Count > 1 && PointMap.ListNameScene[i].gameObject.activeSelf)
                {
                    // Moves the first child to second place, swapping which of the two images is
                    // drawn on top in the next round.
                    PointMap.ListNameScene[i].transform.GetChild(0).SetSiblingIndex(1);
                }
            }
            rev = !rev;
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator FaceBookAvatars()
    {
        // Same cross-fade cycle as MapAvatarsV3, over FBAvatarsImage and FBAvatarsImage2 on
        // markers holding more than one avatar. The marker set is taken once at start, and with
        // none the coroutine ends at once.
        yield return new WaitForEndOfFrame();
        bool rev = false;
        float currentTime = 0;
        List<SpamPosition> points = PointMap.ListNameScene.FindAll(w => w.listFaceBookAvatars.Count > 1);
        if (points.Count != 0)
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                for (int i = 0; i < points.Count; i++)
                {
                    int indexPoint = points[i].ShowFaceBookAvatars;
                    if (!rev)
                        points[i].FBAvatarsImage2.texture = points[i].listFaceBookAvatars[indexPoint];
                    else
                        points[i].FBAvatarsImage.texture = points[i].listFaceBookAvatars[indexPoint];
                    indexPoint++;
                    points[i].ShowFaceBookAvatars = indexPoint > points[i].listFaceBookAvatars.Count - 1 ? 0 : indexPoint;
                }
                yield return new WaitForEndOfFrame();
                currentTime = 0;
                while (currentTime < TimeAlpfaTint)
                {
                    currentTime += Time.deltaTime;
                    for (int i = 0; i < points.Count; i++)
                    {
                        RawImage first = rev ? points[i].FBAvatarsImage2 : points[i].FBAvatarsImage;
                        RawImage second = rev ? points[i].FBAvatarsImage : points[i].FBAvatarsImage2;
                        first.color = Color.Lerp(first.color, new Color(1, 1, 1, 0), currentTime / TimeAlpfaTint);
                        second.color = Color.Lerp(second.color, new Color(1, 1, 1, 1), currentTime / TimeAlpfaTint);
                    }
                    yield return new WaitForEndOfFrame();
                }
                for (int i = 0; i < points.Count; i++)
                {
                    points[i].ParentFb.transform.GetChild(0).SetSiblingIndex(1);
                }
                rev = !rev;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Wires the marker carrying the task's name and, for an open task, the card just added. An
    /// open task gives the marker its number, click handler and giver avatar, adds the avatar once
    /// per distinct texture to MorduChuvaki for MapAvatarsV3 to cycle, and raises
    /// CountActiveMission by one. A closed task only dims a marker no open task has marked active
    /// yet, so on a shared marker a closed task never undoes an open one.
    /// </summary>
    private void InitializationClick(int id, bool opened)
    {
        point = PointMap.FindSpam(ConfigTask.Task(id).name);
        int indexMission = ConfigLoader.TaskRelations.Task(id).id;
        if (opened)
        {
            // The new card is last in ListPrototype at this point; the index is captured by value
            // in the listener.
            int indexProt = ListPrototype.Count - 1;
            prot.ButtonMission.onClick.RemoveAllListeners();
            prot.ButtonMission.onClick.AddListener(delegate () { ClickHandlerMissionLoad(indexMission, indexProt, true); });
        }
        if (point != null)
        {
            Point = point.gameObject;
            Point.SetActive(true);

            point.gameObject.SetActive(true);

            if (spawns.FindIndex(delegate (SpamPosition w) { return w.gameObject == point.gameObject; }) == -1)
            {
                spawns.Add(point);
            }
            if (opened)
            {
                im = point.missionPoint;
                SetImage(point, id);
                var task = ConfigLoader.TaskRelations.Task(id);
                point.AnimatorEffect.enabled = false;
                // When several open tasks share a marker, the last one wired sets its number and
                // LastIdMission, which ClickMapClearMission uses to restore the label.
                point.LastIdMission = task.indexMission;
                point.NamePoint.text = string.Format("{0}", task.indexMapNumber);
                int indexProt = ListPrototype.Count - 1;
                point.CountActiveMission++;
                point.button.onClick.RemoveAllListeners();
                point.button.onClick.AddListener(delegate () { ClickHandlerMissionLoad(indexMission, indexProt); });
                point.isActive = true;
                point.button.interactable = true;

                point.imageGiverOne.gameObject.SetActive(true);
                // Fallback when the marker has no imageGiver assigned: the RawImage on child 1 of
                // the PointMap object.
                if (point.imageGiver == null)
                    point.imageGiver = PointMap.transform.GetChild(1).GetComponent<RawImage>();

                point.imageGiverOne.texture = ConfigLoader.AvatarsMap.FindTexture(ConfigTask.Task(id).taskGiver);
                bool isExist = false;
                for (int i = 0; i < point.MorduChuvaki.Count; i++)
                {
                    if (ConfigLoader.AvatarsMap.FindTexture(ConfigTask.Task(id).taskGiver) == point.MorduChuvaki[i])
                    {
                        isExist = true;
                    }
                }
                if (!isExist)
                {
                    point.MorduChuvaki.Add(ConfigLoader.AvatarsMap.FindTexture(ConfigTask.Task(id).taskGiver));
                }
                return;
            }
            else
            {
                if (!point.isActive)
                {
                    point.NamePoint.text = string.Empty;
                    point.button.interactable = false;
                    im = point.missionPoint;
                    SetImage(point, id);
                    point.AnimatorEffect.enabled = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Linear search by type name where the first match wins; no match logs and returns null,
    /// leaving the reward image empty.
    /// </summary>
    private Texture2D SearchImageReward(string type)
    {
        for (int i = 0; i < RewardListRewards.RewardList.Count; i++)
        {
            if (RewardListRewards.RewardList[i].TypeReward == type)
            {
                return RewardListRewards.RewardList[i].Image;
            }
        }
        Debug.Log("ret null " + type);
        return null;
    }
    /// <summary>
    /// инициализация картинок на карте для текущего задания
    /// </summary>
    /// <param name="point"></param>
    /// <param name="id"></param>
    private void SetImage(SpamPosition point, int id)
    {
        // A missing marker logs the task name, and the next step throws ArgumentNullException
        // carrying the original message.
        if (point == null) { Debug.LogError(ConfigLoader.TaskRelations.Task(id).name); }
        try
        {
            im = point.missionPoint;
        }
        catch (Exception ex)
        {
            throw new ArgumentNullException(ex.Message);
        }

        Texture2D newTexture = cnfMarker.FindMarker(ConfigTask.Task(id).task);

        // index is the task's position in the first marker list that names it, or 0 if none does.
        int index = 0;
        int findIndex;
        for (int i = 0; i < PointMap.ListNameScene.Count; i++)
        {
            findIndex = PointMap.ListNameScene[i].ListMission.FindIndex(w => w == ConfigLoader.TaskRelations.Task(id).name);
            if (findIndex != -1)
            {
                index = findIndex;
                break;
            }
        }
        var isOpen = ProgressCokies.levels.GetLevelByID(id).isOpen;
        // The icon is set when the task is open or first on its marker, so a closed later task
        // keeps the icon chosen earlier; for a marker listing A then B with B closed, B's index is
        // 1 and nothing changes.
        if (isOpen || index == 0)
        {
            try
            {
                im.texture = newTexture;
            }
            catch (Exception)
            {
                Debug.LogError("catch = " + im.gameObject.name);
            }
        }
    }
    /// <summary>
    /// Обработчик в случае когда юзер хочет посмотреть на всю карту скрывая очки на карте и диалоги
    /// </summary>
    public void ClickMapClearMission()
    {
        // Ignored during the tutorial.
        if (LogicCrossMenu.Instance.IsTutorial) { return; }

        // Switches to ascending order once; later calls leave the order as it is.
        if (!isReversSort)
        {
            isReversSort = true;
            SortPrototypesRevers();
        }
        // Removes the back action registered when the narrowed view began.
        if (IsFiltr)
        {
            IsFiltr = false;
            MANInputBackManager.Instance.DestroyLast(ClickMapClearMission);
        }
        isFindBl = string.Empty;
        if (!MissionArea.activeSelf)
        {
            FBArea.SetActive(false);
            MissionArea.SetActive(true);

        }
        // Lets MapAvatarsV3 cycle faces on every marker again.
        PointMap.ListNameScene.ForEach(delegate (SpamPosition item) { if (item.blockShowMordochka) { item.blockShowMordochka = false; } });
        MusicManager.OnDeactiveMarkerMap();
        MusicManager.SetButtonMusic();

        // Every card visible, with neither a highlight nor a clicked mark.
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            ListPrototype[i].gameObject.SetActive(true);
            ListPrototype[i].ActiveMission.SetActive(false);
            ListPrototype[i].ClickMission.SetActive(false);
        }
        Vector3 localScale = new Vector3(0.7f, 0.7f, 1);
        Vector3 localPosition = new Vector3(0, 4.404358f, 0);

        SCRTasksRelations.TaskItem task = null;
        // Each wired marker stops animating; one holding an open task gets back the number and
        // icon of the task matched by LastIdMission.
        for (int i = 0; i < spawns.Count; i++)
        {
            StartCoroutine(SetAnimation(spawns[i], false));
            task = Array.Find(ConfigLoader.TaskRelations.tasks, w => w.indexMission == spawns[i].LastIdMission);
            if (spawns[i].isActive)
            {
                spawns[i].NamePoint.text = string.Format("{0}", task.indexMapNumber);
                int index = task.id;
                SetImage(spawns[i], index);
            }
        }
        SCRTasksRelations.TaskItem[] val = ConfigLoader.TaskRelations.tasks;
        ProgressCokies.Levels.LevelsItem lc = null;
        int idMission = 0;
        bool isTransform = false;
        // Each visible open and activated card is highlighted and its marker animated; the scroll
        // target becomes the last such marker in list order, reached with the eased SetToPoint.
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            if (ListPrototype[i].gameObject.activeSelf)
            {
                idMission = Array.Find(val, delegate (SCRTasksRelations.TaskItem w) { return w.name == ListPrototype[i].NameConfigMission; }).id;
                if (ProgressCokies.levels.GetLevelByID(idMission).isOpen && ProgressCokies.levels.GetLevelByID(idMission).activatedLevel)
                {
                    ListPrototype[i].ActiveMission.SetActive(true);
                    SpamPosition sp = PointMap.FindSpam(ListPrototype[i].NameConfigMission);
                    if (sp != null)
                    {
                        StartCoroutine(SetAnimation(sp, true));
                        ScrollRect rect = transform.GetChild(1).GetComponent<ScrollRect>();
                        RectTransform rects = rect.content;
                        AvgAnchor = Vector2.zero - (sp.transform as RectTransform).anchoredPosition;
                        isTransform = true;

                        rect.normalizedPosition = new Vector2(Mathf.Clamp01(rect.normalizedPosition.x), Mathf.Clamp01(rect.normalizedPosition.y));
                    }
                    MusicManager.SetPlayMarkerInMap();
                }
            }
        }
        if (isTransform)
        {
            StartCoroutine(SetToPoint(AvgAnchor));
        }
        // Closes the briefing window.
        LogicCrossMenu.Instance.ViewObjectCrossmenu.SetBriefing(false, 0);
    }

    /// <summary>
    /// Shows a friend avatar on the marker of the given task; a non-null image becomes the current
    /// avatar and is kept in listFaceBookAvatars. Without a marker for the task nothing changes.
    /// </summary>
    public void SetFaceBookElements(int idMission, Texture image)
    {
        SpamPosition p = PointMap.FindSpam(ConfigLoader.TaskRelations.Task(idMission).name);
        if (p == null) return;
        if (image != null)
        {
            p.FBAvatarsImage.texture = image;
            p.listFaceBookAvatars.Add(image);
        }
        p.gameObject.SetActive(true);
        p.FBAvatarsImage.transform.parent.gameObject.SetActive(true);
        p.MaskFBImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the avatar group and mask on each marker whose mask is shown.
    /// </summary>
    public void DeactiveAllFaceBookElements()
    {
        List<SpamPosition> shownAvatarPoints = PointMap.ListNameScene.FindAll(w => w.MaskFBImage.activeSelf);
        for (int i = 0; i < shownAvatarPoints.Count; i++)
        {
            shownAvatarPoints[i].FBAvatarsImage.transform.parent.gameObject.SetActive(false);
            shownAvatarPoints[i].MaskFBImage.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every frame and its avatar by child index, which needs parentAvatars to have at least
    /// as many children as parentFrames. The score handler is removed before being added so it is
    /// subscribed once. Scores are requested only when FBLeaderboard is initialized and a user is
    /// logged in.
    /// </summary>
    private void SetFaceBookElements()
    {
        for (int i = 0; i < parentFrames.childCount; i++)
        {
            parentFrames.GetChild(i).gameObject.SetActive(false);
            parentAvatars.GetChild(i).gameObject.SetActive(false);
        }

        FBLeaderboard.OnScoresLoaded -= OnScoresLoaded;
        FBLeaderboard.OnScoresLoaded += OnScoresLoaded;

        if (!FBLeaderboard.IsFBInited || !FBLeaderboard.IsUserLoggedIn)
            return;

        FBLeaderboard.LoadAppScores();
    }

    /// <summary>
    /// Scores are matched against task ids: for marker i, users whose score equals the id of any
    /// mission listed on it are collected and passed to slot i.
    /// </summary>
    private void OnScoresLoaded(List<FBUser> obj)
    {
        for (int i = 0; i < PointMap.ListNameScene.Count; i++)
        {
            List<FBUser> users = new List<FBUser>();
            SpamPosition sp = PointMap.ListNameScene[i];
            for (int j = 0; j < sp.ListMission.Count; j++)
            {
                int id = Array.Find(ConfigLoader.TaskRelations.tasks, (SCRTasksRelations.TaskItem w) => w.name == sp.ListMission[j]).id;
                users.AddRange(obj.FindAll(w => w.score == id));
            }
            SetAvatars(i, users);
        }
    }


    /// <summary>
    /// Shows slot index only when at least one user is given, and hands their images to
    /// AnimatedRawImage on the slot's first child; an empty list leaves the slot hidden.
    /// </summary>
    private void SetAvatars(int index, List<FBUser> users)
    {
        Texture2D[] textures = new Texture2D[users.Count];
        for (int j = 0; j < textures.Length; j++)
        {
            textures[j] = users[j].image;
        }
        if (textures.Length > 0)
        {
            parentFrames.GetChild(index).gameObject.SetActive(true);
            parentAvatars.GetChild(index).gameObject.SetActive(true);
            AnimatedRawImage.SetAnimatedTextures(parentAvatars.GetChild(index).GetChild(0).gameObject, textures);
        }
    }

    /// <summary>
    /// Fills a card only for an open level, then always wires the marker through
    /// InitializationClick. The card comes from the pool first, else from an active listed card
    /// with the same name, else a new instance under MissionArea. Stars, reward slots, box image
    /// and giver avatar are then set from progress and config.
    /// </summary>
    public void InitPrototypeMission(int idMission, int indexI)
    {
        SCRTasksRelations.TaskItem cnfTasks = ConfigLoader.TaskRelations.Task(idMission);
        ProgressCokies.Levels.LevelsItem lc = ProgressCokies.levels.GetLevelByID(idMission);
        if (lc.isOpen)
        {
            countinit++;
            RawImage getImage;
            PrototypeScript proto = null;
            if (stackOjbect.Count != 0)
            {
                proto = stackOjbect.Pop();
            }
            if (proto != null)
            {
                InitPrototypeGameObject = proto.gameObject;
                prot = proto;
                prot.isActive = true;
                InitPrototypeGameObject.SetActive(true);
                // A reused card hides its old reward images; the loop below shows again only the
                // slots it fills.
                for (int i = 0; i < prot.Rewars.transform.childCount; i++)
                {
                    prot.Rewars.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else
            {
                prot = null;
                SCRTasksRelations.TaskItem _task = ConfigLoader.TaskRelations.Task(idMission);
                prot = ListPrototype.Find(w => w.NameConfigMission == _task.name && w.isActive == true);
                if (prot == null)
                {
                    InitPrototypeGameObject = Instantiate(Prototype, MissionArea.transform);
                    prot = InitPrototypeGameObject.GetComponent<PrototypeScript>();
                    prot.isActive = true;
                    InitPrototypeGameObject.transform.localScale = Vector3.one;
                }
                else
                {
                    for (int i = 0; i < prot.Rewars.transform.childCount; i++)
                    {
                        prot.Rewars.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }

            }


            ListPrototype.Add(prot);
            prot.NameConfigMission = cnfTasks.name;

            for (int i = 0; i < prot.Stars.Count; i++)
            {
                // Shows the first rewardBluePrint stars; with 2 and three stars, stars 0 and 1
                // show.
                prot.Stars[i].gameObject.SetActive(i < lc.rewardBluePrint);
            }

            // One slot per reward. The card has three, so more than three rewards throw below.
            Reward[] rewards = new Reward[cnfTasks.rewards.Length];
            cnfTasks.rewards.CopyTo(rewards, 0);
            RewardWinBox.ComparerReward comparer = new RewardWinBox.ComparerReward();
            // Sorting a copy leaves the config array order unchanged.
            Array.Sort(rewards, comparer);
            SCRTasksRelations.TaskItem etTask = ConfigLoader.TaskRelations.Task(idMission);
            int countSpawns = prot.Rewars.transform.childCount;
            for (int i = 0; i < rewards.Length; i++)
            {

                // Reuses the card's child image for slot i, creating one only when the card has
                // fewer children.
                if (countSpawns > i)
                {
                    getImage = prot.Rewars.transform.GetChild(i).GetComponent<RawImage>();
                    getImage.gameObject.SetActive(true);
                }
                else
                {
                    getImage = Instantiate(ProtImageReward, prot.Rewars.transform);
                }
                prot.typeReward[i] = rewards[i].TypeReward;
                getImage.texture = SearchImageReward(rewards[i].TypeReward.ToString());
                prot._rewardText[i].text = "+ " + rewards[i].Suma.ToString();
                // Slots below rewardBluePrint are hidden, so rewards already taken disappear. With
                // rewardBluePrint 1 and three rewards, slots 1 and 2 stay visible.
                // FiltrToBluePrint relies on this visibility.
                getImage.gameObject.SetActive(i >= lc.rewardBluePrint);
                prot._rewardText[i].gameObject.SetActive(i >= lc.rewardBluePrint);
                prot.chestClose[i].gameObject.SetActive(i >= lc.rewardBluePrint);
                prot.SetDifficulty(lc.countWon);
                getImage.transform.localScale = Vector3.one;
                getImage.transform.localPosition = new Vector3(getImage.transform.localPosition.x, getImage.transform.localPosition.y, 0f);
            }
            // The box image appears once rewardBluePrint reaches 3.
            prot.BoxImage.SetActive(lc.rewardBluePrint >= 3);
            if (prot.AvatarsGanters != null)
            {
                prot.AvatarsGanters.GetComponent<RawImage>().texture = ConfigLoader.AvatarsMap.FindTexture(ConfigLoader.TaskRelations.Task(idMission).taskGiver);
            }
        }
        // Runs for closed levels too, so their markers are still set up.
        InitializationClick(idMission, lc.isOpen);

    }

    /// <summary>
    /// логика кликов
    /// </summary>
    /// <param name="idMission"></param>
    private void ClickHandlerMissionLoad(int idMission, int indexProt, bool isProt = false)
    {
        // The first click registers ClickMapClearMission as the back action; IsFiltr keeps it from
        // being registered twice.
        if (!IsFiltr)
        {
            MANInputBackManager.Instance.RegisterAction(ClickMapClearMission);
            IsFiltr = true;
        }
        LogicCrossMenu.Instance.ViewObjectCrossmenu.SetBriefing(false, 0);
        ListPrototype.ForEach(delegate (PrototypeScript item) { if (item.ActiveMission.activeSelf) { item.ActiveMission.SetActive(false); } });
        SpamPosition sp = PointMap.FindSpam(ConfigLoader.TaskRelations.Task(idMission).name);

        MusicManager.SetButtonMusic();
        int countBluePrint = 0;
        string lastNameLevel = string.Empty;
        // AllMission sets up cards and marker first, and the blueprint filter below then narrows
        // the cards further.
        AllMission(idMission, indexProt, isProt);
        // On a marker click with a pending blueprint search, the marker's cards stay visible only
        // if a reward slot has that type; the search is then cleared, so it applies to one click.
        if (isFindBl != string.Empty && !isProt && sp != null)
        {
            SCRTasksRelations.TaskItem task = ConfigLoader.TaskRelations.Task(idMission);
            PrototypeScript[] protos = new PrototypeScript[sp.CountMission];
            for (int i = 0; i < sp.CountMission; i++)
            {
                protos[i] = ListPrototype.Find(delegate (PrototypeScript w)
                {
                    return w.NameConfigMission == sp.ListMission[i];
                });
            }
            for (int i = 0; i < protos.Length; i++)
            {
                // A closed mission on the marker has no entry.
                if (protos[i] == null) { continue; }
                for (int j = 0; j < protos[i].typeReward.Length; j++)
                {
                    // Counts matching reward slots, not cards, so one card with two such slots
                    // counts 2.
                    if (protos[i].typeReward[j] == isFindBl)
                    {
                        countBluePrint++;
                    }
                }
            }
            if (countBluePrint != 0)
            {
                for (int i = 0; i < protos.Length; i++)
                {
                    if (protos[i] == null) { continue; }
                    protos[i].gameObject.SetActive(false);
                    for (int j = 0; j < protos[i].typeReward.Length; j++)
                    {
                        if (protos[i].typeReward[j] == isFindBl)
                        {
                            protos[i].gameObject.SetActive(true);
                            lastNameLevel = protos[i].NameConfigMission;
                            protos[i].ActiveMission.gameObject.SetActive(true);
                            break;
                        }
                    }
                }

            }
            isFindBl = string.Empty;
        }
        SCRTasksRelations.TaskItem _task = ConfigLoader.TaskRelations.Task(idMission);
        // Card clicks, and markers with one open mission, open the briefing for the clicked task;
        // otherwise a filter that left exactly one matching slot opens that card's task.
        if (isProt || sp.CountActiveMission == 1)
        {
            LogicCrossMenu.Instance.SetBriefing(idMission);
        }
        else if (!isProt && countBluePrint == 1 && lastNameLevel != string.Empty)
        {
            SCRTasksRelations.TaskItem blisTask = Array.Find(ConfigLoader.TaskRelations.tasks, w => w.name == lastNameLevel);
            if (blisTask != null)
            {
                LogicCrossMenu.Instance.SetBriefing(blisTask.id);
            }
        }
    }
    /// <summary>
    /// Логика реакции на клик
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isProt"></param>
    private void AllMission(int id, int indexProt, bool isProt)
    {
        // Clears the face-cycling block on all markers first. A card click marks that card alone,
        // scrolls smoothly to its marker and pins the marker to the task's giver face. A marker
        // click shows only the cards of the missions listed on it, restarts its animation and
        // highlights the card when exactly one is shown.
        int countAvatars = 0;
        SpamPosition spOld = PointMap.FindSpam(ConfigLoader.TaskRelations.Task(id).name);
        PointMap.ListNameScene.ForEach(delegate (SpamPosition item) { if (item.blockShowMordochka) { item.blockShowMordochka = false; } });

        if (isProt)
        {
            PrototypeScript prot = ListPrototype.Find(delegate (PrototypeScript w) { return w.NameConfigMission == ConfigLoader.TaskRelations.Task(id).name; });
            if (prot != null)
            {
                prot.ActiveMission.SetActive(false);
            }
            ScrollRect rect = transform.GetChild(1).GetComponent<ScrollRect>();
            RectTransform rects = rect.content;
            if (spOld != null)
            {
                vecLoc = spOld.GetComponent<RectTransform>().anchoredPosition;
                AvgAnchor = Vector2.zero - vecLoc;
                StartCoroutine(SetToPoint(AvgAnchor));
            }
            rect.normalizedPosition = new Vector2(Mathf.Clamp01(rect.normalizedPosition.x), Mathf.Clamp01(rect.normalizedPosition.y));
        }
        if (!isProt)
        {
            for (int i = 0; i < ListPrototype.Count; i++)
            {
                ListPrototype[i].gameObject.SetActive(false);
            }
            // Only listed missions that have a card, i.e. open ones, are shown; countAvatars
            // counts them.
            for (int i = 0; i < spOld.ListMission.Count; i++)
            {
                for (int j = 0; j < ListPrototype.Count; j++)
                {
                    if (ListPrototype[j].NameConfigMission == spOld.ListMission[i])
                    {
                        ListPrototype[j].gameObject.SetActive(true);
                        ListPrototype[j].ActiveMission.SetActive(false);
                        countAvatars++;
                    }
                }
            }
            Vector3 localScale = new Vector3(0.7f, 0.7f, 1);
            Vector3 localPosition = new Vector3(0, 4.404358f, 0);
            // Each wired marker's animation is turned off and the clicked marker's turned on, each
            // change landing at end of frame through SetAnimation.
            for (int i = 0; i < spawns.Count; i++)
            {
                StartCoroutine(SetAnimation(spawns[i], false));
            }
            StartCoroutine(SetAnimation(PointMap.FindSpam(ConfigTask.Task(id).name), true));
            SetImage(PointMap.FindSpam(ConfigTask.Task(id).name), id);
            if (countAvatars == 1)
            {
                PrototypeScript ps = ListPrototype.Find(w => w.gameObject.activeSelf);
                if (ps != null)
                {
                    ps.ActiveMission.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Disables marker animators at once, ahead of the end-of-frame changes started below.
            for (int i = 0; i < spawns.Count; i++)
            {
                spawns[i].AnimatorEffect.enabled = false;
            }
            SpamPosition sp = PointMap.FindSpam(ConfigTask.Task(id).name);
            SCRTasksRelations.TaskItem task = ConfigTask.Task(id);
            for (int i = 0; i < ListPrototype.Count; i++)
            {
                if (ListPrototype[i].NameConfigMission != task.name)
                {
                    ListPrototype[i].ActiveMission.SetActive(false);
                    ListPrototype[i].ClickMission.SetActive(false);
                }
                else
                {
                    ListPrototype[i].ClickMission.SetActive(true);
                }
            }
            Vector3 localScale = new Vector3(0.7f, 0.7f, 1);
            for (int i = 0; i < spawns.Count; i++)
            {
                StartCoroutine(SetAnimation(spawns[i], false));
            }
            if (sp != null)
            {
                SetImage(sp, id);
                // Stops MapAvatarsV3 from cycling this marker and sets both giver images to the
                // task's giver at full opacity, so no cross-fade is visible on it.
                sp.blockShowMordochka = true;
                StartCoroutine(SetAnimation(sp, true));

                RawImage bg = sp.imageGiver;
                sp.imageGiver.color = sp.imageGiverOne.color = Color.white;
                bg.texture = sp.imageGiverOne.texture = ConfigLoader.AvatarsMap.FindTexture(task.taskGiver);
                int siblPos = sp.transform.childCount;
                sp.NamePoint.text = string.Format("{0}", task.indexMapNumber);
                SetImage(sp, id);
            }
        }
        MusicManager.SetPlayMarkerInMap();
    }

    /// <summary>
    /// Disabling an active marker rebinds its animator first, resetting animated values at once;
    /// the enabled flag itself changes only at end of frame.
    /// </summary>
    private IEnumerator SetAnimation(SpamPosition spawn, bool enable)
    {
        if (!enable && spawn.gameObject.activeSelf)
        {
            spawn.AnimatorEffect.Rebind();
        }
        yield return new WaitForEndOfFrame();
        spawn.AnimatorEffect.enabled = enable;
    }

    /// <summary>
    /// Moves the scroll content to p over 0.5 seconds with a sine ease-out; at 0.25 seconds the
    /// factor is sin(π/4), about 0.71 of the way. Normalized positions are clamped to 0..1 each
    /// frame so the content stays in range, and the ScrollRect is looked up from child 1 when not
    /// yet known.
    /// </summary>
    private IEnumerator SetToPoint(Vector2 p)
    {
        float time = 0;
        if (rectSroll == null)
        {
            rectSroll = transform.GetChild(1).GetComponent<ScrollRect>();
        }
        Vector2 beginPos = rectSroll.content.anchoredPosition;
        float maxTime = 0.5f;
        while (time < maxTime)
        {
            time += Time.deltaTime;
            rectSroll.content.anchoredPosition = Vector2.Lerp(beginPos, p, Mathf.Sin((time / maxTime) * Mathf.PI / 2));
            rectSroll.verticalNormalizedPosition = Mathf.Clamp01(rectSroll.verticalNormalizedPosition);
            rectSroll.horizontalNormalizedPosition = Mathf.Clamp01(rectSroll.horizontalNormalizedPosition);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Нужен для того чтобы при выключении строки очищались что бы если потом захотим  посмотреть на какуюто точку не было проблем
    /// </summary>
    private void OnDisable()
    {
        // Unsubscribes the score handler so the hidden map gets no score updates.
        FBLeaderboard.OnScoresLoaded -= OnScoresLoaded;
        if (FBArea.activeSelf)
        {
            FBArea.SetActive(false);
            MissionArea.SetActive(true);
        }
        // Every card goes back to the pool hidden and inactive, ready for the next enable to pop.
        for (int i = 0; i < ListPrototype.Count; i++)
        {
            ListPrototype[i].gameObject.SetActive(false);
            ListPrototype[i].isActive = false;
            stackOjbect.Push(ListPrototype[i]);
        }
        ListPrototype.Clear();
        // A stored start position is put back on the scroll object and then forgotten.
        if (StartPosition != -Vector3.one)
        {
            transform.GetChild(1).position = StartPosition;
        }
        isFindBl = string.Empty;

        // Per-marker counters and avatar lists are reset; InitializationClick and
        // SetFaceBookElements fill them again.
        PointMap.ListNameScene.ForEach(delegate (SpamPosition item)
        {
            item.CountActiveMission = 0;
            item.listFaceBookAvatars.Clear();
            item.ShowFaceBookAvatars = 0;
        });
        for (int i = 0; i < PointMap.ListNameScene.Count; i++)
        {
            // Puts imageGiver back at the bottom of the draw order and both giver images at full
            // opacity on markers that were cycling.
            if (PointMap.ListNameScene[i].MorduChuvaki.Count > 1 && PointMap.ListNameScene[i].gameObject.activeSelf)
            {
                PointMap.ListNameScene[i].imageGiver.transform.SetSiblingIndex(0);
                PointMap.ListNameScene[i].imageGiver.color = Color.white;
                PointMap.ListNameScene[i].imageGiverOne.color = Color.white;
            }
        }
        for (int i = 0; i < PointMap.ListNameScene.Count; i++)
        {
            PointMap.ListNameScene[i].MorduChuvaki.Clear();
        }
        // Emptying initMission lets SetToSpawnPositionTask place every task again on the next
        // enable.
        initMission.Clear();
        StartPosition = -Vector3.one;
        if (SetImageFaceBook != null)
        {
            StopCoroutine(SetImageFaceBook);
        }
        MusicManager.StopGui();
    }
}
