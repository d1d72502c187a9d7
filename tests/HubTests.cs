/*
 * Drives the hub scene (CrossMenu) through presses, key events and console commands, and checks
 * both the views LogicCrossMenu exposes and the save in ProgressCokies. Tests cover opening and
 * closing the map, saloon and garage with back, and the double back that asks to quit. They also
 * cover the hub tutorial, the daily chest, week tasks, reward videos, the top bar and settings.
 * Rules beyond the scene are checked too, such as trimming extra saved cars and fuel regeneration
 * while away. Helpers write the save before Hub loads the scene, and Escape simulates one back
 * press.
 */
using System;
using System.Linq;
using Lorvizo.DebugModule;
using Lorvizo.Social;
using SmartLocalization;
using UnityEngine;
using Xunit;

// The hub: its objects and windows, the top bar, settings, and the rules under them.
public class HubTests : GameTest
{
    VisibleCrossMenu Hub(bool tutorialDone = true)
    {
        ProgressCokies.progressGame.TutorialPassed = true;
        ProgressCokies.progressGame.CrossmenuPassed = tutorialDone;
        Load("CrossMenu");
        return LogicCrossMenu.Instance.ViewObjectCrossmenu;
    }

    static void Escape(float after)
    {
        // Holds Escape down for one frame at 30 frames a second, so the game sees a single back
        // press, then releases it and lets `after` seconds run for the transition that follows.
        Input.SetKey(KeyCode.Escape, true);
        Program.Run(1f / 30f);
        Input.SetKey(KeyCode.Escape, false);
        Program.Run(after);
    }

    // Levels open on the map but not yet taken in the saloon, and levels won.
    static void Levels(int open, int won)
    {
        // Works by position in the configured task list: Levels(2, 0) opens the first two tasks
        // without taking them, and Levels(0, 5) marks the first five won without opening any.
        var tasks = ConfigLoader.TaskRelations.tasks;
        for (int i = 0; i < open; i++)
        {
            ProgressCokies.levels.GetLevelByID(tasks[i].id).isOpen = true;
            ProgressCokies.levels.GetLevelByID(tasks[i].id).activatedLevel = false;
        }
        for (int i = 0; i < won; i++)
            ProgressCokies.levels.GetLevelByID(tasks[i].id).won = true;
    }

