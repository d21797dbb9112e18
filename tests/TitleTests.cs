using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleLeadsToLevelSelectAndCountsPersist()
    {
        using (var game = new GameRun())
        {
            string first = game.Play("wait 1.1", "show", "click TapToStart", "wait 0.5", "show", "key S", "show");
            Assert.Contains("TapToContinue: 点击开始游戏", first);
            Assert.Contains("scene LevelSelect", first);
            Assert.Contains("Tili: 20/20", first);
            Assert.Contains("Coins: 0", first);
            Assert.Contains("Diamonds: 0", first);
            Assert.Contains("Tili: 19/20", first);

            string second = game.Play(GameRun.FromLevelSelect("show"));
            Assert.Contains("Tili: 19/20", second);
        }
    }
}
