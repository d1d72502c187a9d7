/*
 * Checks two interstitial rules: no ad is shown before three levels are won, and none is shown
 * again soon after one has closed. It also checks that a change of money writes the session start
 * and the new coin balance to standard output. That output is where the analytics reports appear.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

// The interstitials' rules, and what the game reports to analytics.
public class AdvertTests : GameTest
{
    [Fact]
    public void InterstitialsShowFromTheThirdWinAndNotTwiceInSixMinutes()
    {
        ProgressCokies.levels.GetLevelByID(0).won = true;
        AdvertWrapper ads = AdvertWrapper.instance;
        // The six minutes since the start have passed.
        typeof(AdvertWrapper).GetField("loadedAdvertisement", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(ads, DateTime.UtcNow.AddMinutes(-7));
        // Only level 0 is won here, so the request is refused even though the time rule is already
        // met.
        Assert.False(ads.RequestInterstitialAd());

        for (int id = 1; id < 3; id++)
            ProgressCokies.levels.GetLevelByID(id).won = true;
        bool closed = false;
        Assert.True(ads.RequestInterstitialAd(() => closed = true));
        // One second of frames lets the ad that was shown close and run the callback.
        Program.Run(1f);
        Assert.True(closed);
        // The ad that just closed counts as recent, so this second request is refused.
        Assert.False(ads.RequestInterstitialAd());
    }

    [Fact]
    public void SessionAndBalanceGoToAnalytics()
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            ProgressCokies.shop.SetMoney(321, "Race", "Finish");
        }
        finally
        {
            // The console is restored even if SetMoney throws, so later tests still write to the
            // real output.
            Console.SetOut(console);
        }
        Assert.Contains("session_start", log.ToString());
        Assert.Contains("coins_balance=" + ProgressCokies.shop.money, log.ToString());
        Assert.True(ProgressCokies.shop.money >= 321);
    }
}