    [Fact]
    public void HubObjectsOpenMapSaloonAndGarageAndBackClosesThem()
    {
        Levels(1, 0);
        var view = Hub();
        // The map object needs a level open on the map; the two seconds cover the transition.
        Press("MapObject", 2f);
        Assert.True(view.RealMap.activeSelf);
        Assert.Equal(MANGameManager.eStates.Map, MANGameManager.CurrentState);
        Escape(2f);
        Assert.False(view.RealMap.activeSelf);
        Assert.Equal(MANGameManager.eStates.CrossMenu, MANGameManager.CurrentState);

        Press("SaloonObject", 2f);
        Assert.True(view.BarElement.activeSelf);
        Escape(2f);
        Assert.False(view.BarElement.activeSelf);

        Press("GarageObject", 3f);
        Assert.Equal("GarageScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackFromTheMapThatTheSaloonOpenedForTheMapObjectReachesTheHub()
    {
        ProgressCokies.progressGame.TutorialSaloonMission = true;
        ProgressCokies.progressGame.TutorialMapStart = true;
        ProgressCokies.levels.GetLevelByID(1).activatedLevel = true;
        var view = Hub();
        // No mission taken yet: the map object opens the saloon, and taking a mission the map.
        Press("MapObject", 2f);
        Press("Saloon/Givers/Giver2");
        Press("Saloon/Dialog/Skip");
        Press("Saloon/Dialog/Accept", 3f);
        Assert.True(view.RealMap.activeSelf);
        // Two backs are needed from this map before the hub state returns.
        Escape(2f);
        Escape(2f);
        Assert.False(view.RealMap.activeSelf);
        Assert.Equal(MANGameManager.eStates.CrossMenu, MANGameManager.CurrentState);
    }

    [Fact]
    public void AHubReloadThatCutsATransitionShortLeavesBackWorking()
    {
        Hub();
        // The settings' transition is still running when the hub reloads, as the cloud save's Load does.
        Press("UpperPanel/settingsButton", 0.1f);
        MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu, false);
        Program.Run(3f);
        // Two backs within the half-second wait must still reach the quit question.
        Escape(0.1f);
        Escape(0.1f);
        Assert.True(LogicCrossMenu.Instance.ViewObjectCrossmenu.AreYouSure.activeSelf);
    }

    [Fact]
    public void ATapAfterASwipeOnTheHubEndsAsAClick()
    {
        Hub();
        Program.Execute("swipe up");
        var touches = new System.Collections.Generic.List<LogicCrossMenu.EventTouchAction>();
        // The listener is attached after the swipe, so only events from the tap are recorded.
        LogicCrossMenu.Instance.SetTypeTouch += t => touches.Add(t);
        Program.Execute("touch 640 200 0.2");
        Program.Run(0.1f);
        // Exactly two events are expected, in this order: none first, then clicked.
        Assert.Equal(new[] { LogicCrossMenu.EventTouchAction.none, LogicCrossMenu.EventTouchAction.clicked }, touches);
    }

    [Fact]
    public void ASaveWithMoreCarsThanTheGameKeepsItsCarsAndDropsTheRest()
    {
        // This is the configured car count that the loaded save must be trimmed to.
        int count = ConfigLoader.CarUpgrade.Cars.Count;
        ProgressCokies.shop.cars[1].bought = true;
        // Appends one extra car, so the save holds one more car than the config.
        ProgressCokies.shop.cars = ProgressCokies.shop.cars.Concat(new[] { new ProgressCokies.Shop.Car() }).ToArray();
        Hub();
        Assert.Equal(count, ProgressCokies.shop.cars.Length);
        Assert.True(ProgressCokies.shop.cars[1].bought);
    }

    [Fact]
    public void HubTutorialLeadsToTheSaloonAndDoubleBackAsksToQuit()
    {
        var view = Hub(false);
        // Four dialogue steps end the hub tutorial.
        for (int i = 0; i < 4; i++)
            Press("Dialogue/nextButton");
        Assert.True(ProgressCokies.progressGame.CrossmenuPassed);
        Assert.True(view.TintSallon.activeSelf);
        Press("MapObject", 2f);
        // During the tutorial the map object does not open the map, while the saloon is
        // highlighted.
        Assert.False(view.RealMap.activeSelf);

        // One back starts a half-second wait; a second back within it asks to quit.
        Escape(0.1f);
        Assert.False(view.AreYouSure.activeSelf);
        Escape(0.1f);
        Assert.True(view.AreYouSure.activeSelf);
        Press("AreYouSure/CancelExitButton");
        Assert.False(view.AreYouSure.activeSelf);

        Press("SaloonObject", 2f);
        Assert.True(view.BarElement.activeSelf);
        Assert.True(SaloonMan.ShowTutorialSaloon);
    }

    [Fact]
    public void QuitConfirmedAtTheHubEndsTheProgram()
    {
        Hub();
        Escape(0.1f);
        Escape(0.1f);
        bool quit = false;
        // Records that Application.quitting fired, which the OK press must cause.
        Application.quitting += () => quit = true;
        Press("AreYouSure/OKExitButton");
        Assert.True(quit);
    }

    [Fact]
    public void DailyChestGivesTheDaysPrizeThenWaitsForTheNext()
    {
        // Five levels are won before the hub opens.
        Levels(0, 5);
        Hub();
        int coins = ProgressCokies.shop.money;
        Press("ChestObject", 2f);
        Press("DailyReward/claimButton");
        // The first day's prize is listRewards[0].Suma coins.
        Assert.Equal(coins + ConfigLoader.DailyRewardNew.listRewards[0].Suma, ProgressCokies.shop.money);
        Assert.Equal(1, ProgressCokies.gamesMission.countOpenBox);
        // The next chest time lies in the future, so the next tap shows the timer instead of a
        // prize.
        Assert.True(ProgressCokies.gamesMission.openNextBox > DateTime.UtcNow);

        // Before the next chest is ready a tap shows the timer, and back closes it.
        Press("ChestObject");
        Assert.NotNull(Program.Find("NextChestTimer/timerText"));
        Escape(0.5f);
        Assert.Null(Program.Find("NextChestTimer/timerText"));
    }

    [Fact]
    public void WeekTasksPayAReachedMissionOnce()
    {
        Levels(2, 0);
        var view = Hub();
        var mission = ConfigLoader.WeekMission.days[ProgressCokies.gamesMission.dayTask].missions[0];
        // Setting the mission's value to its first threshold makes it reached without playing.
        ProgressCokies.gamesMission.GetMission(mission.typeTask).MyValues = mission.needValue[0];
        Press("TasksObject");
        Assert.True(view.weekMission.gameObject.activeSelf);
        int before = ProgressCokies.Daily.dailyTasksAchieved.count;
        Press("WeekTasks/claimButton");
        Assert.Equal(before + 1, ProgressCokies.Daily.dailyTasksAchieved.count);
        Assert.Equal(1, ProgressCokies.gamesMission.GetMission(mission.typeTask).CountComplited);
        // A second claim of the same mission adds nothing.
        Press("WeekTasks/claimButton");
        Assert.Equal(before + 1, ProgressCokies.Daily.dailyTasksAchieved.count);
        Escape(0.5f);
        Assert.False(view.weekMission.gameObject.activeSelf);
    }

    [Fact]
    public void RewardVideoAtTheHubPaysAndUsesTheQuota()
    {
        Levels(3, 0);
        var view = Hub();
        int left = -1;
        // Keeps the latest count reported for reward videos; calls for other types leave left as
        // it was.
        AdvertWrapper.instance.SetAdvert = (type, count) => left = type == AdvertWrapper.eRewardVideoType.Reward ? count : left;
        Press("VideoObject", 2f);
        Assert.True(view.rewardVideo.gameObject.activeSelf);
        int coins = ProgressCokies.shop.money, gold = ProgressCokies.shop.premMoney, fuel = ProgressCokies.progressGame.CountFuel;
        Press("RewardVideo/watchButton", 2f);
        Assert.False(view.rewardVideo.gameObject.activeSelf);
        // The prize varies, so any rise in coins, gold or fuel, or any blueprint at all, counts as
        // paid.
        Assert.True(ProgressCokies.shop.money > coins || ProgressCokies.shop.premMoney > gold || ProgressCokies.progressGame.CountFuel > fuel
            || ProgressCokies.shop.bluePrintArmor + ProgressCokies.shop.bluePrintDamage + ProgressCokies.shop.bluePrintFuel + ProgressCokies.shop.bluePrintSpeed > 0);
        // One of the day's four reward videos is spent.
        Assert.Equal(3, left);
    }

    [Fact]
    public void TopBarOpensTheShopOnItsTab()
    {
        Hub();
        Press("UpperPanel/_coinsButton", 2f);
        Assert.Equal(GUIUpperPanel.eTypePanel.Shop, GUIUpperPanel.Instance.typePanel);
        var shop = GUIUpperPanel.Instance._newShopPanel;
        Assert.True(shop.Active);
        // The coins tab is the one marked by its arrow.
        Assert.True(shop.typeButton.Find(b => b.typePanel == SCRShopMagazine.eTypePurchases.Coins).ArrowClick.activeSelf);
        Escape(2f);
        Assert.False(shop.Active);
        Assert.Equal(GUIUpperPanel.eTypePanel.Crossmenu, GUIUpperPanel.Instance.typePanel);
    }

    [Fact]
    public void SettingsSwitchControlsTutorialLanguageAndFacebook()
    {
        var view = Hub();
        Press("UpperPanel/settingsButton", 2f);
        Assert.True(view.SettingPanel.activeSelf);
        int controls = ProgressCokies.progressGame.controls;
        Press("ControlsPanel/NextControls");
        // Controls cycle through 0, 1 and 2 and wrap, so 2 goes to 0 and 1 goes to 2.
        Assert.Equal(controls == 2 ? 0 : controls + 1, ProgressCokies.progressGame.controls);

        Press("Settings/LanguageButton");
        // The word is read before switching, so it can be compared once the language is Russian.
        string word = MANLocalizationManager.Instance.GetWord("speaker_barman");
        Press("LanguagePanel/ru");
        Assert.Equal("ru", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.NotEqual(word, MANLocalizationManager.Instance.GetWord("speaker_barman"));

        bool loggedIn = FBLeaderboard.IsUserLoggedIn;
        Press("Settings/FaceBookLogout");
        Assert.NotEqual(loggedIn, FBLeaderboard.IsUserLoggedIn);

        bool tutorial = ProgressCokies.progressGame.showTutorial;
        // The toggle's change must last after the settings close with back.
        Press("Settings/tutorialToggle");
        Escape(2f);
        Assert.False(view.SettingPanel.activeSelf);
        Assert.NotEqual(tutorial, ProgressCokies.progressGame.showTutorial);
    }

    [Fact]
    public void ResetProgressStartsTheTutorial()
    {
        Hub();
        // Money is set so that the reset's zeroing can be seen.
        ProgressCokies.shop.money = 500;
        Press("UpperPanel/settingsButton", 2f);
        Press("Settings/ResetProgressButton");
        Press("ResetPanel/YesReset", 3f);
        Assert.Equal(0, ProgressCokies.shop.money);
        Assert.False(ProgressCokies.progressGame.TutorialPassed);
        Assert.Equal("Lvl_01_00", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CheatsTurnOnAtTheSixteenthTap()
    {
        Hub();
        Press("UpperPanel/settingsButton", 2f);
        Press("Settings/CreditsButton");
        // Cleared so the check sees only what these taps set.
        DebugFacade.CustomAction = null;
        for (int i = 0; i < 15; i++)
            UnityEngine.EventSystems.PointerInput.Press(Find("CreditsPanel/Logo"));
        Assert.Null(DebugFacade.CustomAction);
        Press("CreditsPanel/Logo");
        Assert.NotNull(DebugFacade.CustomAction);

        // The debug button opens the cheats.
        Press("DebugModule/Debug");
        int fuel = ProgressCokies.progressGame.CountFuel;
        Press("DP Game Cheats/Fuel add");
        // The Fuel add cheat gives 50 fuel.
        Assert.Equal(fuel + 50, ProgressCokies.progressGame.CountFuel);
    }

    [Fact]
    public void RateUsSendsHighRatingsToTheStoreAndNeverAsksAgain()
    {
        Hub();
        // The rate window is shown directly rather than waiting for the game to offer it.
        LogicCrossMenu.Instance.RateUsWindows.SetActive(true);
        Program.Run(0.1f);
        Press("RateUs/Star5");
        Press("RateUs/rateBtn");
        Assert.True(ProgressCokies.progressGame.rated);
        Assert.False(LogicCrossMenu.Instance.RateUsWindows.activeSelf);

        // Later leaves the question open; back closes the window the same way.
        ProgressCokies.progressGame.rated = false;
        LogicCrossMenu.Instance.RateUsWindows.SetActive(true);
        Escape(0.5f);
        Assert.False(LogicCrossMenu.Instance.RateUsWindows.activeSelf);
        Assert.False(ProgressCokies.progressGame.rated);
    }

    [Fact]
    public void FuelRegeneratesOverTimeAndWhileAwayUpToACapacityThatGrowsWithCars()
    {
        var game = GlobalGame.Instance;
        float capacity = game.maxCapacity;
        ProgressCokies.shop.cars[1].bought = true;
        game.UpdateMaxCapacity();
        // Buying a second car raises the capacity by addFuel.
        Assert.Equal(capacity + game.addFuel, game.maxCapacity);

        ProgressCokies.progressGame.CountFuel = 0;
        // Restarts the regeneration timer from now, so one cooldown plus a second yields exactly
        // one fuel.
        game.UpdateTimer();
        Program.Run(game.Cooldown + 1f);
        Assert.Equal(1, ProgressCokies.progressGame.CountFuel);

        // Three cooldowns away: three fuel on the next start, never above the capacity.
        ProgressCokies.progressGame.prevTimeDecrease = DateTime.UtcNow.AddSeconds(-3 * game.Cooldown - 1);
        Restart();
        GlobalGame.Init();
        Assert.Equal(4, ProgressCokies.progressGame.CountFuel);
        // Ten days away would give far more than the capacity, so the count stops at maxCapacity.
        ProgressCokies.progressGame.prevTimeDecrease = DateTime.UtcNow.AddDays(-10);
        Restart();
        Assert.Equal((int)GlobalGame.Instance.maxCapacity, ProgressCokies.progressGame.CountFuel);
    }

    [Fact]
    public void TheRestOfACooldownAwayStillCountsAfterTheNextStart()
    {
        ProgressCokies.progressGame.CountFuel = 0;
        // At 2.5 cooldowns away, two whole fuel are given and half a cooldown is carried over.
        ProgressCokies.progressGame.prevTimeDecrease = DateTime.UtcNow.AddSeconds(-2.5 * GlobalGame.Instance.Cooldown);
        Restart();
        GlobalGame.Init();
        Assert.Equal(2, ProgressCokies.progressGame.CountFuel);

        // Quit at once: half a cooldown is still owed on the next start.
        Restart();
        GlobalGame.Init();
        Program.Run(GlobalGame.Instance.Cooldown / 2 + 1f);
        Assert.Equal(3, ProgressCokies.progressGame.CountFuel);
    }

    static T Part<T>(GameObject parent) where T : Component
    {
        // Makes a child object named after the component type, keeping local coordinates, and
        // returns the added component.
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void DialogueCheckToolShowsEachMissionsWords()
    {
        var go = new GameObject("Check");
        // The object stays inactive while the fields are wired, so Unity does not run its Awake or
        // OnEnable before the tool has its Texts and Buttons.
        go.SetActive(false);
        var tool = go.AddComponent<TestLocalizationDialogues>();
        tool.MissionName = Part<UnityEngine.UI.Text>(go);
        // One Text serves both name fields.
        tool.dialogueName = tool.rewardDialogueName = Part<UnityEngine.UI.Text>(go);
        tool.dialogue = Part<UnityEngine.UI.Text>(go);
        tool.rewardDialogues = Part<UnityEngine.UI.Text>(go);
        tool.next = Part<UnityEngine.UI.Button>(go);
        tool.prev = Part<UnityEngine.UI.Button>(go);
        go.SetActive(true);
        Program.Run(0.1f);
        // The tool starts on the first configured task, and next moves it to the second.
        Assert.Equal(ConfigLoader.TaskRelations.tasks[0].name, tool.MissionName.text);
        UnityEngine.EventSystems.PointerInput.Press(tool.next.gameObject);
        Assert.Equal(ConfigLoader.TaskRelations.tasks[1].name, tool.MissionName.text);
        Assert.NotEqual("ERROR", tool.dialogue.text);
    }

    static string[] Music()
    {
        // Collects the clip names of every AudioSource that is playing and has a clip.
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToArray();
    }

    [Fact]
    public void MusicFollowsTheScreen()
    {
        Levels(1, 0);
        Hub();
        Assert.Contains("InterfaceMusic", Music());
        Press("MapObject", 2f);
        Assert.Contains("MapMusic", Music());
        Assert.DoesNotContain("InterfaceMusic", Music());
    }
}
