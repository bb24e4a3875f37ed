/*
 * Checks the menu scene: the start screen, the level list opened up to the reached level, the
 * screen shown on return from a ride, starting missions and free rides, paging the line groups,
 * buying upgrades, the achievements list, the external links and clearing the save. Each test
 * starts from Play.NewPlayer or Play.Mission and reads the menu through the "look" text and
 * Engine.Scene.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMenuOpensOnStartAndOpensTheReachedLevelsInOrder()
    {
        Play.NewPlayer();
        Assert.StartsWith("scene: Menu; shown: Start Screen", Play.Do("look"));
        // The level is saved and Restart reloads the save, so the list is built from stored data.
        StaticData.LastLevel = 3;
        StaticData.Save();
        Play.Restart();
        var look = Play.Do("show level", "look");
        Assert.Contains("Level 3 Number: 3", look);
        Assert.DoesNotContain("Level 4 Number", look);
        // Level 4 is past LastLevel, so its button is locked and asking for mission 4 stays in the
        // menu.
        Assert.Contains("Level Button 4 (locked)", look);
        Play.Do("mission 4");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void BackFromTheGameTheMenuShowsWhatTheRideAskedFor()
    {
        Play.Mission(1);
        // From a mission, the pause menu goes back to the level list.
        Assert.Contains("shown: Level Screen", Play.Do("pause", "menu", "look"));
        // A free ride instead brings the line list back, and the pause menu's upgrades command
        // opens the upgrades screen.
        Play.Do("show line", "ride 1", "tap");
        Assert.Contains("shown: Line Screen", Play.Do("pause", "menu", "look"));
        Play.Do("show line", "ride 1", "tap");
        Assert.Contains("shown: Upgrades Screen", Play.Do("pause", "upgrades", "look"));
    }

    [Fact]
    public void AMissionStartsFromTheLevelList()
    {
        Play.NewPlayer();
        Play.Do("show level", "mission 1");
        Assert.Equal("Game", Engine.Scene);
        Assert.Equal(1, StaticData.CurrentLevel);
        Assert.Equal("Krasnoselskaya", Play.MC.events.Mission.station_start);
    }

    [Fact]
    public void AFreeRideStartsOnAnOpenLineOnly()
    {
        Play.NewPlayer();
        var look = Play.Do("show line", "ride 2", "look");
        Assert.Contains("Line 1 [open]", look);
        Assert.Contains("Line 2 [closed]", look);
        Assert.Contains("Warning Text", look);
        Assert.Equal("Menu", Engine.Scene);
        Play.Do("ride 1");
        Assert.Equal("Game", Engine.Scene);
        Assert.True(Play.MC.events.Mission.freeride);
        Assert.Equal("Cherkizovskaya", Play.MC.events.Mission.station_start);
    }

    [Fact]
    public void TheLineGroupsPageBothWays()
    {
        Play.NewPlayer();
        var look = Play.Do("show line", "lines next", "look");
        Assert.Contains("Line 5 [closed]", look);
        Assert.DoesNotContain("Line 1 [", look);
        Assert.Contains("Next Lines (locked)", look);
        look = Play.Do("lines prev", "look");
        Assert.Contains("Line 1 [open]", look);
        Assert.Contains("Prev Lines (locked)", look);
        Assert.DoesNotContain("Next Lines (locked)", look);
    }

    [Fact]
    public void AnUpgradeIsBoughtOnlyWithEnoughGoldAndMakesTheTrainFaster()
    {
        Play.NewPlayer();
        // With 0 gold the purchase is refused and the level stays 0.
        Play.Do("show upgrades", "buy engine");
        Assert.Equal(0, StaticData.Upgrades[UpgradeType.Engine].level);
        StaticData.gold = 300;
        // The first engine level costs 200: 300 gold leaves 100, and the next level's price shows
        // as 400.
        var look = Play.Do("buy engine", "look");
        Assert.Contains("Engine Level: LEVEL 2", look);
        Assert.Contains("Engine Price: 400", look);
        Assert.Contains("Gold: 100", look);
        StaticData.gold = 100000;
        // Twelve attempts stop at level 9, after which no price is shown.
        for (int i = 0; i < 12; i++) Play.Do("buy brakes");
        Assert.Equal(9, StaticData.Upgrades[UpgradeType.Brakes].level);
        Assert.DoesNotContain("Brakes Price", Play.Do("look"));
        Play.Do("show level", "mission 1");
        // One engine level makes the train's top speed 66, checked to 3 decimal places.
        Assert.Equal(66f, Play.MC.max_speed, 3);
    }

    [Fact]
    public void TheAchievementsScreenShowsTheEarnedOnes()
    {
        Play.NewPlayer();
        Assert.Contains("NO ACHIEVEMENTS YET", Play.Do("show achievements", "look"));
        // Stored as level 2 and reloaded by Restart; only earned achievements get a level line.
        StaticData.achivments["On Target"].SetLevel(2);
        StaticData.Save();
        Play.Restart();
        var look = Play.Do("show achievements", "look");
        Assert.Contains("On Target Level: LEVEL 2", look);
        Assert.DoesNotContain("Speed Lover Level", look);
        Assert.DoesNotContain("NO ACHIEVEMENTS", look);
    }

    [Fact]
    public void TheFreeGamesAndRateUsLinksOpen()
    {
        Play.NewPlayer();
        // Printed catches the line that opening a link writes to the console, from the menu and
        // from the pause menu.
        Assert.Contains("open URL: https://example.com/free-games", Play.Printed("free-games"));
        Play.Mission(1);
        Assert.Contains("open URL: https://example.com/rate-us", Play.Printed("pause", "rate"));
    }

    [Fact]
    public void ClearEmptiesTheSave()
    {
        Play.NewPlayer();
        StaticData.gold = 500;
        StaticData.Save();
        // Clear leaves the save file empty, and after Restart the gold reads 0.
        Play.Do("clear");
        Assert.Equal("", File.ReadAllText(PlayerPrefs.FilePath));
        Play.Restart();
        Assert.Equal(0, StaticData.gold);
    }
}
