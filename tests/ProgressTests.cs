/*
 * Checks that gold, last level and line, the first-time flag, an upgrade level and an achievement
 * level set on a new player come back unchanged after a save and a restart.
 */
using Xunit;

public class ProgressTests
{
    [Fact]
    public void ProgressComesBackAfterARestart()
    {
        Play.NewPlayer();
        StaticData.gold = 700;
        StaticData.LastLevel = 3;
        StaticData.LastLine = 2;
        StaticData.first_time = false;
        StaticData.Upgrades[UpgradeType.Brakes].level = 2;
        StaticData.achivments["On Target"].SetLevel(1);
        // The save must come before the restart, because each value set above is expected back
        // afterwards.
        StaticData.Save();

        Play.Restart();

        Assert.Equal(700, StaticData.gold);
        Assert.Equal(3, StaticData.LastLevel);
        Assert.Equal(2, StaticData.LastLine);
        Assert.False(StaticData.first_time);
        Assert.Equal(2, StaticData.Upgrades[UpgradeType.Brakes].level);
        Assert.Equal(1, StaticData.achivments["On Target"].Level);
    }
}
