using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The race: a mission started as the briefing starts it, driven with the HUD's buttons.
public class RaceTests : GameTest
{
    // The briefing's start: the mission's task and fuel, then its level with the HUD.
    protected void StartMission(int id)
    {
        Load("Preloader", 1f);
        Assert.True(MANLevelBuilder.LoadLevel(id));
        Program.Run(6f);
    }

    protected static bool Over
    {
        get { return MANGameManager.CurrentState == MANGameManager.eStates.FinishWin; }
    }

    // Holds the gas (in bursts of `hold` out of every 2.5 s when slow) until the mission ends,
    // taking the free revive.
    protected void Drive(float seconds, float hold = 2.5f)
    {
        for (float t = 0; t < seconds && !Over; t += 2.5f)
        {
            if (MANGameManager.CurrentState == MANGameManager.eStates.Revive)
                Press("Revive/freeButton");
            if (Time.timeScale == 0f)
                Press("dialogue/nextButton");
            var gas = Find("TypeControlsOne/Gas");
            PointerInput.Down(gas);
            Program.Run(hold);
            PointerInput.Up(gas);
            Program.Run(2.5f - hold);
        }
    }

    protected static CONPlayerControlls Player
    {
        get { return MANBaseManager.Instance.playerControlls; }
    }

    [Fact]
    public void WinPaysTheChestUnlocksTheNextMissionAndIsSaved()
    {
        StartMission(1);
        int money = ProgressCokies.shop.money;
        Drive(60);
        Program.Run(2f);

        Assert.True(Over);
        Assert.True(ProgressCokies.progressGame.lastResult);
        Assert.Equal(1, ProgressCokies.levels.GetLevelByID(1).rewardBluePrint);
        Assert.True(ProgressCokies.levels.GetLevelByID(2).activatedLevel);
        // The first chest holds 150 coins, on top of the kills and the leftovers.
        Assert.True(ProgressCokies.shop.money > money + 150);
        Find("FinishResult/ResultFinish");
        Press("FinishResult/RewardBox/Chest0", 6f);
        // One tap on exit sends the race one Exit.
        int exits = 0;
        LogicHUDController.Instance.SetValue += message => exits += message == "Exit" ? 1 : 0;
        Press("FinishResult/Buttons/ExitFinich", 3f);
        Assert.Equal(1, exits);
        Assert.Equal("CrossMenu", SceneManager.GetActiveScene().name);

        Restart();
        Assert.True(ProgressCokies.levels.GetLevelByID(1).won);
        Assert.Equal(1, ProgressCokies.levels.GetLevelByID(1).rewardBluePrint);
    }

    // Each task ends its own way: kills and the boss are judged at the finish, the clock runs
    // out, the convoy and the friend's car ride along.
    [Theory]
    [InlineData(3, 0f, false, "ResultByTime")]
    [InlineData(4, 2.5f, true, "ResultFinish")]
    [InlineData(5, 2.5f, false, "ResultDead")]
    [InlineData(5, 0.5f, true, "ResultFinish")]
    [InlineData(8, 2.5f, true, "ResultFinish")]
    public void TaskEndsWonOrLost(int id, float hold, bool won, string result)
    {
        StartMission(id);
        Drive(hold > 0 ? 200 : 0, hold);
        for (int i = 0; i < 30 && !Over; i++)
            Program.Run(5f);
        Program.Run(2f);

        Assert.True(Over);
        Assert.Equal(won, ProgressCokies.progressGame.lastResult);
        Assert.Equal(won, ProgressCokies.levels.GetLevelByID(id).won);
        Find("FinishResult/" + result);
    }

