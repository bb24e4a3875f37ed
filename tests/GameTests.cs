/*
 * Drives the game scene through Play's text commands and checks the results. It covers a mission's
 * start point and guide, winning and the next level, the levers, gauges and sounds, turning round
 * at the end of the line, the reverse switch, doors and boarding, and the win and loss rules of
 * missions. It also covers pause, restart, lights and camera, the other train and saving and
 * loading generated lines. Tests reach the controller through Play.MC and the train's current node
 * through Play.Node, which reads a private field by reflection. Play.Mission resets the save and
 * taps through the guide, so each test starts from a known state.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void ARideStartsAtTheStopPointAfterTheGuide()
    {
        Play.NewPlayer();
        // After NewPlayer the guide is due, and the game is paused (timeScale 0) until it is
        // tapped away.
        Play.Do("show level", "mission 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Hello, trainee!", Play.Do("look"));
        Play.TapThrough();
        Assert.Equal(1f, Time.timeScale);
        var st = Play.Node.GetComponent<Station>();
        Assert.Equal("Krasnoselskaya", st.name);
        // The train is placed within 0.01 units of the platform-side stop sign.
        Assert.True(Vector3.Distance(Play.MC.player.transform.position, st.GetStopSign(true).transform.position) < 0.01f);
        // Among the subway's children, exactly the previous, current and next nodes stay active,
        // in that order.
        var active = Enumerable.Range(0, Play.MC.subway.childCount).Select(i => Play.MC.subway.GetChild(i)).Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(new[] { Play.Node.prev.transform, Play.Node.transform, Play.Node.next.transform }, active);
    }

    [Fact]
    public void MissionTwoStartsOneNodeBeforeTheStationOnTheSideItIsApproachedFrom()
    {
        Play.Mission(2);
        // Mission 2 starts reversed, so its station lies behind Node, at Node.prev.
        Assert.True(Play.MC.revers);
        Assert.Equal("Lubyanka", Play.Node.prev.GetComponent<Station>().name);
    }

    [Fact]
    public void StoppingAtTheFinishSignWinsTheMissionAndOpensTheNextLevel()
    {
        Play.Mission(1);
        // DriveToSign brakes and creeps up to the sign and stops within its range, which wins this
        // mission.
        Play.DriveToSign();
        Assert.True(Play.MC.win_screen.activeSelf);
        Assert.Equal("200", Play.MC.win_reward.text);
        Assert.Equal(1, StaticData.achivments["On Target"].Level);
        Assert.False(Play.MC.cabine.enabled);
        Play.Do("next");
        Assert.Equal(2, StaticData.CurrentLevel);
        Assert.Equal("Lubyanka", Play.MC.events.Mission.station_start);
        // Restart reads the save again, so the 200 reward and level 2 must already have been
        // stored.
        Play.Restart();
        Assert.Equal(200, StaticData.gold);
        Assert.Equal(2, StaticData.LastLevel);
    }
}

public class DrivingTests
{
    [Fact]
    public void TheLeversDriveTheTrainNodeToNodeWithGaugesAndSounds()
    {
        Play.Mission(1);
        var start = Play.Node;
        // 20 s at full throttle is expected to pass 40 km/h and swing the speedometer needle.
        Play.Do("speed 1", "wait 20");
        Assert.True(Play.MC.kmh > 40f);
        Assert.NotEqual(0f, Play.MC.speedometre.arrow.eulerAngles.z);
        Assert.Equal(1f, Play.MC.train_snd.volume);
        // Within 30 s more the train must have passed two node boundaries.
        Assert.True(Play.Until(() => Play.Node == start.next.next, 30));
        Play.Do("speed 0", "brake 1", "wait 0.5");
        Assert.True(Play.MC.brakes_snd.isPlaying);
        string st;
        Play.Do("brake 0", "speed 1");
        // The result is ignored; the call only runs the train until the next sign is within 400
        // units.
        Play.Until(() => Player.SignAhead(out st) < 400f, 60);
        // The minimap's station marker y should match the remaining distance to the sign within 5
        // units.
        Assert.InRange(Play.MC.minmap.station.anchoredPosition.y - Player.SignAhead(out st), -5f, 5f);
        Assert.Contains("minimap: Komsomolskaya in", Play.Do("look"));
    }

    [Fact]
    public void TheTrainTurnsRoundAtTheEndOfTheLine()
    {
        Play.NewPlayer();
        StaticData.gold = 100000;
        StaticData.LastLine = 8;
        Play.Do("show line", "lines next", "ride 8");
        Play.TapThrough();
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.Node.type == NodeType.Finish, 600));
        var finish = Play.Node;
        var targets = new List<Vector3>();
        // Records the steering target t2 every frame until the train reverses.
        Assert.True(Play.Until(() => { targets.Add(Play.MC.t2.position); return Play.MC.revers; }, 30));
        // Each inner waypoint of the finish node, taken without the first and last and converted
        // to world space, must have been a target on some frame.
        Assert.All(finish.WayPointDirect.Skip(1).Take(finish.WayPointDirect.Length - 2), p => Assert.Contains(targets, t => Vector3.Distance(t, finish.transform.TransformPoint(p)) < 0.01f));
        Assert.True(Play.Until(() => Play.Node.GetComponent<Station>() != null, 60));
        Assert.Equal("Novogireyevo", Play.Node.GetComponent<Station>().name);
        // A positive local z means the station lies ahead of the train after the turn.
        Assert.True(Play.MC.player.transform.InverseTransformPoint(Play.Node.transform.position).z > 0f);
    }

    [Fact]
    public void TheReverseSwitchTurnsOnlyWhenStopped()
    {
        Play.Mission(1);
        // At throttle 0.3 the train is still moving, so the reverse command is ignored.
        Play.Do("speed 0.3", "wait 2", "reverse");
        Assert.False(Play.MC.revers_direction.isOn);
        Play.Do("speed 0", "brake 1", "wait 3", "reverse");
        Assert.True(Play.MC.revers_direction.isOn);
        var at = Play.MC.player.transform.position;
        // With throttle 0 and brake 1 the train must not creep at all after reversing.
        Play.Do("wait 5");
        Assert.Equal(at, Play.MC.player.transform.position);
    }

    [Fact]
    public void TheDoorsOpenAtAStopAndThoseWhoCannotMakeItGoBack()
    {
        Play.Mission(1);
        Play.Do("doors", "wait 1.5");
        var st = Play.Node.GetComponent<Station>();
        Assert.True(Play.MC.player.GetAllDoors(st.platform_at_right)[0].IsOpen);
        // Only the first count passengers of each platform spot are gathered; these are the ones
        // checked for boarding.
        var all = st.GetPassangerSpots(true).SelectMany(s => s.passangers.Take(s.count).Select(p => p.passanger)).ToList();
        Play.Do("doors");
        // Captured at the moment of closing: those already aboard, plus walkers with time to get
        // in.
        var may_board = all.Where(p => p.Reached || p.Going && p.HaveTimeToEnter).ToList();
        Assert.True(Play.MC.snd_controller.doors_close_announce.isPlaying);
        Assert.True(Play.MC.player.GetAllDoors(st.platform_at_right)[0].IsOpen);
        // The doors stay open through the closing announcement and are shut 5.5 s later.
        Play.Do("wait 5.5");
        Assert.False(Play.MC.player.GetAllDoors(st.platform_at_right)[0].IsOpen);
        Play.Do("wait 10");
        // After 10 s the boarded passengers are exactly the set chosen at closing, in the same
        // list order.
        Assert.Equal(may_board, all.Where(p => p.Reached));
        Play.Do("doors");
        Assert.True(Play.Until(() => all.Any(p => p.Reached), 20));
    }

    [Fact]
    public void TheDoorsStayShutAwayFromAStopAndCloseThereIfLeftOpen()
    {
        Play.Mission(1);
        // The doors command does nothing while the train is moving.
        Play.Do("speed 0.3", "wait 2", "doors", "wait 1");
        Assert.False(Play.MC.player.GetAllDoors(true)[0].IsOpen);
        Play.Mission(1);
        // Doors opened at the stop stay open after the train leaves, and the command closes them
        // away from the stop within 6 s.
        Play.Do("doors", "wait 1", "speed 1");
        Assert.True(Play.Until(() => Play.Node.GetComponent<Station>() == null, 60));
        Assert.Contains("doors: open", Play.Do("look"));
        Play.Do("doors", "wait 6");
        Assert.Contains("doors: closed", Play.Do("look"));
    }

    [Fact]
    public void PassingTheFinishSignWithoutAStopLosesAStopMission()
    {
        // Mission 2 is a stop mission, so running past the sign loses it.
        Play.Mission(2);
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.MC.lose_screen.activeSelf, 120));
        Assert.Equal("Lubyanka", Play.Node.GetComponent<Station>().name);
    }

    [Fact]
    public void PassingTheFinishSignWinsAJustReachMission()
    {
        Play.Mission(1);
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.MC.win_screen.activeSelf, 120));
    }

    [Fact]
    public void ATopSpeedMissionReachedBelowItsSpeedLoses()
    {
        Play.Mission(3);
        // Mission 3 reaches its sign at 0.7 throttle, below its required top speed, and is
        // expected to lose.
        Play.DriveToSign(speed: 0.7f);
        Assert.True(Play.MC.lose_screen.activeSelf);
    }

    [Fact]
    public void ATimeLimitThatRunsOutLoses()
    {
        Play.Mission(4);
        Assert.Contains("Time Left: 2 : 00", Play.Do("look"));
        // 119 s is one second short of the two-minute limit; two more seconds pass it.
        Play.Do("wait 119");
        Assert.False(Play.MC.lose_screen.activeSelf);
        Play.Do("wait 2");
        Assert.True(Play.MC.lose_screen.activeSelf);
    }

    [Fact]
    public void EveryMissionStartsAtItsStationFacingItsFinish()
    {
        for (int n = 1; n <= 10; n++)
        {
            Play.Mission(n);
            var m = StaticData.GetMission(n);
            var names = GameScene.Data.Lines[0].stations;
            // Away from a station node, the start station is the next node in the direction of
            // travel, which is prev when reversed.
            var at = Play.Node.GetComponent<Station>() ?? (Play.MC.revers ? Play.Node.prev : Play.Node.next).GetComponent<Station>();
            Assert.Equal(m.station_start, at.name);
            Assert.Equal(names.IndexOf(m.station_finish) < names.IndexOf(m.station_start) || m.station_start == m.station_finish, Play.MC.revers);
        }
    }
}

public class ScreenButtonTests
{
    [Fact]
    public void PauseResumeAndRestartWork()
    {
        Play.Mission(1);
        Play.Do("speed 1", "pause");
        var kmh = Play.MC.kmh;
        Play.Do("wait 2");
        Assert.Contains("shown: Pause Panel", Play.Do("look"));
        // While paused the speed must not change at all.
        Assert.Equal(kmh, Play.MC.kmh);
        Play.Do("resume", "wait 2");
        Assert.True(Play.MC.kmh > 0f);
        var old = Play.MC;
        Play.Do("pause", "restart");
        // Restart builds a new MainController, and the current level stays 1.
        Assert.NotSame(old, Play.MC);
        Assert.Equal(1, StaticData.CurrentLevel);
        Play.TapThrough();
        Play.Do("speed 1");
        Assert.True(Play.Until(() => Play.MC.win_screen.activeSelf, 120));
        // Pausing and waiting after the win must not pay the 200 reward a second time.
        Play.Do("pause", "resume", "wait 30");
        Assert.Equal(200, StaticData.gold);
    }

    [Fact]
    public void LightsAndCameraViewsSwitch()
    {
        Play.Mission(2);
        Play.Do("lights");
        Assert.False(Play.MC.lights[0].enabled);
        // With the lights off, the global light's culling mask is set to 1.
        Assert.Equal(1, Play.MC.global_light[0].cullingMask);
        Play.Do("camera");
        // The outside view turns the cabin off and reparents the camera under Outside View.
        Assert.False(Play.MC.cabine.enabled);
        Assert.Equal("Outside View", Play.MC.cam.transform.parent.name);
        Play.Do("camera", "lights");
        Assert.True(Play.MC.cabine.enabled);
        Assert.True(Play.MC.lights[0].enabled);
    }
}

public class LineTests
{
    [Fact]
    public void TheOtherTrainPassesOnAPieceLoggedFive()
    {
        Play.NewPlayer();
        StaticData.gold = 100000;
        Play.Do("show line", "ride 1");
        Play.TapThrough();
        Play.Do("speed 1");
        // Runs until the train is on the node whose logged data is "5", where the other train is
        // expected.
        Assert.True(Play.Until(() => Play.Node.data.log == "5", 600));
        var other = Play.MC.some_train.transform;
        Assert.Equal(Play.Node.transform, other.parent);
        var at = other.localPosition;
        Play.Do("wait 1");
        // Moving over 30 units of local position in one second shows the other train is running,
        // not parked.
        Assert.True(Vector3.Distance(at, other.localPosition) > 30f);
    }

    [Fact]
    public void ALineIsBuiltSavedAndLoadedByNameOrNumber()
    {
        Play.Mission(1);
        var gen = Play.MC.generator;
        // An empty DATA makes the two saved lines the only ones, numbered 1 and 2 in save order.
        gen.DATA = new SubwayData { Lines = new List<SubwayData.LineInfo>() };
        gen.GenerateRandomLine(new[] { "A", "B", "C" });
        gen.Save("First");
        // Three stations build 13 children; their positions are kept to compare after loading.
        var positions = Enumerable.Range(0, 13).Select(i => gen.destination.GetChild(i).position).ToList();
        gen.GenerateRandomLine(new[] { "D", "E", "F", "G" });
        gen.Save("Second");
        Assert.Equal(new[] { "A", "B", "C" }, gen.DATA["First"].stations);
        gen.Load("First");
        Assert.Equal(13, gen.destination.childCount);
        Assert.Equal(positions, Enumerable.Range(0, 13).Select(i => gen.destination.GetChild(i).position));
        // Loading by number 2 gives the second saved line, so numbers count from 1.
        gen.Load(2);
        Assert.Equal(new[] { "D", "E", "F", "G" }, gen.destination.GetComponentsInChildren<Station>().Select(s => s.name));
        // The first child is finish1, linked forward to the first subway node.
        Assert.Same(gen.finish1, gen.destination.GetChild(0).GetComponent<SubwayNode>());
        Assert.Same(gen.subway[0], gen.finish1.next);
        gen.subway[0].DrawLines = true;
        // Runs a few frames with line drawing turned on.
        Play.Do("wait 0.1");
    }
}
