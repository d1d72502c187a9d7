/*
 * Runs the game's framework through its own calls and checks the results. Progress is written to
 * disk and read back after a quit and after a scene load. A malformed save still yields a playable
 * fresh game. Pause sets the time scale to zero and leaving it restores game time. The score sent
 * to the leaderboard encodes the level and the chosen car. The shop and interface sounds start and
 * stop.
 */
using System;
using System.IO;
using System.Linq;
using Lorvizo.Social;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The maker's framework as the game uses it: progress, pause, leaderboard score, sounds.
public class FrameworkTests : GameTest
{
    // A start on the same data folder, after the program quit (no explicit save).
    void StartAgain()
    {
        // Unlike Restart in GameTest, this neither calls ProgressCokies.Save nor clears the
        // statics. Only what the game itself wrote before quitting or loading a scene is read
        // back.
        EngineLoop.Reset();
        ProgressCokies.Reload();
        Scenes.Register();
    }

    [Fact]
    public void ProgressSurvivesQuitAndStart()
    {
        ProgressCokies.shop.SetMoney(1500, "test", "test");
        ProgressCokies.shop.AddPremMoney(40, "test");
        ProgressCokies.shop.cars[2].bought = true;
        ProgressCokies.shop.cars[2].damageProgress = 3;
        ProgressCokies.shop.upgrades.Add(new ProgressCokies.Shop.TimersUpgrade { car = 2, key = "Armor", timerStart = DateTime.UtcNow, totalTime = 120 });
        ProgressCokies.levels.GetLevelByID(0).won = true;
        // Winning level 0 and running this check unlocks level 1, which is asserted after the
        // start.
        ProgressCokies.levels.CheckActivatedAfterWon(0);
        int fuel = ProgressCokies.progressGame.CountFuel;
        // SetFuel with -5 spends five fuel. After the start, countFuel is five lower and the daily
        // fuel-used count is 5.
        Assert.True(GlobalGame.Instance.SetFuel(-5, "test", "test"));

        // StartAgain does not save, so this quit must write the progress for the asserts below to
        // pass.
        Application.Quit();
        StartAgain();

        Assert.Equal(1500, ProgressCokies.shop.Money);
        Assert.Equal(40, ProgressCokies.shop.premMoney);
        Assert.True(ProgressCokies.shop.cars[2].bought);
        Assert.Equal(3, ProgressCokies.shop.cars[2].damageProgress);
        Assert.Equal("Armor", ProgressCokies.shop.upgrades.Single().key);
        Assert.True(ProgressCokies.levels.GetLevelByID(0).won);
        Assert.True(ProgressCokies.levels.GetLevelByID(1).activatedLevel);
        Assert.Equal(fuel - 5, ProgressCokies.progressGame.countFuel);
        Assert.Equal(5, ProgressCokies.Daily.fuelUsed.count);
        // The 1500 coins also count toward the money achievement and the AssembleMoney daily
        // mission.
        Assert.Equal(1500, ProgressCokies.achivs.Magnat.currentCount);
        Assert.Equal(1500, ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.AssembleMoney).MyValues);

        // a scene load saves too
        ProgressCokies.shop.SetMoney(100, "test", "test");
        // Half a second on the Preloader is enough for the scene load to save. The read-back of
        // 1600, which is 1500 plus 100, shows that SetMoney adds to the balance rather than
        // setting it.
        Load("Preloader", 0.5f);
        StartAgain();
        Assert.Equal(1600, ProgressCokies.shop.Money);
    }

    [Fact]
    public void DamagedSaveStartsAFreshGame()
    {
        // With this malformed file in the data folder, the asserts expect a fresh game's defaults:
        // the first car owned, level 0 open and progress initialised.
        File.WriteAllText(Path.Combine(dataDir, "ProgressCokies.json"), "{ \"_shop\": [ broken");
        Assert.True(ProgressCokies.shop.cars[0].bought);
        Assert.True(ProgressCokies.levels.GetLevelByID(0).activatedLevel);
        Assert.True(ProgressCokies.progressGame.progressSet);
    }

    [Fact]
    public void PauseStopsGameTime()
    {
        // Pause is entered from Game so that ToPrevState below has Game to go back to.
        MANGameManager.StateChange(MANGameManager.eStates.Game);
        MANGameManager.StateChange(MANGameManager.eStates.Pause);
        Assert.Equal(0f, Time.timeScale);
        float t = Time.time;
        Program.Run(0.5f);
        // With timeScale at 0, half a second of frames leaves Time.time exactly where it was.
        Assert.Equal(t, Time.time);

        MANGameManager.ToPrevState();
        Assert.Equal(MANGameManager.eStates.Game, MANGameManager.CurrentState);
        Assert.Equal(1f, Time.timeScale);
        Program.Run(0.5f);
        Assert.True(Time.time > t);
    }

    [Fact]
    public void LevelStartScoreReadsBackFromTheLeaderboard()
    {
        // These choices become the fields of the score sent when level 12 starts.
        ProgressCokies.progressGame.choosenCar = 2;
        ProgressCokies.Shop.Car car = ProgressCokies.shop.cars[2];
        car.damageProgress = 3;
        car.armorProgress = 1;
        car.speedProgress = 0;
        car.fuelProgress = 4;
        FBLeaderboard.LogIn();
        Program.Run(0.1f);

        Assert.True(MANLevelBuilder.LoadLevel(12));
        Program.Run(3);
        Assert.Equal("Lvl_03_02", SceneManager.GetActiveScene().name);
        // The scores are read back after a restart, so they come from what was stored rather than
        // from memory.
        Restart();
        FBLeaderboard.LoadAppScores();

        // The decoded score is the level id 12, car 2, then damage 3, armor 1, speed 0 and fuel 4,
        // in the order set above.
        Assert.Equal(new[] { 12, 2, 3, 1, 0, 4 }, Lorvizo.Helpers.Decode(FBLeaderboard.users.Single().score));
    }

    [Fact]
    public void SoundAndMusicPlayAndStop()
    {
        MusicManager.SetShopMusic();
        // Single fails if no source, or more than one, is playing the shop sound.
        AudioSource sound = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name.EndsWith("SoundShopInterface"));
        MusicManager.StopShopMusic();
        Assert.False(sound.isPlaying);

        MusicManager.SetInterfaceMusic();
        AudioSource music = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name.EndsWith("InterfaceMusic"));
        Assert.True(music.loop);
        MusicManager.StopGui();
        Assert.False(music.isPlaying);
    }
}
