/*
 * Builds the race scenes from code rather than from scene files. RegisterLevels ties each level
 * scene named in the mission config to BuildLevel, which lays out a straight track of trigger
 * boxes chosen by the task's type, id and kill target. BuildHUD assembles the race interface under
 * one Canvas and fills the fields of VisibleHUDManager, LogicHUDController, the finish window and
 * its reward box with named children made through SceneChild and SceneSet. RaceHidden switches off
 * every window and element that starts unseen. The small Race helpers make repeated bars, task
 * lists and numbered children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization.Editor;

public static partial class Scenes
{
    // Every level scene that the mission config names, and the tutorial level.
    static void RegisterLevels()
    {
        // The foreach variable is fresh on each pass, so every registered lambda builds its own
        // task's level rather than the last one.
        foreach (var task in ConfigLoader.TaskRelations.tasks)
        {
            SceneManager.RegisterScene(task.sceneLoad, () => BuildLevel(task));
        }
        // A null task sends BuildLevel down its intro branch: cinematics instead of a race
        // manager, three raiders of type 2 far down the track, and no death zone, boss or tips.
        SceneManager.RegisterScene("Lvl_01_00", () => BuildLevel(null));
    }

    // A straight track along +x from the start at 0: an enemy activator every 20 units (as many
    // as a kill task needs, at least three), a death zone on every other mission, a boss before
    // the finish of a boss mission, control tips on the tutorial level.
    static void BuildLevel(SCRTasksRelations.TaskItem task)
    {
        // Tasks asking for fewer than three kills still get three enemies. With needValue 5 there
        // are 5 enemies and length = 120 + 100 = 220; with no task, 3 enemies and length 180.
        int enemies = task != null ? Mathf.Max(3, task.needValue) : 3;
        float length = 120 + enemies * 20;

        // The MainCamera tag is what Camera.main looks up, so the camera controller and other code
        // can reach this camera that way.
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CONCameraController>();

        var level = new GameObject("Level");
        level.AddComponent<MANLevelBuilder>();
        // A mission gets the race manager; the task-less level gets the cinematics manager
        // instead.
        if (task != null)
        {
            level.AddComponent<MANRaceManager>();
        }
        else
        {
            // The intro: its car stands in the scene and drives itself into the heavy raiders,
            // who destroy it.
            var car = Object.Instantiate(ConfigLoader.CarUpgrade.Cars[0].Car);
            // The intro car is an instance of the first configured car, and the cinematics manager
            // drives it through that car's own controls component.
            car.name = "IntroCar";
            level.AddComponent<MANCinematicsManager>().playerControlls = car.GetComponent<CONPlayerControlls>();
        }

        // Start stays at the origin and Finish sits at x = length, so the track runs the whole
        // length along +x.
        new GameObject("Start").tag = "Start";
        var finish = new GameObject("Finish");
        finish.tag = "Finish";
        finish.transform.position = new Vector3(length, 0, 0);

        var ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("Ground");
        // The ground is centred at length/2 and twice the track long. For length 180 it spans x
        // from -90 to 270, its top face at y = 0 and 40 units across the lanes.
        ground.transform.position = new Vector3(length / 2, -1, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(length * 2, 2, 40);

        new GameObject("Pool").AddComponent<Pool>();
        new GameObject("CarPoolEnemy").AddComponent<CarPoolEnemy>();

        // Only a task of the Tutorial type gets the four tips, at x 30, 60, 90 and 120, each 20
        // units wide.
        if (task != null && task.task == MANTaskManager.eTypeTask.Tutorial)
        {
            RaceTrigger<TRGTutorial>("Tip Acceleration", 30, 20).type = TRGTutorial.eTypeTutorialTip.Acceleration;
            RaceTrigger<TRGTutorial>("Tip ChangeWeapon", 60, 20).type = TRGTutorial.eTypeTutorialTip.ChangeWeapon;
            RaceTrigger<TRGTutorial>("Tip Rocket", 90, 20).type = TRGTutorial.eTypeTutorialTip.Rocket;
            RaceTrigger<TRGTutorial>("Tip BrakeSpeed", 120, 20).type = TRGTutorial.eTypeTutorialTip.BrakeSpeed;
        }
        // The intro's raiders come after the camera's pan, once Skip shows.
        for (int i = 0; i < enemies; i++)
        {
            // With a task the activators stand at 40, 60, 80 and so on; the intro's start at 160.
            // Mission enemies alternate types 0 and 1, while the intro uses type 2 only.
            var act = RaceTrigger<TRGEnemyActivator>("Enemy " + i, (task != null ? 40 : 160) + i * 20);
            act.typeCar = task != null ? i % 2 : 2;
            act.offset = new Vector3(25, 0, 0);
        }
        // Odd task ids get the death zone 60 units before the finish. For length 180 the zone is
        // at 120, with a type-0 car at 150 after 1 second and a type-1 car at 105 after 4, for a
        // needTime of 10.
        if (task != null && task.id % 2 == 1)
        {
            var zone = RaceTrigger<TRGDeathMatch>("Death Zone", length - 60);
            zone.needTime = 10;
            zone.carItems = new List<DeathZoneCars>
            {
                new DeathZoneCars { typeCar = 0, onTime = 1, coords = new Vector3(length - 30, 0, 0) },
                new DeathZoneCars { typeCar = 1, onTime = 4, coords = new Vector3(length - 75, 0, 0) }
            };
        }
        // Rescue missions place a friend trigger at x 60 that reacts to the Player tag.
        if (task != null && task.task == MANTaskManager.eTypeTask.RescueFriend)
        {
            // Where the friend is found: the friend's car, made waiting by the race, joins in.
            var found = RaceTrigger<CONTutorialVehicle>("Friend", 60);
            found.collideWithTag = "Player";
            found.onTutorialTrigger.AddListener(() =>
            {
                // The player manager and its companion are checked for null, so the trigger does
                // nothing if neither exists when it fires.
                var players = Object.FindObjectOfType<MANPlayerManager>();
                if (players != null && players.companionControlls != null)
                    players.companionControlls.gameObject.SetActive(true);
            });
        }
        // Kill-boss missions add a boss activator 40 units before the finish, with a larger offset
        // than the ordinary enemies.
        if (task != null && task.task == MANTaskManager.eTypeTask.KillBoss)
        {
            var act = RaceTrigger<TRGEnemyActivator>("Boss", length - 40);
            act.typeCar = 2;
            act.isBoss = true;
            act.offset = new Vector3(30, 0, 0);
        }
    }

    // A trigger across the lanes at x, width long.
    static T RaceTrigger<T>(string name, float x, float width = 2) where T : Component
    {
        // Width runs along the track and the box is 10 high and 40 across, so the trigger spans
        // every lane. The component is added after the collider, so it can find its collider from
        // its first callback.
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(width, 10, 40);
        return go.AddComponent<T>();
    }

    // The race HUD, loaded additively by the level. Windows start hidden; bars, buttons and
    // animators that the code reaches through a parent are placed under one.
    static void BuildHUD()
    {
        // Everything of the HUD hangs under this Canvas, so enabling or disabling it shows or
        // hides the whole interface.
        var root = new GameObject("HUD");
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        // The parts come before the controller, whose Start hides the pause window: the pause's
        // task line takes its words at the start, before the race writes the kill count in.
        var hud = SceneChild<VisibleHUDManager>(root, "HUD");
        var go = hud.gameObject;
        go.AddComponent<RectTransform>();
        hud.groupHud = go.AddComponent<CanvasGroup>();
        // RaceBar hands back the inner fill image, so these fields hold the part that is resized,
        // not the frame.
        hud.HpBarImage = RaceBar(go, "HpBar");
        hud.HpEnemyBar = RaceBar(go, "HpEnemyBar");
        hud.SupportHpBar = RaceBar(go, "SupportHpBar");
        hud.ProgressBar = RaceBar(go, "ProgressBar");
        hud.FuelImage = RaceBar(SceneChild(go, "FuelPanel"), "FuelBar");
        var counters = SceneChild(go, "Counters");
        hud.CountRockets = SceneChild<Text>(counters, "CountRockets");
        hud.textCount = SceneChild<Text>(counters, "Kills");
        // The friend's rocket counter lives inside a hidden FriendRockets group, so it shows only
        // when that group is switched on.
        hud.CountRocketFb = SceneChild<Text>(RaceHidden(SceneChild(go, "FriendRockets")), "CountRocketFb");
        // The combo pop-up and its "{n}x".
        hud.ComboKills = SceneChild<Animator>(go, "ComboKills");
        SceneChild<Text>(hud.ComboKills.gameObject, "Count");
        // The pause window is kept as the GameObject of its Animator; its buttons and fuel text
        // are its children, so they appear and vanish with it.
        hud.PauseObject = SceneChild<Animator>(go, "PauseObject").gameObject;
        hud.Resume = SceneChild<Button>(hud.PauseObject, "Resume");
        hud.Reset = SceneChild<Button>(hud.PauseObject, "Reset");
        hud.Exit = SceneChild<Button>(hud.PauseObject, "Exit");
        hud.ButtonOption = SceneChild<Button>(hud.PauseObject, "ButtonOption");
        hud.TextCountFuel = SceneChild<Text>(hud.PauseObject, "TextCountFuel");
        hud.AreYouSure = RaceHidden(SceneChild(go, "AreYouSureRestart"));
        hud.ButtonYesRestart = SceneChild<Button>(hud.AreYouSure, "ButtonYesRestart");
        hud.ButtonNoRestart = SceneChild<Button>(hud.AreYouSure, "ButtonNoRestart");
        var tasks = SceneChild(go, "Tasks");
        // The same six task lines are built twice, once for the race HUD and once inside the pause
        // window.
        hud.TaskParent = RaceTasks(tasks, "TaskParent");
        hud.TaskParentPause = RaceTasks(hud.PauseObject, "TaskParentPause");
        // RaceHidden returns the GameObject, so the typed component is fetched again with
        // GetComponent to fill the field.
        hud.AllyBar = RaceHidden(SceneChild<Scrollbar>(go, "AllyBar").gameObject).GetComponent<Scrollbar>();
        hud.TheftAuto = RaceHidden(SceneChild<Scrollbar>(go, "TheftAuto").gameObject).GetComponent<Scrollbar>();
        hud.SkipCinematics = RaceHidden(SceneChild<Button>(go, "SkipCinematics").gameObject).GetComponent<Button>();
        hud.Boosters = new GameObject[3];
        var boosters = SceneChild(go, "Boosters");
        for (int i = 0; i < 3; i++)
            hud.Boosters[i] = RaceHidden(SceneChild(boosters, "Booster" + i));
        hud.friendHp = RaceHidden(SceneChild<HUDFriendHpBar>(go, "friendHp").gameObject).GetComponent<HUDFriendHpBar>();
        hud.damageParent = RaceHidden(SceneChild(go, "damageParent"));
        // The control tips of the tutorial level, each with its words.
        foreach (var pair in new[] { "tutorialGas=Drive", "tutorialTurret=Shoot", "tutorialBrake=Drive", "tutorialRocket=Rocket" })
        {
            var kv = pair.Split('=');
            var tip = RaceHidden(SceneChild<Text>(go, kv[0]).gameObject);
            tip.AddComponent<LocalizedText>().localizedKey = "dlg_Tutorial" + kv[1] + "_1";
            SceneSet(hud, kv[0], tip);
        }
        hud.ParentHpBar = SceneChild<RectTransform>(go, "ParentHpBar").gameObject;
        hud.StatPlayer = SceneChild<RectTransform>(go, "StatPlayer").gameObject;
        hud.StatFbUser = SceneChild<RectTransform>(go, "StatFbUser").gameObject;
        hud.dialogue = RaceHidden(SceneChild<GUIDialogueController>(go, "dialogue").gameObject).GetComponent<GUIDialogueController>();
        // RaceFinish also sets the hud's result text and finish buttons, so it runs once the hud
        // exists.
        hud.FinishResult = RaceFinish(go, hud);

        var logic = root.AddComponent<LogicHUDController>();
        logic.HUD = hud;
        // Both layouts start hidden; the race shows the one of the chosen control scheme.
        var controls = RaceHidden(SceneChild(root, "TypeControlsOne"));
        logic.TypeControlsOne = controls;
        logic.Gas = SceneChild<GUIButtonSelect>(controls, "Gas");
        logic.Break = SceneChild<GUIButtonSelect>(controls, "Break");
        logic.Turrel = SceneChild<GUIButtonSelect>(controls, "Turrel");
        logic.rocket = SceneChild<GUIButtonSelect>(controls, "Rocket");
        controls = RaceHidden(SceneChild(root, "TypeControlsTwo"));
        logic.TypeControlsTwo = controls;
        logic.Gas2 = SceneChild<GUIButtonSelect>(controls, "Gas");
        logic.Break2 = SceneChild<GUIButtonSelect>(controls, "Break");
        logic.Turrel2 = SceneChild<GUIButtonSelect>(controls, "Turrel");
        logic.rocket2 = SceneChild<GUIButtonSelect>(controls, "Rocket");
        // The options window holds the settings, shown whenever the window is.
        logic.OptionWindow = SceneChild<Animator>(root, "OptionWindow").gameObject;
        // What AddSettings returns is removed from hiddenWindows, and the option window itself is
        // hidden next, so the settings follow that window's visibility.
        hiddenWindows.Remove(AddSettings(logic.OptionWindow.transform));
        RaceHidden(logic.OptionWindow);
        logic.AreYouSureWindow = RaceHidden(SceneChild(root, "AreYouSureWindow"));
        logic.AreYouYes = SceneChild<Button>(logic.AreYouSureWindow, "AreYouYes");
        logic.AreYouNo = SceneChild<Button>(logic.AreYouSureWindow, "AreYouNo");
        logic.AnimationFuel = SceneChild<Animator>(root, "AnimationFuel");
        logic.brifWindows = RaceHidden(SceneChild<GUIBriefingGame>(root, "Briefing").gameObject).GetComponent<GUIBriefingGame>();
        // The revive window is set by name through SceneSet. Its upper bar's shop and bar start
        // hidden inside it.
        var revive = RaceHidden(SceneChild<ReviveHUDWindow>(root, "Revive").gameObject).GetComponent<ReviveHUDWindow>();
        SceneSet(logic, "revive", revive);
        revive.upperBarGame = SceneChild<GUIUpperBarBriefing>(revive.gameObject, "upperBarGame");
        revive.upperBarGame.shop = RaceHidden(SceneChild<GUIShopMagazine>(revive.upperBarGame.gameObject, "shop").gameObject).GetComponent<GUIShopMagazine>();
        revive.upperBarGame.UpperBar = RaceHidden(SceneChild(revive.upperBarGame.gameObject, "UpperBar"));
        revive.novideo = RaceHidden(SceneChild<GUINoVideoAvailable>(revive.gameObject, "novideo").gameObject).GetComponent<GUINoVideoAvailable>();
        logic.bossHpBar = RaceHidden(SceneChild<GUIBossPbr>(root, "BossBar").gameObject).GetComponent<GUIBossPbr>();
        // The boss bar and the boss death animation each get their own three portraits, Boss0 to
        // Boss2.
        logic.bossHpBar.bossesPortraits = RaceChildren(logic.bossHpBar.gameObject, "Boss", 3);
        logic.bossHpBar.KillBoss = RaceHidden(SceneChild<GUIDeadAnimationBoss>(root, "BossDead").gameObject).GetComponent<GUIDeadAnimationBoss>();
        logic.bossHpBar.KillBoss.bossesPortraits = RaceChildren(logic.bossHpBar.KillBoss.gameObject, "Boss", 3);
    }

    // The results window with its reward chests, and the animator graph its coroutines wait on.
    static FinishWindow RaceFinish(GameObject parent, VisibleHUDManager hud)
    {
        var finish = SceneChild<FinishWindow>(parent, "FinishResult");
        var go = RaceHidden(finish.gameObject);
        finish.GlobalAnimator = go.AddComponent<Animator>();
        // Each transition is written "From>To": a win leads on to the mini chests and then to
        // opening the box, and a loss leads to the lose buttons.
        finish.GlobalAnimator.transitions = new[] { "WinRace>MiniChests", "MiniChests>OpenBox", "LoseRace>ButtonsLose" };
        // The left side names a field of the finish window and the right side the animator state
        // it holds. For example, ShowButtonLose is set to "ButtonsLose".
        foreach (var pair in new[] { "ShowButtonLose=ButtonsLose", "ShowButtonWin=ButtonsWin", "StartOpenBox=OpenBox", "StartOpenMiniChest=MiniChests" })
        {
            var kv = pair.Split('=');
            SceneSet(finish, kv[0], kv[1]);
        }
        finish.rewardGo = RaceChildren(go, "RewardImage", 6);
        SceneSet(finish, "TutorialButton", RaceHidden(SceneChild<Button>(go, "TutorialButton").gameObject).GetComponent<Button>());
        finish.miniChestOpen = new Animator[3];
        for (int i = 0; i < 3; i++)
            finish.miniChestOpen[i] = RaceHidden(SceneChild<Animator>(go, "MiniChest" + i).gameObject).GetComponent<Animator>();
        // One result object per eTypeOver value, named "Result" plus the value's name, so adding
        // an enum value adds a child.
        foreach (MANTaskManager.eTypeOver type in System.Enum.GetValues(typeof(MANTaskManager.eTypeOver)))
            finish.results.Add(new FinishWindow.ResultStruct { resultgo = SceneChild(go, "Result" + type), type = type });
        var buttons = RaceHidden(SceneChild(go, "Buttons"));
        hud.ResultText = SceneChild<ListText>(go, "ResultText");
        // The chained assignment makes the result text and the finish window share one
        // restart-fuel Text.
        hud.ResultText.TextCountFuelRestart = finish.TextCountFuelRestart = SceneChild<Text>(buttons, "RestartFuel");
        hud.ExitFinich = SceneChild<Button>(buttons, "ExitFinich");
        hud.ResetFinich = SceneChild<Button>(buttons, "ResetFinich");
        var records = SceneChild(go, "Records");
        finish.RecordObject = new ListText.RecordStruct { TimeRecord = RaceHidden(SceneChild(records, "TimeRecord")), KillRecord = RaceHidden(SceneChild(records, "KillRecord")), ComboRecord = RaceHidden(SceneChild(records, "ComboRecord")) };
        finish.keyLocalizionNumberMission = SceneChild<LocalizedText>(go, "NumberMissionKey");
        finish.keyLocalizionNumberMission.localizedKey = "mission_number";

        // The reward box and the finish window point at each other, and the box drives the finish
        // window's animator.
        var box = RaceHidden(SceneChild<RewardWinBox>(go, "RewardBox").gameObject).GetComponent<RewardWinBox>();
        finish.finishBoxReward = box;
        box.finishWindows = finish;
        SceneSet(box, "FinishWindowAnimator", finish.GlobalAnimator);
        box.AnimatorBox = new Animator[3];
        box.buttonBox = new Button[3];
        box.contextReward = new CardRewardInfo[3];
        // Each of the three chests gets its animator graph, a Button added to it, and a reward
        // card.
        for (int i = 0; i < 3; i++)
        {
            var chest = RaceHidden(SceneChild<Animator>(box.gameObject, "Chest" + i).gameObject);
            box.AnimatorBox[i] = chest.GetComponent<Animator>();
            box.AnimatorBox[i].transitions = new[] { "ChestAppear>ChestJiggle", "if_opened>ChestOpen", "ChestOpen>CardActivated" };
            box.buttonBox[i] = chest.AddComponent<Button>();
            box.contextReward[i] = SceneChild<CardRewardInfo>(chest, "Card");
            // The card's count and a picture of each reward type, the chest's own one shown.
            box.contextReward[i].TextReward = SceneChild<Text>(box.contextReward[i].gameObject, "TextReward");
            // Each card gets one picture per reward type listed in the config, named after that
            // type, so the card can switch on the one for its reward.
            foreach (var reward in ConfigLoader.TypeReward.RewardList)
            {
                var image = SceneChild<RawImage>(box.contextReward[i].gameObject, reward.TypeReward);
                image.texture = reward.Image;
                box.contextReward[i].rewardImages.Add(new CardRewardInfo.CardAndType { card = image.gameObject, Type = reward.TypeReward });
            }
        }
        hud.RewardInFinishNew = box.gameObject;
        return finish;
    }

    // Six task lines (finish, kills, boss, support, time, kills by time), each a text; the kill
    // lines name the count left with "*".
    static GameObject RaceTasks(GameObject parent, string name)
    {
        var tasks = SceneChild(parent, name);
        // The order of lines matters: index 1 and index 5 are the kill lines, and the loop below
        // keys them for localization by index.
        var lines = new[] { "Reach the finish", "Kill * enemies", "Kill the boss", "Bring the convoy through", "Reach the finish in time", "Kill * enemies in time" };
        for (int i = 0; i < lines.Length; i++)
        {
            var text = SceneChild<Text>(tasks, "Task" + i);
            text.text = lines[i];
            if (i == 1 || i == 5)
                text.gameObject.AddComponent<LocalizedText>().localizedKey = "week_KillEnemis";
        }
        return tasks;
    }

    // A bar frame holding its fill; the fill is returned.
    static Image RaceBar(GameObject parent, string name)
    {
        // The frame is given a 100 by 10 size and is not kept; only the fill inside it is
        // returned.
        var frame = SceneChild<Image>(parent, name + "Frame");
        frame.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 10);
        return SceneChild<Image>(frame.gameObject, name);
    }

    /// <summary>
    /// Children are named name0 to name(count-1), so RaceChildren(go, "Boss", 3) yields Boss0,
    /// Boss1 and Boss2.
    /// </summary>
    static GameObject[] RaceChildren(GameObject parent, string name, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
            list[i] = SceneChild(parent, name + i);
        return list;
    }

    /// <summary>
    /// RaceHidden returns the same object it deactivated, so it can wrap a SceneChild call inside
    /// an assignment.
    /// </summary>
    static GameObject RaceHidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }
}
