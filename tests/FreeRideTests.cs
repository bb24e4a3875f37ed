/*
 * Checks the free-ride rules: fares paid per boarded passenger, the fines for a red semaphore, for
 * speeding and for a skipped station, losing when the coins run out, and a line's end opening the
 * next line. Each test starts with Play.Ride, which makes a new player with the given coins and
 * open lines. It then drives with text commands and waits with Play.Until or Play.UntilFine, which
 * step 30 frames per game second. Shared state lives in StaticData, which Ride resets through
 * NewPlayer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FreeRideTests
{
    [Fact]
    public void PassengersPayTenCoinsAndTheAdSpeaksAfterTheFirstCloseOnly()
    {
        Play.Ride(1, 500);
        Assert.Contains("Coins Count: 500", Play.Do("look"));
        // The test expects the fares from this one stop to raise the Money Maker popup, so the
        // counter starts at 995.
        StaticData.achivments["Money Maker"].SetValue(995);
        Play.DriveToSign();
        var gold = StaticData.gold;
        Play.Do("doors");
        // The expected pay is 10 coins for each passenger on the platform side whose Reached is
        // set; for example, 3 boarded passengers add 30 coins.
        var spots = Play.Node.GetComponent<Station>().GetPassangerSpots(true);
        Assert.True(Play.Until(() => StaticData.gold > gold, 20));
        Assert.Equal(gold + 10 * spots.Sum(s => s.passangers.Count(p => p.passanger.Reached)), StaticData.gold);
        Assert.Equal("MONEY MAKER", Play.MC.events.achiev_screen.title_label.text);
        // Play.Printed captures console output, so the ad line is caught only if it is printed
        // during these commands.
        Assert.Contains("[ad] an ad would show in 3 s", Play.Printed("doors", "wait 6"));
        // A second close and reopen in the same ride prints no ad line.
        Assert.DoesNotContain("[ad]", Play.Printed("doors", "wait 2", "doors", "wait 6"));
    }

    [Fact]
    public void PassingARedSemaphoreCosts150()
    {
        // The large balance keeps any fine from ending the ride.
        Play.Ride(1, 100000);
        Play.Do("speed 0.6");
        var sem = Play.MC.events.semaphore;
        Assert.True(Play.Until(() => sem.Active, 400));
        var player = Play.MC.player.transform;
        Assert.True(Play.Until(() => Vector3.Distance(player.position, sem.transform.position) < 150f, 120));
        // Stopping short and waiting for the light to leave red and come back means the train
        // restarts into a freshly red light.
        Play.Do("speed 0", "brake 1");
        Assert.True(Play.Until(() => sem.Light.color != Color.red, 60));
        Assert.True(Play.Until(() => sem.Light.color == Color.red, 60));
        Assert.Contains("semaphore: red", Play.Do("look"));
        Play.Do("brake 0", "speed 1");
        // UntilFine returns the coins taken under this label, or -1 if none are taken within 30 s
        // (900 frames).
        Assert.Equal(150, Play.UntilFine("Semaphore Penalty", 30));
        Assert.Equal("150", Play.MC.events.penalty.value_label.text);
        Assert.False(sem.Active);
    }

    [Fact]
    public void GoingOverTheSpeedLimitAfterItsSignBlinksCosts100()
    {
        Play.Ride(1, 100000);
        Play.Do("speed 0.4");
        var limit = Play.MC.events.speed_limit;
        Assert.True(Play.Until(() => limit.Active, 400));
        // The sign must vanish and reappear, so the test waits out the blink before speeding.
        Assert.True(Play.Until(() => !limit.the_sign.activeSelf, 1));
        Assert.True(Play.Until(() => limit.the_sign.activeSelf, 2));
        Play.Do("speed 1");
        Assert.Equal(100, Play.UntilFine("Speed Penalty", 60));
        Assert.Equal("100", Play.MC.events.penalty.value_label.text);
        // A speeding fine leaves Careful Driver at 0.
        Assert.Equal(0, StaticData.achivments["Careful Driver"].CurrentValue);
    }

    [Fact]
    public void AStationPassedWithoutAStopCosts200EvenAfterTheEndOfAnOlderLine()
    {
        Play.Ride(1, 100000, 2);
        Play.Do("speed 1");
        Assert.Equal(200, Play.UntilFine("Station Penalty", 120));
        // MC.revers turns true once the train has turned round at the end of the line; the same
        // fine must still apply after that.
        Assert.True(Play.Until(() => Play.MC.revers, 900));
        Assert.Equal(200, Play.UntilFine("Station Penalty", 60));
        Assert.Equal("Universitet", Play.Node.GetComponent<Station>().name);
    }

    [Fact]
    public void AFineThatTakesTheLastCoinsEndsTheRide()
    {
        // 150 coins are no more than any fine checked above (150 to 200), so the first fine
        // empties the purse; gold ends at 0, not below.
        Play.Ride(1, 150);
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.MC.lose_screen.activeSelf, 120));
        Assert.Equal("OUT OF COINS", Play.MC.lose_text.text);
        Assert.Equal(0, StaticData.gold);
    }

    [Fact]
    public void TheEndOfTheNewestLineOpensTheNextLine()
    {
        Play.Ride(3, 100000, 3);
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.MC.new_line_screen.activeSelf, 900));
        Assert.Equal(4, StaticData.LastLine);
        Play.Do("menu", "ride 4");
        Assert.Equal(4, StaticData.CurrentLine);
        Assert.Equal("Kuntsevskaya", Play.MC.events.Mission.station_start);
    }

    [Fact]
    public void CarefulDriverAndSpeedLoverRiseWithThePopup()
    {
        Play.Ride(1, 100000);
        // Nine means one more careful stop should reach level 1.
        StaticData.achivments["Careful Driver"].SetValue(9);
        Play.DriveToSign();
        Play.Do("brake 0", "speed 0.4");
        Assert.True(Play.Until(() => Play.MC.events.achiev_screen.gameObject.activeSelf, 60));
        Assert.Equal("CAREFUL DRIVER", Play.MC.events.achiev_screen.title_label.text);
        Assert.Equal(1, StaticData.achivments["Careful Driver"].Level);
        // Full throttle after that is expected to replace the popup with Speed Lover.
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.MC.events.achiev_screen.title_label.text == "SPEED LOVER", 60));
        Assert.Equal("LEVEL 1", Play.MC.events.achiev_screen.level_label.text);
    }
}
