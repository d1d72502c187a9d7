/*
 * Runs the program's own command loop on typed input and reads its printed screens. The tests
 * check where a first run and a returning player land after the splash tap, and that the splash's
 * Facebook connect pays its configured reward only once. RunProgram swaps the console's input,
 * output and error, then puts all three back in finally.
 */
using System;
using System.IO;
using Lorvizo.Social;
using Xunit;

// The start as the program runs it, and the Facebook connect at the splash.
public class StartTests : GameTest
{
    // Runs the program on typed commands and returns what it printed.
    static string RunProgram(string commands)
    {
        var output = new StringWriter();
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out, oldError = Console.Error;
        Console.SetIn(new StringReader(commands));
        Console.SetOut(output);
        // Errors go to the same writer, so the returned text holds them too.
        Console.SetError(output);
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }
        return output.ToString();
    }

    [Fact]
    public void FirstRunTapLoadsTheTutorialLevel()
    {
        string screen = RunProgram("show\npress tapButton\nwait 2\nshow\nquit\n");
        Assert.Contains("button SplashScreen/tapButton", screen);
        // The whole printout is the assert message, so a failure shows what was on screen.
        Assert.True(screen.Contains("== Scene: Lvl_01_00"), screen);
    }

    [Fact]
    public void ReturningPlayerTapReachesTheHub()
    {
        ProgressCokies.progressGame.TutorialPassed = true;
        ProgressCokies.progressGame.CrossmenuPassed = true;
        // The restart reloads the game with both passed flags set.
        Restart();
        string screen = RunProgram("press tapButton\nwait 2\nshow\nquit\n");
        Assert.True(screen.Contains("== Scene: CrossMenu"), screen);
        Assert.True(screen.Contains("tap    Hub/MapObject"), screen);
    }

    [Fact]
    public void FacebookConnectAtTheSplashPaysOnce()
    {
        Load("Preloader");
        int coins = ProgressCokies.shop.money, gold = ProgressCokies.shop.premMoney, fuel = ProgressCokies.progressGame.CountFuel;
        Press("SplashScreen/fbButton");
        Assert.True(FBLeaderboard.IsUserLoggedIn);
        // Each currency grows by its own amount from the Facebook config.
        Assert.Equal(coins + DPGameConfig.GetFaceBook()["Coins"], ProgressCokies.shop.money);
        Assert.Equal(gold + DPGameConfig.GetFaceBook()["Gold"], ProgressCokies.shop.premMoney);
        Assert.Equal(fuel + DPGameConfig.GetFaceBook()["Fuel"], ProgressCokies.progressGame.CountFuel);
        Assert.Null(Program.Find("SplashScreen/fbButton"));
        Press("SplashScreen/fbScreen/_btnSing");
        Assert.Null(Program.Find("SplashScreen/fbScreen"));

        // A second connect pays nothing.
        FBLeaderboard.LogOut();
        FBLeaderboard.LogIn();
        Program.Run(1f);
        Assert.Equal(coins + DPGameConfig.GetFaceBook()["Coins"], ProgressCokies.shop.money);
    }
}
