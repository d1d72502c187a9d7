/*
 * Checks the mission map opened from the hub. It covers which missions the save opens after each
 * win, and how cards and markers show rewards, stars and difficulty. It also covers filtering by
 * marker and by blueprint search, and what starting a mission does with fuel, unowned cars and
 * friends. OpenLevels writes the save, OpenMap loads the hub and taps the map object, and Cards
 * reads the visible cards in hierarchy order. TapHub and OpenLevels are internal static, so other
 * tests can reuse them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    // Missions given and accepted (by task id), past the hub tutorial.
    internal static void OpenLevels(params int[] ids)
    {
        // Also marks the hub tutorial passed, so the hub opens without it; each id is both given
        // (activated) and open.
        ProgressCokies.progressGame.CrossmenuPassed = true;
        foreach (int id in ids)
        {
            ProgressCokies.levels.GetLevelByID(id).activatedLevel = true;
            ProgressCokies.levels.GetLevelByID(id).isOpen = true;
        }
    }

    // A tap on the hub object that opens the map or the saloon.
    internal static void TapHub(LogicCrossMenu.EventWork work)
    {
        // Taps the first hub object whose click work matches, then waits three seconds for its
        // window.
        PointerInput.Press(LogicCrossMenu.Instance.ListObjectCollider.Find(o => o.WorkClick == work).Obj);
        Program.Run(3f);
    }

    void OpenMap()
    {
        Load("CrossMenu");
        TapHub(LogicCrossMenu.EventWork.LoadMap);
    }

    static PrototypeScript[] Cards()
    {
        Transform area = Program.Find("Map/Missions/MissionArea").transform;
        // Only active children count, so hidden pooled cards are skipped; the order follows the
        // hierarchy.
        return Enumerable.Range(0, area.childCount).Select(i => area.GetChild(i))
            .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<PrototypeScript>()).ToArray();
    }

    static GUIBriefingWindow Briefing
    {
        get { return LogicCrossMenu.Instance.ViewObjectCrossmenu.briefWindow; }
    }

    [Fact]
    public void MissionsOpenInOpenByOrderUntilAllAreWon()
    {
        var tasks = ConfigLoader.TaskRelations.tasks;
        // a fresh game opens the missions that nothing opens
        Assert.Equal(tasks.Where(t => t.openBy.Length == 0).Select(t => t.id),
            tasks.Where(t => ProgressCokies.levels.GetLevelByID(t.id).activatedLevel).Select(t => t.id));

        // win the open missions one at a time, as the race does
        var won = new HashSet<int>();
        while (true)
        {
            // Picks the first given, unwon mission in config order; each pass wins a new one, so
            // the loop ends.
            var next = tasks.Select(t => ProgressCokies.levels.GetLevelByID(t.id)).FirstOrDefault(l => l.activatedLevel && !l.won);
            if (next == null) break;
            next.won = true;
            next.activatedLevel = false;
            won.Add(next.id);
            ProgressCokies.levels.CheckActivatedAfterWon(next.id);
            foreach (var t in tasks.Where(t => ProgressCokies.levels.GetLevelByID(t.id).activatedLevel))
            {
                // Every given mission must have all of its openBy missions already won.
                Assert.True(t.openBy.All(won.Contains), "mission " + t.id + " opened before all of " + string.Join(",", t.openBy));
            }
        }
        // The loop stops when no mission is left to win, and equal counts mean every task was
        // reached by wins alone.
        Assert.Equal(tasks.Length, won.Count);
    }

    [Fact]
    public void OpenMissionsShowInOrderWithRewardsStarsAndDifficulty()
    {
        OpenLevels(0, 1, 2);
        ProgressCokies.Levels.LevelsItem first = ProgressCokies.levels.GetLevelByID(0);
        first.won = true;
        first.countWon = 1;
        first.rewardBluePrint = 1;
        OpenMap();

        PrototypeScript[] cards = Cards();
        // Cards run highest first, so the first mission is the last card.
        Assert.Equal(new[] { "M1_03", "M1_02", "M1_01" }, cards.Select(c => c.NameConfigMission));
        Assert.Equal("1. Dust Road", cards[1].NameMission.text);
        Assert.Equal(new[] { "+ 150", "+ 2", "+ 2" }, cards[1]._rewardText.Select(t => t.text));
        // The first mission: one prize taken (one star, its reward hidden), won once.
        Assert.Equal(1, cards[2].Stars.Count(s => s.activeSelf));
        Assert.False(cards[2]._rewardText[0].gameObject.activeSelf);
        // Difficulty shows Mark1, while Mark2 does not exist.
        Assert.True(Find("Markers/M1_01/Difficulty/Mark1").activeSelf);
        Assert.Null(Program.Find("Markers/M1_01/Difficulty/Mark2"));
        // A closed mission of this stage shows its marker, shut; later stages hide theirs.
        Assert.False(Find("Markers/M1_04").GetComponent<Button>().interactable);
        Assert.Null(Program.Find("Markers/M2_01"));
    }

    [Fact]
    public void TappingAMarkerFiltersTheListAndOpensItsBriefing()
    {
        OpenLevels(0, 1, 2);
        OpenMap();
        Press("Markers/M1_02");
        Assert.Equal(new[] { "M1_02" }, Cards().Select(c => c.NameConfigMission));
        // The briefing is for task id 1, the mission behind M1_02.
        Assert.True(Briefing.IsActive);
        Assert.Equal(1, Briefing.ActiveIdTask);

        Press("Map/Missions/MapButton");
        Assert.Equal(3, Cards().Length);
        Assert.False(Briefing.IsActive);
    }

    [Fact]
    public void AReopenedMapShowsEachCardsOwnKillCountAndBox()
    {
        OpenLevels(2, 9);
        ProgressCokies.levels.GetLevelByID(2).rewardBluePrint = 3;
        OpenMap();
        // The whole list, lowest first: closing pools the cards so that they swap missions.
        Press("Map/Missions/MapButton");
        Press("UpperPanel/backButton", 2f);
        TapHub(LogicCrossMenu.EventWork.LoadMap);

        PrototypeScript[] cards = Cards();
        Assert.Equal(new[] { "Kill 20 enemies", "Kill 10 enemies" }, cards.Select(c => c.tasks[0].textTask.text));
        Assert.Equal(new[] { false, true }, cards.Select(c => c.BoxImage.activeSelf));
    }

    [Fact]
    public void BlueprintSearchShowsOnlyMissionsStillGivingIt()
    {
        OpenLevels(0, 1, 2);
        // Set before the map opens; the map shows only missions still giving that blueprint, opens
        // the briefing of the first and clears the search.
        MissionLoadMultiTasks.findBl = "BluePrintEngine";
        OpenMap();
        Assert.Equal(new[] { "M1_02" }, Cards().Select(c => c.NameConfigMission));
        Assert.Equal(1, Briefing.ActiveIdTask);
        Assert.Equal(string.Empty, MissionLoadMultiTasks.findBl);
    }

    [Fact]
    public void StartingAMissionChargesItsFuel()
    {
        OpenLevels(1);
        ProgressCokies.progressGame.CountFuel = 20;
        OpenMap();
        Press("Markers/M1_02");
        // The fuel price depends on the chosen car.
        int cost = DPGameConfig.GetNeedFuel(ProgressCokies.progressGame.choosenCar);
        Assert.Equal("-" + cost, Find("Briefing/countFuel").GetComponent<Text>().text);
        Press("Briefing/startBtn", 3f);
        Assert.Equal(20 - cost, ProgressCokies.progressGame.CountFuel);
    }

    [Fact]
    public void TooLittleFuelOpensTheFuelShop()
    {
        OpenLevels(1);
        ProgressCokies.progressGame.CountFuel = 1;
        OpenMap();
        Press("Markers/M1_02");
        Press("Briefing/startBtn", 3f);
        // No fuel is charged, the hub stays loaded and the shop's fuel tab is selected.
        Assert.Equal(1, ProgressCokies.progressGame.CountFuel);
        Assert.Equal("CrossMenu", SceneManager.GetActiveScene().name);
        Assert.True(Find("Shop/Tabs/Fuel/Selected").activeSelf);
    }

    [Fact]
    public void AMissionForACarNotOwnedSendsToTheGarage()
    {
        OpenLevels(7);
        ProgressCokies.progressGame.CountFuel = 20;
        OpenMap();
        Press("Markers/M2_02");
        Press("Briefing/startBtn", 3f);
        // Mission 7 needs a car the fresh save lacks, so the garage opens and fuel stays at 20.
        Assert.Equal("GarageScene", SceneManager.GetActiveScene().name);
        Assert.Equal(20, ProgressCokies.progressGame.CountFuel);
    }

    [Fact]
    public void TheBriefingListsFriendsWithTheirCarsAndStats()
    {
        OpenLevels(1);
        OpenMap();
        // Single fails if there is no Viper or more than one.
        GUIFriendObject viper = Object.FindObjectsOfType<GUIFriendObject>().Single(f => f.playerName.text == "Viper");
        // The order is damage, armor, speed, fuel.
        Assert.Equal(new[] { "2", "1", "2", "1" }, new[] { viper.damageText, viper.armorText, viper.speedText, viper.fuelText }.Select(t => t.text));
        Assert.Equal(new[] { false, true, false, false, false }, viper.cars.Select(c => c.activeSelf));
        PointerInput.Press(viper.playButton.gameObject);
        Assert.Equal(2, MANLevelBuilder.friendId);
    }
}
