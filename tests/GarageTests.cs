/*
 * Drives the garage scene through its buttons and checks the save state in ProgressCokies.shop
 * after each step. It covers upgrades paid in coins or gold plus blueprints, their timers and gold
 * rush price, and collecting a finished upgrade. It also covers building a car from blueprints,
 * buying the premium car, and the photo with its logo. Each test first calls Garage to write the
 * save and load the scene, then presses buttons by path and moves game time on with Program.Run or
 * a press's wait.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The garage: upgrades with their timers, rushing and collecting, building a car
// from blueprints, the premium car, and the photo shared on Facebook.
public class GarageTests : GameTest
{
    /// <summary>
    /// Read on every use rather than cached, so the tests see whichever shop object ProgressCokies
    /// holds at that moment.
    /// </summary>
    static ProgressCokies.Shop Shop { get { return ProgressCokies.shop; } }

    // A player past the tutorial with the first car, then the garage.
    void Garage(int coins, int gold, int armorBlueprints, int armorLevel = 0)
    {
        // Every value is written before Load, so the scene starts from this save; the car-building
        // test edits the shop the same way before calling here.
        ProgressCokies.progressGame.TutorialPassed = true;
        Shop.cars[0].bought = true;
        Shop.cars[0].armorProgress = armorLevel;
        Shop.SetMoney(coins, "test", "");
        Shop.AddPremMoney(gold, "test", "");
        Shop.bluePrintArmor = armorBlueprints;
        Load("GarageScene");
    }

    /// <summary>
    /// Opens the armor upgrade and confirms it in the buy panel; tests whose player cannot pay use
    /// it too, and then nothing is bought.
    /// </summary>
    void BuyArmor()
    {
        Press("Upgrades/Armor/button");
        Press("BuyPanel/buyButton");
    }

    string Text(string path)
    {
        // Returns the shown string of the UI Text on the object found at this path.
        return Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void UpgradeBoughtWithCoinsAndBlueprintsStartsItsTimer()
    {
        // With 1000 coins and 10 blueprints at level 0, the asserts below show the first level
        // costs 100 coins and 2 blueprints and takes 30 seconds.
        Garage(1000, 0, 10);
        Press("Upgrades/Armor/button");
        Assert.Equal("00:00:30", Text("BuyPanel/_timeText"));
        Press("BuyPanel/buyButton");

        Assert.Equal(900, Shop.Money);
        Assert.Equal(8, Shop.bluePrintArmor);
        // Buying does not raise the level; it rises only when the finished upgrade is collected.
        Assert.Equal(0, Shop.cars[0].armorProgress);
        // Assert.Single also checks that the upgrade list holds exactly one entry.
        Assert.Equal("Armor", Assert.Single(Shop.upgrades).key);
        // Find is called here for the boost button's presence alone; its result is unused.
        Find("Timer1/_boostButton");
        Assert.Equal("00:00:29", Text("Timer1/_time"));
    }

    [Fact]
    public void LastLevelIsPaidInGold()
    {
        // At armor level 3 the upgrade takes 20 gold (30 to 10) and 5 blueprints (10 to 5), and no
        // coins.
        Garage(1000, 30, 10, 3);
        BuyArmor();

        Assert.Equal(10, Shop.premMoney);
        Assert.Equal(1000, Shop.Money);
        Assert.Equal(5, Shop.bluePrintArmor);
        Assert.Single(Shop.upgrades);
    }

    [Theory]
    [InlineData(50, 10)]
    [InlineData(1000, 1)]
    public void ShortOfCoinsOrBlueprintsBuysNothingAndOpensTheShop(int coins, int blueprints)
    {
        // With 50 coins the 100-coin price is missed, and with 1 blueprint the 2 needed are
        // missed; either way nothing changes and the top panel shows the shop.
        Garage(coins, 0, blueprints);
        BuyArmor();
        Program.Run(2f);

        Assert.Equal(coins, Shop.Money);
        Assert.Equal(blueprints, Shop.bluePrintArmor);
        Assert.Empty(Shop.upgrades);
        Assert.Equal(GUIUpperPanel.eTypePanel.Shop, GUIUpperPanel.Instance.typePanel);
    }

    [Fact]
    public void RushPriceFallsWithTheTimeLeftAndGoldFinishesTheUpgrade()
    {
        // The last armor level takes 300 s; the full rush price is 5 minutes at 2 gold a minute.
        Garage(0, 40, 10, 3);
        // Gold left after the level price: 40 - 20 = 20.
        BuyArmor();
        Assert.Equal("10", Text("Timer1/priceMoney"));
        // Half of the 300 s has gone, so the price halves from 10 to 5.
        Program.Run(150f);
        Assert.Equal("5", Text("Timer1/priceMoney"));

        Press("Timer1/_boostButton");

        // After the rush, 20 - 5 = 15 gold remains.
        Assert.Equal(15, Shop.premMoney);
        Find("Timer1/_setButton");
        Assert.True(Shop.upgrades[0].ready);
        // Rushing makes the upgrade ready but leaves the level at 3 until it is collected.
        Assert.Equal(3, Shop.cars[0].armorProgress);
    }

    [Fact]
    public void RushWithoutEnoughGoldIsRefused()
    {
        Garage(1000, 0, 10);
        BuyArmor();
        // With 0 gold the rush opens the coins window instead of charging.
        Press("Timer1/_boostButton");

        Assert.Equal(0, Shop.premMoney);
        Assert.True(GUIUpperPanel.Instance.CoinsWindow.gameObject.activeSelf);
        Assert.False(Shop.upgrades[0].ready);
        Find("Timer1/_boostButton");

        // Back closes the not-enough-gold window and leaves the garage open.
        Program.Execute("back");
        Assert.False(GUIUpperPanel.Instance.CoinsWindow.gameObject.activeSelf);
        Find("Timer1/_boostButton");
    }

    [Fact]
    public void FinishedUpgradeIsCollectedAndRaisesTheLevel()
    {
        Garage(1000, 0, 10);
        BuyArmor();
        // These are exactly the first level's 30 s; finishing alone does not raise the level.
        Program.Run(30f);
        Assert.Equal(0, Shop.cars[0].armorProgress);

        Press("Timer1/_setButton");

        Assert.Equal(1, Shop.cars[0].armorProgress);
        Assert.Empty(Shop.upgrades);
        Assert.Equal("125/200", Text("Upgrades/Armor/progressText"));
        // Program.Find returns null for a missing object, so this checks that the collect button
        // is gone.
        Assert.Null(Program.Find("Timer1/_setButton"));
    }

    [Fact]
    public void UpgradeTimeRunsOnWhileTheGameIsClosed()
    {
        Garage(1000, 0, 10);
        BuyArmor();
        // The save outlives Restart; moving the start 31 s back, past the 30 s timer, stands for
        // time spent with the game closed.
        Restart();
        Shop.upgrades[0].timerStart = DateTime.UtcNow.AddSeconds(-31);
        Load("GarageScene");

        Find("Timer1/_setButton");
        Press("Timer1/_setButton");
        Assert.Equal(1, Shop.cars[0].armorProgress);
    }

    [Fact]
    public void CarIsBuiltFromBlueprintsAndItsBuildRushedWithGold()
    {
        // This is set before Garage loads the scene, so car 1 appears with its two blueprints.
        Shop.cars[1].BluePrint = 2;
        Garage(0, 100, 0);
        Assert.Equal(1, GUIGarageModel.currentCar);

        Press("Blueprints/constructBtn");
        Assert.True(Shop.cars[1].building);
        // Just under 120 s of building left: one whole minute at 3 gold a minute.
        Assert.Equal("3", Text("BuyBtn/PriceText"));
        Press("Blueprints/BuyBtn");
        // The 3-gold rush price is taken from 100 gold.
        Assert.Equal(97, Shop.premMoney);
        Press("Blueprints/buildBtn", 3f);

        Assert.True(Shop.cars[1].bought);
        Assert.False(Shop.cars[1].building);
        Assert.Null(Program.Find("Blueprints/buildBtn"));
    }

    [Theory]
    [InlineData(200, true)]
    [InlineData(100, false)]
    public void PremiumCarIsBoughtWithGold(int gold, bool bought)
    {
        Garage(0, gold, 0);
        // Three steps of the next button reach car index 3.
        for (int i = 0; i < 3; i++)
            Press("Cars/NextButton");
        Assert.Equal(3, GUIGarageModel.currentCar);

        Press("GoldCard/PremiumCar/buyBtn", 3f);

        Assert.Equal(bought, Shop.cars[3].bought);
        // With 200 gold the car costs 150, leaving 50; with 100 gold it is refused, the gold is
        // unchanged and the shop opens.
        Assert.Equal(bought ? 50 : 100, Shop.premMoney);
        Assert.Equal(bought ? GUIUpperPanel.eTypePanel.Garage : GUIUpperPanel.eTypePanel.Shop, GUIUpperPanel.Instance.typePanel);
    }

    [Fact]
    public void TheNewCarsRevealLeavesPartsTaggedNoGameShaderAsTheyAre()
    {
        Garage(0, 200, 0);
        for (int i = 0; i < 3; i++)
            Press("Cars/NextButton");
        // A part with a shader and color of its own, such as the car's lights.
        MeshRenderer lights = new GameObject("Lights").AddComponent<MeshRenderer>();
        lights.tag = "NoGameShader";
        // The part is parented to car 3's skinner before the purchase, so the reveal after the buy
        // passes over it.
        lights.transform.SetParent(UnityEngine.Object.FindObjectOfType<GUIGarageCarSelect>().carSkinners[3].transform, false);
        lights.material.shader = Shader.Find("Lights");
        lights.material.color = Color.red;

        Press("GoldCard/PremiumCar/buyBtn", 10f);

        Assert.True(Shop.cars[3].bought);
        Assert.Equal("Lights", lights.material.shader.name);
        Assert.Equal(Color.red, lights.material.color);
    }

    [Fact]
    public void PhotoOfTheCarIsSharedOnFacebook()
    {
        Garage(0, 0, 0);
        Press("View/previewButton");
        Press("Photo/captureButton");
        Find("PhotoWindow/content").GetComponent<CustomInputField>().text = "My war car";
        Press("PhotoWindow/shareButton");

        // The shared text is read back from Facebook.json in the test data directory.
        Assert.Contains("My war car", File.ReadAllText(Path.Combine(dataDir, "Facebook.json")));
        Find("Photo/Success/OkSuccesBtn");
        // The photo window closes after sharing while the success dialog with its OK button stays.
        Assert.Null(Program.Find("Photo/PhotoWindow"));
    }

    [Fact]
    public void ThePhotosLogoIsStampedWhereItStandsOnTheLandscapePicture()
    {
        Garage(0, 0, 0);
        GUIPhotoWindow window = Find("Photo").GetComponent<GUIGarageSnapshotManager>().photoWindow;
        // An opaque 4 x 4 logo, its centre on the picture's right edge (half way across) and top.
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 4; x++)
                window.icoTexture.sprite.texture.SetPixel(x, y, Color.red);
        window.icoTexture.GetComponent<RectTransform>().anchoredPosition = new Vector2(50f, 0f);
        Press("View/previewButton");
        Press("Photo/captureButton");

        Assert.Equal(1280, window.newTexture.width);
        // The capture is 1280 wide, and the red pixel is checked at x = (1280 - 4) / 2 = 638, y =
        // 720 - 4 = 716.
        Assert.Equal(Color.red, window.newTexture.GetPixel((1280 - 4) / 2, 720 - 4));
    }
}
