using System;
using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

// The cloud save: progress saved to the cloud from one data folder is offered at the hub of a new
// install, after its tutorial, and Load puts it in place of the new progress.
public class CloudSaveTests : GameTest
{
    // A mission left through the pause menu, which saves to the cloud, then the hub.
    void ExitMission()
    {
        Load("Preloader", 1f);
        Assert.True(MANLevelBuilder.LoadLevel(1));
        Program.Run(6f);
        Press("HUD/Pause");
        Press("PauseObject/Exit");
        Press("AreYouSureWindow/AreYouYes", 3f);
        Assert.Equal("CrossMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewInstallLoadsTheCloudSaveAtTheHubAndKeepsIt()
    {
        ProgressCokies.progressGame.TutorialPassed = true;
        ProgressCokies.progressGame.CrossmenuPassed = true;
        ProgressCokies.levels.GetLevelByID(0).won = true;
        ProgressCokies.shop.money = 4321;
        ExitMission();

        // A new install: a fresh data folder, the same cloud.
        Restart();
        string newDir = dataDir + "-new";
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", newDir);
        try
        {
            // Its own mission and cloud save come before the hub's tutorial.
            ExitMission();
            Assert.Equal(0, ProgressCokies.shop.money);
            for (int i = 0; i < 4; i++)
                Press("Dialogue/nextButton");
            Press("CloudSave/loadButton", 3f);
            Assert.Equal(4321, ProgressCokies.shop.money);
            Assert.True(ProgressCokies.levels.GetLevelByID(0).won);
            Assert.Null(Program.Find("Dialogue/nextButton"));

            Restart();
            Load("CrossMenu");
            Assert.Equal(4321, ProgressCokies.shop.money);
            Assert.True(ProgressCokies.levels.GetLevelByID(0).won);
            Assert.Null(Program.Find("CloudSave/loadButton"));
        }
        finally
        {
            Directory.Delete(newDir, true);
        }
    }
}
