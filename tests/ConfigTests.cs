using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The config rules the jobs rest on, and the data's consistency.
public class ConfigTests : GameTest
{
    static SCRTasksRelations.TaskItem[] Tasks { get { return ConfigLoader.TaskRelations.tasks; } }

    [Fact]
    public void MissionsOpenInOpenByOrderUntilAllAreWon()
    {
        // a fresh game opens the missions that nothing opens
        Assert.Equal(Tasks.Where(t => t.openBy.Length == 0).Select(t => t.id),
            Tasks.Where(t => ProgressCokies.levels.GetLevelByID(t.id).activatedLevel).Select(t => t.id));

        // win the open missions one at a time, as the race does
        var won = new HashSet<int>();
        while (true)
        {
            var next = Tasks.Select(t => ProgressCokies.levels.GetLevelByID(t.id)).FirstOrDefault(l => l.activatedLevel && !l.won);
            if (next == null) break;
            next.won = true;
            next.activatedLevel = false;
            won.Add(next.id);
            ProgressCokies.levels.CheckActivatedAfterWon(next.id);
            foreach (var t in Tasks.Where(t => ProgressCokies.levels.GetLevelByID(t.id).activatedLevel))
            {
                Assert.True(t.openBy.All(won.Contains), "mission " + t.id + " opened before all of " + string.Join(",", t.openBy));
            }
        }
        Assert.Equal(Tasks.Length, won.Count);
    }

    [Fact]
    public void UnknownMissionIdHasNoTaskNorLevel()
    {
        Assert.Null(ConfigLoader.TaskRelations.Task(999));
        int count = ProgressCokies.levels.levelTasks.Count;
        Assert.Null(ProgressCokies.levels.GetLevelByID(999));
        Assert.Equal(count, ProgressCokies.levels.levelTasks.Count);
    }

    [Fact]
    public void LevelStartChargesTheChosenCarsFuel()
    {
        GlobalGame.Instance.SetFuel(100, "test", "test");
        int[] need = { 5, 5, 6, 7, 8 };
        for (int car = 0; car < need.Length; car++)
        {
            ProgressCokies.progressGame.choosenCar = car;
            int fuel = ProgressCokies.progressGame.countFuel;
            Assert.True(MANGameManager.LoadLevelScene("Menu"));
            Program.Run(1);
            Assert.Equal(fuel - need[car], ProgressCokies.progressGame.countFuel);
        }

        // too little fuel: nothing charged, nothing loaded; a task without fuel cost loads anyway
        ProgressCokies.progressGame.countFuel = 4;
        Assert.False(MANGameManager.LoadLevelScene("Menu"));
        Assert.Equal(4, ProgressCokies.progressGame.countFuel);
        Assert.True(MANLevelBuilder.Restart(Tasks.First(t => t.task == MANTaskManager.eTypeTask.Tutorial).id));
        Program.Run(1);
        Assert.Equal(4, ProgressCokies.progressGame.countFuel);
    }

    [Fact]
    public void UpgradePriceAndBlueprintsFollowTheLevel()
    {
        JSONBundle[] first = DPPrices.GetCarUpgrade(2, 1, "rocket");
        Assert.Equal("Coins", DPPrices.CurrencyId2Name(first[0].prices[0].currencyId));
        Assert.Equal(new[] { 200, 2, 10 }, first.Select(b => b.prices[0].value));
        Assert.Equal("Blueprints", DPPrices.CurrencyId2Name(first[1].prices[0].currencyId));
        Assert.Equal("Gold", DPPrices.CurrencyId2Name(first[2].prices[0].currencyId));

        JSONBundle[] last = DPPrices.GetCarUpgrade(2, 4, "health");
        Assert.Equal("Gold", DPPrices.CurrencyId2Name(last[0].prices[0].currencyId));
        Assert.Equal(new[] { 40, 5, 40 }, last.Select(b => b.prices[0].value));

        // every car, stat and level has a price that grows with the level
        for (int car = 1; car <= ConfigLoader.CarUpgrade.Cars.Count; car++)
        {
            foreach (string key in new[] { "rocket", "health", "engine", "fuel" })
            {
                int[] blueprints = Enumerable.Range(1, 4).Select(l => DPPrices.GetCarUpgrade(car, l, key)[1].prices[0].value).ToArray();
                Assert.Equal(blueprints.OrderBy(b => b), blueprints);
                Assert.True(blueprints[0] > 0);
            }
        }
    }

