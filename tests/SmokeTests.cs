using Xunit;

public class SmokeTests
{
    [Fact]
    public void EndlessRunStarts()
    {
        Play.Run(GameMode.endless);
        Assert.Contains("scene: Main_Run", Play.Show());
        Assert.False(GameManager.isPause);
    }
}
