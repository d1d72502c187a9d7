using Xunit;

public class SmokeTests
{
    [Fact]
    public void InAppWrapperiOSHasOneInstance()
    {
        Assert.Same(InAppWrapperiOS.instance, InAppWrapperiOS.instance);
    }
}
