/*
 * Opens the saloon from the hub with its tutorials marked done, then taps givers and answers their
 * dialogues. The tests check which mission or prize each giver offers and what accepting pays or
 * opens. Answer skips the typed text before pressing Accept. A prize depends on a level set open,
 * won and winRewardSalon beforehand, and tookThePrize records it as paid so a second answer pays
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaloonTests : GameTest
{
    void OpenSaloon()
    {
        ProgressCokies.progressGame.CrossmenuPassed = true;
        // Past the saloon tutorials and the first forced garage visit.
        ProgressCokies.progressGame.TutorialSaloonMission = true;
        ProgressCokies.progressGame.TutorialSaloonReward = true;
        ProgressCokies.progressGame.showFirstGarage = true;
        Load("CrossMenu");
        MapTests.TapHub(LogicCrossMenu.EventWork.Bar);
    }

    // The dialogue typed out, then its button.
    void Answer()
    {
        Press("Saloon/Dialog/Skip");
        // Accept is followed by 3 s of play so the dialogue's result, such as the briefing
        // opening, has run before the asserts.
        Press("Saloon/Dialog/Accept", 3f);
    }

    [Fact]
    public void AGiverTellsItsMissionAndAcceptingOpensItsBriefing()
    {
        ProgressCokies.levels.GetLevelByID(1).activatedLevel = true;
        OpenSaloon();
        Press("Saloon/Givers/Giver2");
        Assert.Equal("1. Dust Road", Find("Saloon/Dialog/MissionName").GetComponent<Text>().text);
        Answer();
        // Accepting opens level 1, closes the saloon and leaves the map's briefing on that
        // mission.
        Assert.True(ProgressCokies.levels.GetLevelByID(1).isOpen);
        Assert.Null(Program.Find("Saloon"));
        Find("Map/Missions");
        Assert.Equal(1, LogicCrossMenu.Instance.ViewObjectCrossmenu.briefWindow.ActiveIdTask);
    }

    [Fact]
    public void AWonMissionsPrizeIsCollectedOnce()
    {
        ProgressCokies.Levels.LevelsItem level = ProgressCokies.levels.GetLevelByID(0);
        // The chained assignment sets all three flags true, which gives this won level a prize to
        // collect.
        level.isOpen = level.won = level.winRewardSalon = true;
        OpenSaloon();
        int coins = ProgressCokies.shop.money;
        Press("Saloon/Givers/Giver1");
        Assert.Equal("+300", Find("Saloon/Dialog/PrizeTexts/Prize2").GetComponent<Text>().text);
        Answer();
        // One Accept pays both prizes, 300 coins and armor blueprints, sets tookThePrize, removes
        // the giver's prize marker and closes the dialogue.
        Assert.True(level.tookThePrize);
        Assert.Equal(2, ProgressCokies.shop.bluePrintArmor);
        Assert.Equal(coins + 300, ProgressCokies.shop.money);
        Assert.Null(Program.Find("Saloon/Givers/Giver1/Prize"));
        Assert.Null(Program.Find("Saloon/Dialog"));
        // Back then leaves the saloon.
        Program.Execute("back");
        Assert.Null(Program.Find("Saloon"));
    }

    [Fact]
    public void TheDailyBlueprintMissionIsAcceptedThenPaidWhenItsGoalIsMet()
    {
        // Today's mission asks for an armor blueprint that an open mission still gives.
        ProgressCokies.levels.GetLevelByID(1).isOpen = true;
        ProgressCokies.levels.GetLevelByID(2).isOpen = true;
        OpenSaloon();
        Press("Saloon/Givers/DailyGiver");
        // Before accepting, the Accept button shows its continue text.
        Assert.True(Find("Saloon/Dialog/Accept/ContinueTxt").activeSelf);
        Answer();
        Assert.True(ProgressCokies.gamesMission.isUseExactor);

        ProgressCokies.GameMission.GameMissionItem goal = ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.Exactor);
        // MyValues is set straight to 1 to meet the goal without playing. The second Accept then
        // pays 300 coins and counts the mission in dayMissionExactor.
        goal.MyValues = 1;
        int coins = ProgressCokies.shop.money;
        Press("Saloon/Dialog/Accept");
        Assert.True(goal.isComplete);
        Assert.Equal(coins + 300, ProgressCokies.shop.money);
        Assert.Equal(1, ProgressCokies.gamesMission.dayMissionExactor);
    }

    [Fact]
    public void EachPrizeIsPaidOnceAndAGiversNextPrizeIsItsOwn()
    {
        foreach (int id in new[] { 2, 3 })
        {
            ProgressCokies.Levels.LevelsItem level = ProgressCokies.levels.GetLevelByID(id);
            level.isOpen = level.won = level.winRewardSalon = level.activatedLevel = true;
        }
        OpenSaloon();
        Press("Saloon/Givers/Giver3");
        // Giver4 is tapped while Giver3 still goes back to the row.
        Press("Saloon/Dialog/Close", 0.05f);
        Press("Saloon/Givers/Giver4");
        Answer();
        Press("Saloon/Givers/Giver3");
        Answer();
        Assert.True(ProgressCokies.levels.GetLevelByID(2).tookThePrize);
        Assert.True(ProgressCokies.levels.GetLevelByID(3).tookThePrize);
        int coins = ProgressCokies.shop.money;
        Press("Saloon/Givers/Giver4");
        Answer();
        // A giver whose prize is taken pays nothing on a second answer.
        Assert.Equal(coins, ProgressCokies.shop.money);

        // Mission 6 has the same giver as mission 2; its prize is the one offered next.
        ProgressCokies.Levels.LevelsItem next = ProgressCokies.levels.GetLevelByID(6);
        next.isOpen = next.won = next.winRewardSalon = true;
        // Leaving for home and tapping the bar again opens the saloon afresh, now with mission 6
        // won.
        LogicCrossMenu.Instance.ClickGoHome();
        Program.Run(2f);
        MapTests.TapHub(LogicCrossMenu.EventWork.Bar);
        Press("Saloon/Givers/Giver3");
        // Giver3 now offers mission 6, its next unclaimed prize.
        Assert.Equal("6. Bounty", Find("Saloon/Dialog/MissionName").GetComponent<Text>().text);
    }
}
