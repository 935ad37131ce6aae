public class HomeTests
{
    [Fact]
    public void StartOpensTheSignPanelForANewPlayer()
    {
        string output = GameRun.Run("wait 1; show");
        Assert.Contains("scene Home", output);
        Assert.Contains("SignPanel", output);
        Assert.Contains("Sign in", output);
    }
}