    [Fact]
    public void BestOfferTakesTurnsByDay()
    {
        SCRShopMagazine shop = ConfigLoader.NewShop;
        var coins = SCRShopMagazine.eTypePurchases.Coins;
        Assert.NotSame(shop.GetBestOffer(0, coins), shop.GetBestOffer(1, coins));
        Assert.Same(shop.GetBestOffer(0, coins), shop.GetBestOffer(2, coins));
        // the shop's two ways of asking agree
        for (int day = 0; day < 5; day++)
        {
            Assert.Same(shop.GetBestOffer(day, coins), shop.GetBestOffer(shop.GetDayBestOffer(day, coins), coins));
        }
        Assert.Null(shop.GetBestOffer(3, SCRShopMagazine.eTypePurchases.MegaPack));
        Assert.Equal(0, shop.GetDayBestOffer(3, SCRShopMagazine.eTypePurchases.MegaPack));
    }

    [Fact]
    public void MegaPacksShowByWonLevelsUntilBoughtOrOver()
    {
        SCRShowMegapacks packs = ConfigLoader.ShowMegapacksLevels;
        Func<List<int>> shown = () => packs.GetShowMegapack(ProgressCokies.levels.CountWonLevels);
        Assert.Empty(shown());
        Assert.False(packs.GetActiveUpperMarker());

        foreach (int id in new[] { 0, 1 }) ProgressCokies.levels.GetLevelByID(id).won = true;
        Assert.Equal(new[] { 0 }, shown());
        Assert.True(packs.GetActiveWindow());
        packs.SetActiveWindow();
        Assert.False(packs.GetActiveWindow());

        foreach (int id in new[] { 2, 3, 4, 5 }) ProgressCokies.levels.GetLevelByID(id).won = true;
        Assert.Equal(new[] { 0, 1, 2 }, shown());
        ProgressCokies.progressGame.buyMegaPacks[0] = true;
        ProgressCokies.progressGame.TimeCloseMegaPack[1] = DateTime.UtcNow.AddMinutes(-1);
        Assert.Equal(new[] { 2 }, shown());
    }

    [Fact]
    public void EveryMissionHasItsLevelAndScene()
    {
        Assert.Equal(Tasks.Length, Tasks.Select(t => t.id).Distinct().Count());
        Assert.Equal(Enum.GetValues(typeof(MANTaskManager.eTypeTask)).Cast<MANTaskManager.eTypeTask>().OrderBy(t => t),
            Tasks.Select(t => t.task).Distinct().OrderBy(t => t));
        foreach (var task in Tasks)
        {
            Assert.All(task.openBy, id => Assert.NotNull(ConfigLoader.TaskRelations.Task(id)));
            Assert.NotNull(Resources.Load<TextAsset>(task.xmlLoad));
            Assert.Equal("Levels/" + task.sceneLoad, task.xmlLoad);
        }
        foreach (string scene in Tasks.Select(t => t.sceneLoad).Append("Lvl_01_00").Distinct())
        {
            SceneManager.LoadScene(scene);
            Program.Run(0.1f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void ConfigWordsExistInBothLanguages()
    {
        var keys = new List<string>();
        foreach (var t in Tasks) keys.AddRange(new[] { t.realNameMission, t.dialog, t.rewardDialog });
        keys.AddRange(ConfigLoader.DailyMission.missions.Concat(ConfigLoader.WeekMission.days.SelectMany(d => d.missions)).Select(m => m.description));
        foreach (var m in ConfigLoader.UniqueMission.listMission) keys.AddRange(new[] { m.NameMission, m.DialogMission, m.RewardDisalog });
        string dialogues = Path.Combine(AppContext.BaseDirectory, "Resources", "Dialogues");
        foreach (string file in Directory.GetFiles(dialogues, "*.json"))
        {
            keys.AddRange(ConfigLoader.Dialogue(Path.GetFileNameWithoutExtension(file)).phrases.SelectMany(p => new[] { p.speaker, p.text }));
        }
        foreach (string name in new[] { "CrossmenuTutorial", "TutMechanic", "TutMechanicEnd", "Epilogue1", "boss 1" })
        {
            Assert.NotNull(ConfigLoader.Dialogue(name));
        }

        LanguageManager words = LanguageManager.Instance;
        var allKeys = new Dictionary<string, List<string>>();
        foreach (string language in new[] { "ru", "en" })
        {
            words.ChangeLanguage(language);
            Assert.Equal(language, words.CurrentlyLoadedCulture.languageCode);
            Assert.Empty(keys.Distinct().Where(k => string.IsNullOrEmpty(words.GetTextValue(k))));
            allKeys[language] = words.GetAllKeys().OrderBy(k => k, StringComparer.Ordinal).ToList();
        }
        Assert.Equal(allKeys["en"], allKeys["ru"]);
    }
}
