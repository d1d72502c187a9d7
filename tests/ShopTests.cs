/*
 * Opens the hub's shop on a chosen tab with a chosen amount of gold, then presses cards and tabs
 * to check what each purchase costs and gives. Gold buys coins, fuel and blueprints inside the
 * game. Store purchases go through InAppManager and pay only once Products.SetPaidForTest marks a
 * product as paid. Other tests check the log line for the opened tab, the switch to the gold tab
 * when gold is short, the best offer that changes by day, and the mega packs shown by won levels.
 */
using System;
using System.IO;
using HeroCraftSDK.API;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    // The hub with the shop open on a tab, as the top bar opens it; gold as given.
    GUIShopMagazine OpenShop(SCRShopMagazine.eTypePurchases tab, int gold)
    {
        ProgressCokies.progressGame.CrossmenuPassed = true;
        ProgressCokies.shop.AddPremMoney(gold, "test", "test");
        Load("CrossMenu");
        // The panel is the upper panel's shop, so SetPanel opens it as the top bar would, and the
        // 1 s run lets the tab build.
        GUIShopMagazine shop = GUIUpperPanel.Instance._newShopPanel;
        shop.SetPanel(tab);
        Program.Run(1f);
        return shop;
    }

    [Fact]
    public void TabsSwitchAndGoldBuysCoinsFuelAndBlueprints()
    {
        GUIShopMagazine shop = OpenShop(SCRShopMagazine.eTypePurchases.Coins, 100);
        int coins = ProgressCokies.shop.money;
        Press("Shop/ShopLayout/Card1/buyProduct");
        // The first coins card costs 10 gold here: 100 becomes 90 for 1000 coins.
        Assert.Equal(90, ProgressCokies.shop.premMoney);
        Assert.Equal(coins + 1000, ProgressCokies.shop.money);

        Press("Shop/Tabs/Fuel");
        Assert.True(Find("Shop/Tabs/Fuel/Selected").activeSelf);
        Find("Shop/ShopLayout/FuelTank");
        int fuel = ProgressCokies.progressGame.CountFuel;
        Press("Shop/ShopLayout/Card1/buyProduct");
        Assert.Equal(fuel + 10, ProgressCokies.progressGame.CountFuel);
        // The fuel tab's first card costs 10 more gold: 90 becomes 80 for 10 fuel.
        Assert.Equal(80, ProgressCokies.shop.premMoney);

        // The fuel tank's slot buys nothing.
        shop.ClickHadler(0);
        Assert.Equal(fuel + 10, ProgressCokies.progressGame.CountFuel);
        Assert.Equal(80, ProgressCokies.shop.premMoney);

        Press("Shop/Tabs/BluePrint");
        Press("Shop/ShopLayout/Card2/buyProduct");
        Assert.Equal(5, ProgressCokies.shop.bluePrintArmor);

        Press("Shop/Tabs/CarsBluePrints");
        Press("Shop/ShopLayout/Card1/buyProduct");
        Assert.Equal(1, ProgressCokies.shop.cars[1].BluePrint);
        // The armor and car blueprint buys together cost 40 gold, leaving 40 of the 80.
        Assert.Equal(40, ProgressCokies.shop.premMoney);
    }

    [Fact]
    public void FirstOpeningLogsTheTabAskedFor()
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Console output is captured so the shop's log can be read, and the old writer is put back
        // in finally even if opening fails.
        Console.SetOut(log);
        try
        {
            OpenShop(SCRShopMagazine.eTypePurchases.Coins, 0);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Shop visited {tab_id=Coins}", log.ToString());
        // The CarsBluePrints tab must not appear in the log.
        Assert.DoesNotContain("tab_id=CarsBluePrints", log.ToString());
    }

    [Fact]
    public void TooLittleGoldOpensTheGoldTabAndBuysNothing()
    {
        OpenShop(SCRShopMagazine.eTypePurchases.Coins, 5);
        int coins = ProgressCokies.shop.money;
        // 5 gold is less than the card's 10, so nothing is spent and the shop switches to the Prem
        // tab.
        Press("Shop/ShopLayout/Card1/buyProduct");
        Assert.Equal(5, ProgressCokies.shop.premMoney);
        Assert.Equal(coins, ProgressCokies.shop.money);
        Assert.True(Find("Shop/Tabs/Prem/Selected").activeSelf);
        Assert.Null(Program.Find("Shop/Tabs/Coins/Selected"));
    }

    [Fact]
    public void StorePurchasesAnswerUnpaidUnlessPaidByTheTest()
    {
        int restored = 0;
        System.Action<string, string, string> onRestore = (sku, price, currency) => restored++;
        // OnRestore is a static event, so the handler is removed below to keep it from outliving
        // this test.
        InAppManager.OnRestore += onRestore;
        OpenShop(SCRShopMagazine.eTypePurchases.Prem, 0);
        // Without a paid mark the store answers unpaid: no gold and no counted buy.
        Press("Shop/ShopLayout/Card1/buyProduct");
        Assert.Equal(0, ProgressCokies.shop.premMoney);
        Assert.Equal(0, ProgressCokies.progressGame.countBuys);

        InAppManager.instance.RestorePurchases();
        InAppManager.OnRestore -= onRestore;
        Assert.Equal(0, restored);

        // Marking Premium5 as paid lets Card5's purchase go through, which gives 1500 gold and one
        // counted buy.
        Products.SetPaidForTest(InAppSettings.instance.GetId(InAppSettings.Purchases.Premium5));
        Press("Shop/ShopLayout/Card5/buyProduct");
        Assert.Equal(1500, ProgressCokies.shop.premMoney);
        Assert.Equal(1, ProgressCokies.progressGame.countBuys);
    }

    [Fact]
    public void BestOfferTakesTurnsByDayAndIsPaidInGold()
    {
        // gameDays picks the best offer: day 1 shows coins only, day 2 coins and fuel.
        ProgressCokies.gamesMission.gameDays = 1;
        OpenShop(SCRShopMagazine.eTypePurchases.Coins, 100);
        Assert.Equal("+12000 Coins", Find("Shop/BestOffer/valueText").GetComponent<UnityEngine.UI.Text>().text);

        ProgressCokies.gamesMission.gameDays = 2;
        // Pressing the open tab again redraws the offer for the new day.
        Press("Shop/Tabs/Coins");
        Assert.Equal("+5000 Coins, +10 Fuel", Find("Shop/BestOffer/valueText").GetComponent<UnityEngine.UI.Text>().text);
        int coins = ProgressCokies.shop.money;
        int fuel = ProgressCokies.progressGame.CountFuel;
        Press("Shop/BestOffer/buyProduct");
        // This offer costs 30 gold: 100 becomes 70.
        Assert.Equal(70, ProgressCokies.shop.premMoney);
        Assert.Equal(coins + 5000, ProgressCokies.shop.money);
        Assert.Equal(fuel + 10, ProgressCokies.progressGame.CountFuel);
    }

    [Fact]
    public void MegaPacksShowByWonLevelsAndTheStoreLeavesThemUnbought()
    {
        // Four won levels show packs 1 and 2 but not pack 3.
        for (int id = 0; id < 4; id++)
            ProgressCokies.levels.GetLevelByID(id).won = true;
        OpenShop(SCRShopMagazine.eTypePurchases.MegaPack, 0);
        Assert.True(Find("Shop/MegaPacks/Pack1").activeSelf);
        Assert.True(Find("Shop/MegaPacks/Pack2").activeSelf);
        Assert.Null(Program.Find("Shop/MegaPacks/Pack3"));

        // Pressing BuyPrem with no gold leaves buyMegaPacks[0] false and gold at 0.
        Press("Shop/MegaPacks/Pack1/BuyPrem");
        Assert.False(ProgressCokies.progressGame.buyMegaPacks[0]);
        Assert.Equal(0, ProgressCokies.shop.premMoney);
    }
}
