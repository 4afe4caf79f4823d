using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstRunGrantsPostInstallBonusThatSurvivesRestart()
    {
        using (var d = new Driver())
        {
            d.Type("click UiButton Splash", "wait 5", "click UiButton ParentalOk", "wait 1", "click UiButton PostInstallOk");
            Assert.Contains("coins: 3000, yin-yangs: 5", d.Type("show"));
            d.Restart();
            Assert.Contains("coins: 3000, yin-yangs: 5", d.Type("show"));
        }
    }
}