    [Fact]
    public void RocketsKillsOnTheHudDropsAndAKillsTaskWon()
    {
        StartMission(2);
        // The HUD's and the pause's task lines have the kills left; the briefing keeps its name.
        var line = Find("Tasks/TaskParent/Task1").GetComponent<UnityEngine.UI.Text>();
        Assert.Matches(@"^Kill \d+ enemies$", line.text);
        string title = LogicHUDController.Instance.brifWindows.MissionName.text;
        Press("HUD/Pause");
        Assert.Matches(@"^Kill \d+ enemies$", Find("TaskParentPause/Task1").GetComponent<UnityEngine.UI.Text>().text);
        Press("PauseObject/Resume");
        var pool = Object.FindObjectOfType<Pool>();
        bool dropped = false;
        int rockets = 0;
        Player.onRocketLaunch += fired => rockets += fired ? 1 : 0;
        for (int i = 0; i < 40 && !Over; i++)
        {
            Drive(2.5f);
            if (!Over)
                PointerInput.Press(Find("TypeControlsOne/Rocket"));
            dropped |= pool != null && pool.GetComponentsInChildren<ACTBooster>(true).Length > 0;
        }
        Program.Run(3f);

        Assert.True(ProgressCokies.progressGame.lastResult);
        Assert.True(ProgressCokies.progressGame.countKills >= 10);
        Assert.Equal(ProgressCokies.progressGame.countKills.ToString(), Find("Counters/Kills").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(dropped);
        Assert.True(rockets > 0);
        Assert.Equal("Kill 0 enemies", line.text);
        Assert.Equal(title, LogicHUDController.Instance.brifWindows.MissionName.text);
    }

    // The support bar's frame takes the support car's width.
    [Fact]
    public void SupportBarTakesTheSupportCarsWidth()
    {
        StartMission(4);
        Assert.Equal(100f * LogicHUDController.MINPROGRESBARCOOF, Find("SupportHpBarFrame").GetComponent<RectTransform>().sizeDelta.x, 2);
    }

    // With the friend's car along, a changed car's weapons drop an enemy once it dies.
    [Fact]
    public void ChangedCarDropsDeadEnemiesFromItsTargets()
    {
        StartMission(8);
        for (int i = 0; i < 20 && Player.Weapons[0].targets.Count == 0; i++)
            Drive(2.5f, 0.5f);
        var enemy = Player.Weapons[0].targets[0];
        var car = Object.Instantiate(ConfigLoader.CarUpgrade.Cars[0].Car).GetComponent<CONPlayerControlls>();
        Object.FindObjectOfType<MANPlayerManager>().ChangePlayer(car);
        enemy.GetComponent<CONDamageActor>().SetDamage(1e6f);
        Program.Run(1f);
        Assert.All(car.GetComponentsInChildren<ACTWeapon>(), w => Assert.DoesNotContain(enemy, w.targets));
    }

    // A blast set away from its object is measured from its set centre, and every body and plain
    // collider near it takes its share.
    [Fact]
    public void ExplosionHurtsAndPushesFromItsSetCentre()
    {
        var targets = new CONDamageActor[3];
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("Target" + i);
            go.layer = LayerMask.NameToLayer("Enemy");
            go.transform.position = new Vector3(20 + i, 0, 0);
            go.AddComponent<BoxCollider>();
            targets[i] = go.AddComponent<CONDamageActor>();
        }
        var body = targets[2].gameObject.AddComponent<Rigidbody>();
        var blast = new GameObject("Blast");
        blast.SetActive(false);
        var explosion = blast.AddComponent<ExplosionCenter>();
        explosion.radius = 6;
        explosion.power = 5;
        explosion.damage = 50;
        explosion.lifeTime = 1;
        explosion.useCustomTransform = true;
        explosion.transformation = new Vector3(21, 0, 0);
        blast.SetActive(true);
        Program.Run(0.2f);

        Assert.All(targets, t => Assert.True(t.Health < t.MaxHealth));
        Assert.True(body.velocity.x > 0);
    }

    // The brake and turbo buttons report press and release under one name.
    [Fact]
    public void BrakeAndTurboButtonsReportPressAndRelease()
    {
        var events = new System.Collections.Generic.List<string>();
        foreach (var name in new[] { "btn_brake", "btn_turbo" })
        {
            var button = new GameObject(name).AddComponent<ButtonEvents>();
            button.NewUp += (control, down) => events.Add(control + (down ? " down" : " up"));
            PointerInput.Down(button.gameObject);
            PointerInput.Up(button.gameObject);
        }
        Assert.Equal(new[] { "Brake down", "Brake up", "Turbo down", "Turbo up" }, events);
    }

