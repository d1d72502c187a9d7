using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void PreloaderShowsTheSplash()
    {
        Load("Preloader");
        Find("SplashScreen/tapButton");
    }
}
