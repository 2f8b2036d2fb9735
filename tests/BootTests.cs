using Xunit;

public class BootTests
{
    [Fact]
    public void GameAssemblyLoads()
    {
        Assert.NotNull(typeof(UnityEngine.Object).Assembly);
    }
}