    [Fact]
    public void DeathZoneSendsItsWaves()
    {
        StartMission(1);
        var zone = Object.FindObjectOfType<TRGDeathMatch>();
        for (int i = 0; i < 80 && Player.transform.position.x < zone.transform.position.x; i++)
            Drive(2.5f, 0.5f);
        Program.Run(5f);

        Assert.Empty(zone.carItems);
        Assert.False(Over);
    }

    [Fact]
    public void ReviveFreeFirstThenForAVideoOrDeclined()
    {
        StartMission(1);
        Drive(5);
        Player.SetDamage(1000, ACTDamageObject.eTypeDamage.None);
        Program.Run(3f);
        Assert.Equal(MANGameManager.eStates.Revive, MANGameManager.CurrentState);
        Assert.Null(Program.Find("Revive/btnClose"));
        Press("Revive/freeButton");
        Assert.Equal(MANGameManager.eStates.Game, MANGameManager.CurrentState);
        Assert.True(Player.Health > 0);
        Assert.Equal(1, ProgressCokies.progressGame.usedRevives);

        // The next offer is for gold or a video, or it can be declined.
        Restart();
        StartMission(1);
        Drive(5);
        Player.SetDamage(1000, ACTDamageObject.eTypeDamage.None);
        Program.Run(3f);
        Assert.False(Find("Revive/goldButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Press("Revive/watchButton");
        Assert.Equal(MANGameManager.eStates.Game, MANGameManager.CurrentState);
        Assert.True(Player.Health > 0);

        Restart();
        StartMission(1);
        Drive(5);
        Player.SetDamage(1000, ACTDamageObject.eTypeDamage.None);
        Program.Run(3f);
        Press("Revive/btnClose", 4f);
        Assert.True(Over);
        Assert.False(ProgressCokies.progressGame.lastResult);
        Find("FinishResult/ResultDead");
    }

    // An HP booster taken during the free offer ends it; the next offer's clock runs although the
    // free one had stopped it.
    [Fact]
    public void ReviveOfferAfterAnHpBoosterCountsDown()
    {
        StartMission(1);
        Player.SetDamage(1000, ACTDamageObject.eTypeDamage.None);
        Program.Run(8f);
        MANBaseManager.Instance.Booster(ACTBooster.eTypeBooster.Health, 500, Player);
        Program.Run(2f);
        Player.SetDamage(1000, ACTDamageObject.eTypeDamage.None);
        Program.Run(3f);
        var clock = Find("Revive/timeText").GetComponent<UnityEngine.UI.Text>();
        string shown = clock.text;
        Program.Run(1f);

        Assert.NotEqual(shown, clock.text);
    }

    [Fact]
    public void PauseResumeOptionsRestartAndExit()
    {
        StartMission(1);
        Assert.Equal(MANGameManager.eStates.Game, MANGameManager.CurrentState);
        Press("HUD/Pause");
        Assert.Equal(0f, Time.timeScale);
        Press("PauseObject/Resume");
        Assert.Null(Program.Find("PauseObject"));
        Assert.Equal(1f, Time.timeScale);

        Press("HUD/Pause");
        Press("PauseObject/ButtonOption");
        Find("HUD/OptionWindow");
        Input.SetKey(KeyCode.Escape, true);
        Program.Run(0.1f);
        Input.SetKey(KeyCode.Escape, false);
        Program.Run(1f);

        int fuel = ProgressCokies.progressGame.CountFuel;
        Press("PauseObject/Reset");
        Press("AreYouSureRestart/ButtonYesRestart", 8f);
        Assert.Equal(MANGameManager.eStates.Game, MANGameManager.CurrentState);
        Assert.True(ProgressCokies.progressGame.CountFuel < fuel);

        Press("HUD/Pause");
        Press("PauseObject/Exit");
        Press("AreYouSureWindow/AreYouYes", 3f);
        Assert.Equal("CrossMenu", SceneManager.GetActiveScene().name);
    }

    // The race's options hold the settings: the next control scheme shows its layout at once and
    // is kept.
    [Fact]
    public void OptionsInARaceChangeTheControlScheme()
    {
        StartMission(1);
        Press("HUD/Pause");
        Press("PauseObject/ButtonOption", 2f);
        Press("OptionWindow/Settings/ControlsPanel/NextControls");
        Find("TypeControlsTwo/Gas");
        Assert.Null(Program.Find("TypeControlsOne/Gas"));
        Assert.Equal(2, ProgressCokies.progressGame.controls);
        Press("Settings/BackButton", 2f);
        Press("PauseObject/Resume");
        Find("TypeControlsTwo/Gas");
    }

    // The swipe scheme has no buttons: a finger held on the screen's right half drives, a swipe
    // up launches a rocket.
    [Fact]
    public void SwipeSchemeIsPlayedWithTheHostsFingers()
    {
        StartMission(2);
        Press("HUD/Pause");
        Press("PauseObject/ButtonOption", 2f);
        Press("OptionWindow/Settings/ControlsPanel/NextControls");
        Press("OptionWindow/Settings/ControlsPanel/NextControls");
        Press("Settings/BackButton", 2f);
        Press("PauseObject/Resume");
        Assert.Equal(0, ProgressCokies.progressGame.controls);
        Assert.Null(Program.Find("TypeControlsOne/Gas"));
        Assert.Null(Program.Find("TypeControlsTwo/Gas"));
        int rockets = 0;
        Player.onRocketLaunch += fired => rockets += fired ? 1 : 0;
        float x = Player.transform.position.x;
        Program.Execute("touch 1000 360 6");
        Assert.True(Player.transform.position.x > x + 10f);
        Program.Execute("swipe up");
        Assert.Equal(1, rockets);
    }

    // The cheat switches the HUD's Canvas off: nothing of the HUD is on screen or can be pressed,
    // until the cheat is pressed again.
    [Fact]
    public void HudCheatHidesTheHud()
    {
        StartMission(1);
        GlobalGame.EnableCheats();
        Press("DebugModule/Debug");
        Press("DP Game Cheats/Disable/Enable HUD");
        Assert.Null(Program.Find("HUD/HUD/Pause"));
        Press("DP Game Cheats/Disable/Enable HUD");
        Press("HUD/HUD/Pause");
        Find("PauseObject/Resume");
    }

    [Fact]
    public void BriefingBoostersGoOnTheCar()
    {
        ProgressCokies.levels.GetLevelByID(0).won = true;
        ProgressCokies.levels.GetLevelByID(0).countWon = 1;
        ProgressCokies.shop.AddPremMoney(10, "test");
        StartMission(1);
        Assert.Equal(MANGameManager.eStates.BriefGame, MANGameManager.CurrentState);
        int rockets = Player.Rockets;
        Press("Briefing/rocketBooster");
        Press("Briefing/hpBooster");
        Press("Briefing/startButton");
        Assert.Equal(0, ProgressCokies.shop.premMoney);
        Assert.Equal(rockets + 3, Player.Rockets);
        Assert.True(Player.boosterHp > 0);
        Assert.Equal(MANGameManager.eStates.Game, MANGameManager.CurrentState);
    }

    [Fact]
    public void IntroEndsInTheGarageAndTheTutorialShowsItsTips()
    {
        Load("Preloader", 1f);
        MANLevelBuilder.LoadTutorial();
        // The raiders destroy the intro's car and the garage opens by itself.
        Program.Run(20f);
        Assert.Equal("GarageScene", SceneManager.GetActiveScene().name);

        StartMission(0);
        var shown = new System.Collections.Generic.HashSet<string>();
        PointerInput.Down(Find("TypeControlsOne/Gas"));
        for (int i = 0; i < 150; i++)
        {
            Program.Run(0.1f);
            foreach (var tip in new[] { "tutorialTurret", "tutorialRocket", "tutorialBrake" })
                if (Program.Find("HUD/" + tip) != null)
                    shown.Add(tip);
        }
        Assert.Equal(3, shown.Count);
    }
}
