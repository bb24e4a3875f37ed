// The Game scene, built in code as the editor would have saved it: the track pieces with their
// RailData, the train, the UI and the rest of what MainController and GameEvents read. Models,
// sprites and sounds are blank placeholders. At start the lines are made from src/Lines.txt by
// the project's SubwayGenerator into one SubwayData, which every Game scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Game scene in code and, once per run, the SubwayData that every later build reuses.
/// MakeLines reads Lines.txt row by row and has a SubwayGenerator turn each row's station names
/// into a saved line. Generator gives such a generator five tunnel pieces, two station pieces and a
/// finish, all kept under an inactive Prefabs object, and Piece lays each one out as two way-point
/// tracks either side of a sampled centre line. Build then creates MainController, GameEvents, the
/// four-car train, HUD, screens, lights, cameras and sounds, and registers every button through
/// Scene. MakeLines must fill Data before Build runs, because Build's generator reads it; the
/// static levers and pause panel are replaced at each build and read by the command loop.
/// </summary>
public static class GameScene
{
    /// <summary>Half the distance between the two tracks.</summary>
    const float D = 4f;
    /// <summary>
    /// Only MakeLines uses it, passing it to UnityEngine.Random.InitState before the first line is
    /// generated.
    /// </summary>
    const int Seed = 1;

    /// <summary>
    /// Filled by MakeLines and handed to every SubwayGenerator that Generator makes, so the
    /// generator made by Build works on the same lines; Player.Start makes the lines only while it
    /// is null.
    /// </summary>
    public static SubwayData Data;
    /// <summary>
    /// Set anew by each Build; the speed and brake commands set their value and then call
    /// MainController directly, since no listener is attached to them here.
    /// </summary>
    public static Slider SpeedLever, BrakeLever;
    /// <summary>
    /// Shown by the pause button and hidden by resume; it is also one of the covers, so while it
    /// shows, only its own buttons answer.
    /// </summary>
    public static GameObject PausePanel;

    /// <summary>Makes every line with the project's SubwayGenerator, Random seeded so a run repeats.</summary>
    public static void MakeLines()
    {
        // Starts from an empty list on each call, dropping any lines made before.
        Data = new SubwayData { Lines = new List<SubwayData.LineInfo>() };
        // The generator's destination is a fresh Subway object, separate from the one a Game scene
        // build makes.
        var gen = Generator(Scene.Go("Subway").transform);
        // The seed is set after the generator and its prefabs exist and before the first line, so
        // the same Lines.txt gives the same lines on every run.
        UnityEngine.Random.InitState(Seed);
        foreach (var row in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Lines.txt")))
        {
            // Rows starting with # and rows without a colon are skipped; for a row such as Red: A,
            // B the name is Red and the stations are A and B once trimmed.
            if (row.StartsWith("#") || row.IndexOf(':') < 0) continue;
            var parts = row.Split(':');
            var names = parts[1].Split(',');
            for (int i = 0; i < names.Length; i++) names[i] = names[i].Trim();
            // GenerateRandomLine runs before Save, so each line is stored under its trimmed name
            // before the next row is read.
            gen.GenerateRandomLine(names);
            gen.Save(parts[0].Trim());
        }
    }

    /// <summary>
    /// Every call makes a new Generator object and a new Prefabs parent, so Build and MakeLines
    /// each get their own copies of the pieces.
    /// </summary>
    static SubwayGenerator Generator(Transform destination)
    {
        var gen = Scene.Go("Generator").AddComponent<SubwayGenerator>();
        gen.DATA = Data;
        gen.destination = destination;
        // Created inactive, so the template pieces under it are not shown and their components do
        // not update in place.
        var prefabs = Scene.Go("Prefabs", null, false).transform;
        // Lengths and turns in degrees: tunnels 1, 4 and 5 run straight, 2 bends by -12 and 3 by
        // 12; sampled every 50, a 600-long tunnel gets 12 segments and tunnel 4 gets 10.
        gen.tunnels = new[] {
            Tunnel(prefabs, 1, 600, 0), Tunnel(prefabs, 2, 600, -12), Tunnel(prefabs, 3, 600, 12),
            Tunnel(prefabs, 4, 500, 0), Tunnel(prefabs, 5, 600, 0) };
        // Station 1 has side platforms, station 2 an island platform.
        gen.stations = new[] { StationPiece(prefabs, 1, true), StationPiece(prefabs, 2, false) };
        gen.finish = Finish(prefabs);
        return gen;
    }

    /// <summary>
    /// Headings are in degrees, turning from +z towards +x: heading 0 gives (1, 0, 0) and heading
    /// 90 gives (0, 0, -1), always at right angles to the forward step (sin, 0, cos) that Piece
    /// uses.
    /// </summary>
    static Vector3 Right(float heading)
    {
        return new Vector3((float)Math.Cos(heading * Mathf.Deg2Rad), 0, -(float)Math.Sin(heading * Mathf.Deg2Rad));
    }

    /// <summary>A piece whose centre line turns by turn degrees over length, sampled every step.</summary>
    static SubwayNode Piece(Transform prefabs, string name, NodeType type, float length, float turn, float step, float start_z)
    {
        // At least 2 and at most 1000 segments: a tunnel gives 600 / 50 = 12, a station 200 / 20 =
        // 10.
        int n = Mathf.Clamp((int)(length / step), 2, 1000);
        var centre = new Vector3[n + 1];
        var heading = new float[n + 1];
        centre[0] = new Vector3(0, 0, start_z);
        for (int i = 1; i <= n; i++)
        {
            // The heading grows evenly from 0 at the start to turn at the end, so each segment
            // adds turn / n degrees.
            heading[i] = turn * i / n;
            // Each chord of length length / n follows the mean of its two end headings, which
            // keeps the polyline on the arc; for tunnel 3 the first chord runs at 0.5 degrees and
            // the second at 1.5.
            float mid = (heading[i] + heading[i - 1]) / 2f * Mathf.Deg2Rad;
            centre[i] = centre[i - 1] + new Vector3((float)Math.Sin(mid), 0, (float)Math.Cos(mid)) * (length / n);
        }
        var direct = new Vector3[n + 1];
        var revers = new Vector3[n + 1];
        for (int i = 0; i <= n; i++)
        {
            // Direct way points run from start to end on the right track.
            direct[i] = centre[i] + Right(heading[i]) * D;
            // Reverse way points are stored back to front, so index 0 is at the piece's far end on
            // the left track and a train on it runs from end to start.
            revers[n - i] = centre[i] - Right(heading[i]) * D;
        }
        var node = Node(prefabs, name, type, direct, revers);
        // The keys mark both ends of the centre line with their headings; tunnel 3's exit key
        // faces 12 degrees.
        Key(node, "EnterKey", centre[0], heading[0]);
        Key(node, "ExitKey", centre[n], heading[n]);
        return node;
    }

    static SubwayNode Node(Transform prefabs, string name, NodeType type, Vector3[] direct, Vector3[] revers)
    {
        // Each piece gets a RailData with both tracks and an empty log, and an empty Tracks child
        // as its source.
        var node = Scene.Go(name, prefabs).AddComponent<SubwayNode>();
        node.type = type;
        node.data = new RailData { name = name, DirectWayPoints = direct, ReversWayPoints = revers, log = "" };
        node.source = Scene.Go("Tracks", node.transform);
        return node;
    }

    static void Key(SubwayNode node, string name, Vector3 pos, float heading)
    {
        var k = Scene.Go(name, node.transform).transform;
        k.localPosition = pos;
        k.localEulerAngles = new Vector3(0, heading, 0);
    }

    static SubwayNode Tunnel(Transform prefabs, int id, float length, float turn)
    {
        var node = Piece(prefabs, "Tunnel " + id, NodeType.Tunnel, length, turn, 50f, 0f);
        // The id is written into the log, which sets the tunnel pieces apart besides their name
        // and geometry.
        node.data.log = id.ToString();
        return node;
    }

    /// <summary>The finish: each track runs in and turns round onto the other one.</summary>
    static SubwayNode Finish(Transform prefabs)
    {
        // Direct starts up the right track from z 0 to 20; reverse starts down the left track from
        // z 40 to 20.
        var direct = new List<Vector3> { new Vector3(D, 0, 0), new Vector3(D, 0, 10), new Vector3(D, 0, 20) };
        var revers = new List<Vector3> { new Vector3(-D, 0, 40), new Vector3(-D, 0, 30), new Vector3(-D, 0, 20) };
        // Seven points, every 30 degrees from 0 to 180, make each half circle of radius D: direct
        // turns around (0, 30) through (0, 34), reverse around (0, 10) through (0, 6).
        for (int k = 0; k <= 6; k++)
        {
            float a = k * 30f * Mathf.Deg2Rad;
            direct.Add(new Vector3(D * (float)Math.Cos(a), 0, 30 + D * (float)Math.Sin(a)));
            revers.Add(new Vector3(-D * (float)Math.Cos(a), 0, 10 - D * (float)Math.Sin(a)));
        }
        // Each track then runs back along the other side: direct ends at (-D, 0, 0) and reverse at
        // (D, 0, 40), 13 points each.
        direct.AddRange(new[] { new Vector3(-D, 0, 20), new Vector3(-D, 0, 10), new Vector3(-D, 0, 0) });
        revers.AddRange(new[] { new Vector3(D, 0, 20), new Vector3(D, 0, 30), new Vector3(D, 0, 40) });
        var node = Node(prefabs, "Finish", NodeType.Finish, direct.ToArray(), revers.ToArray());
        // Entry at the origin and exit 40 ahead, both facing +z, match where the two tracks start
        // and end.
        Key(node, "EnterKey", Vector3.zero, 0);
        Key(node, "ExitKey", new Vector3(0, 0, 40), 0);
        return node;
    }

    /// <summary>A straight 200-long station centred on its origin, stop signs at the middle. Side
    /// platforms have the platform at the right of each track, an island one at the left.</summary>
    static SubwayNode StationPiece(Transform prefabs, int id, bool side_platforms)
    {
        // Starting at z -100, the 200-long centre line is split into 10 segments of 20 and ends at
        // z 100.
        var node = Piece(prefabs, "Station " + id, NodeType.Station, 200, 0, 20f, -100f);
        var st = node.gameObject.AddComponent<Station>();
        st.platform_at_right = side_platforms;
        // Each stop sign sits at the middle of its own track, at x D for direct and -D for
        // reverse.
        st.direct_stop = Scene.Go("Direct Stop Sign", node.transform);
        st.direct_stop.transform.localPosition = new Vector3(D, 0, 0);
        st.revers_stop = Scene.Go("Revers Stop Sign", node.transform);
        st.revers_stop.transform.localPosition = new Vector3(-D, 0, 0);
        // Each camera stands 6 outside its track, 3 up and 15 along from its sign, and turns to
        // face it; the reverse one is the mirror image.
        st.direct_cam_trans = CameraSpot(node, "Direct Camera", new Vector3(D + 6, 3, 15), st.direct_stop.transform);
        st.revers_cam_trans = CameraSpot(node, "Revers Camera", new Vector3(-D - 6, 3, -15), st.revers_stop.transform);
        // Spots stand by the cars of a train stopped at the sign, on the platform side of each track.
        float px = side_platforms ? D + 2.5f : D - 2.5f;
        // One model and one controller are shared by all four spots of the station, and the model
        // sits under the inactive Prefabs.
        var model = Scene.Go("Passenger Model", prefabs);
        model.AddComponent<Animator>();
        var anim = new RuntimeAnimatorController { name = "Walk" };
        // Direct spots lie 30 and 60 behind the sign along z and reverse spots 30 and 60 beyond
        // it, mirrored for the opposite direction of travel.
        st.direct_spots = new[] { Spot(node, "Direct Spot 1", new Vector3(px, 0, -30), model, anim), Spot(node, "Direct Spot 2", new Vector3(px, 0, -60), model, anim) };
        st.revers_spots = new[] { Spot(node, "Revers Spot 1", new Vector3(-px, 0, 30), model, anim), Spot(node, "Revers Spot 2", new Vector3(-px, 0, 60), model, anim) };
        return node;
    }

    static Transform CameraSpot(SubwayNode node, string name, Vector3 pos, Transform look)
    {
        var t = Scene.Go(name, node.transform).transform;
        t.localPosition = pos;
        t.LookAt(look);
        return t;
    }

    static PassangerSpot Spot(SubwayNode node, string name, Vector3 pos, GameObject model, RuntimeAnimatorController anim)
    {
        // Each spot holds ten passengers in a queue, 0.7 apart along z so the last stands 6.3 from
        // the spot, each with its own Target child and a delay of 1.
        var spot = Scene.Go(name, node.transform).AddComponent<PassangerSpot>();
        spot.transform.localPosition = pos;
        spot.models = new[] { model };
        spot.anim_controller = anim;
        spot.passangers = new PassangerSpot.PassangerNode[10];
        for (int a = 0; a < 10; a++)
        {
            var p = Scene.Go("Passenger " + (a + 1), spot.transform).AddComponent<Passenger>();
            p.transform.localPosition = new Vector3(0, 0, a * 0.7f);
            p.target = Scene.Go("Target", p.transform).transform;
            spot.passangers[a] = new PassangerSpot.PassangerNode { passanger = p, delay = 1f };
        }
        return spot;
    }

    /// <summary>
    /// The head car gets a MainTrain, the others a plain Train; each car spans 20 from its Forward
    /// point at its origin to Backward at -20, with Look in the middle at -10.
    /// </summary>
    static Train Car(string name, bool head)
    {
        var go = Scene.Go(name);
        var car = head ? go.AddComponent<MainTrain>() : go.AddComponent<Train>();
        car.forward = Scene.Go("Forward", go.transform).transform;
        car.backward = Scene.Go("Backward", go.transform).transform;
        car.backward.localPosition = new Vector3(0, 0, -20);
        car.look_transform = Scene.Go("Look", go.transform).transform;
        car.look_transform.localPosition = new Vector3(0, 0, -10);
        // Right doors at x 1.5 are the direct doors and left doors at x -1.5 the reverse doors,
        // two each at z -5 and -15, raised by 1.
        car.direct_doors = new[] { MakeDoor(go, "Right Door 1", 1.5f, -5), MakeDoor(go, "Right Door 2", 1.5f, -15) };
        car.revers_doors = new[] { MakeDoor(go, "Left Door 1", -1.5f, -5), MakeDoor(go, "Left Door 2", -1.5f, -15) };
        return car;
    }

    static Door MakeDoor(GameObject car, string name, float x, float z)
    {
        var d = Scene.Go(name, car.transform).AddComponent<Door>();
        d.transform.localPosition = new Vector3(x, 1, z);
        return d;
    }

    static AudioSource Sound(string name, Transform parent)
    {
        return Scene.Go(name, parent).AddComponent<AudioSource>();
    }

    /// <summary>
    /// Sets every field that MainController and GameEvents read; it expects MakeLines to have
    /// filled Data first.
    /// </summary>
    public static void Build()
    {
        var ui = Scene.Go("Canvas").transform;
        var mcGo = Scene.Go("MainController");
        var mc = mcGo.AddComponent<MainController>();
        var ev = Scene.Go("GameEvents").AddComponent<GameEvents>();
        mc.events = ev;
        mc.URL = "https://example.com/rate-us";

        var subway = Scene.Go("Subway").transform;
        mc.subway = subway;
        // The generator places its pieces under this scene's Subway and shares Data with
        // MakeLines.
        mc.generator = Generator(subway);

        // The train: a head car and three trailing cars, each hung off the one ahead.
        var head = (MainTrain)Car("Car 1", true);
        // Only the head car gets a height and a camera watch point, its own Look point at the
        // car's middle.
        head.heigth = 2.5f;
        head.camera_watch_point = head.look_transform;
        Train last = head;
        // Car i's next is the car ahead and that car's prev is car i, so Car 1 has no next and Car
        // 4 no prev.
        for (int i = 2; i <= 4; i++)
        {
            var car = Car("Car " + i, false);
            car.next = last;
            last.prev = car;
            last = car;
        }
        mc.player = head;
        mc.t1 = Scene.Go("T1").transform;
        mc.t2 = Scene.Go("T2").transform;

        // Two-key curves over 0 to 1: the plus curve falls from 1 to 0.3 and the minus curve rises
        // from 0.1 to 0.2.
        mc.spd_plus_delta = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.3f));
        mc.spd_minus_delta = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 0.2f));
        mc.max_speed_delta = 0.1f;
        mc.move_speed = 0f;
        mc.brake_forece_multipler = 0.1f;

        var hud = Scene.Go("HUD", ui).transform;
        mc.cabine = Scene.Go("Cabin", hud).AddComponent<Image>();
        mc.cabine.sprite = Scene.Sprite("cabin");
        // The speedometer reads up to 120 and the tachometer up to 100, both with a max angle of
        // -240 set by Gauge.
        mc.speedometre = Gauge("Speedometer", hud, 120f);
        mc.tahometre = Gauge("Tachometer", hud, 100f);

        // The levers have no listeners; the speed and brake commands set their value and call
        // MainController themselves.
        SpeedLever = Scene.Go("Speed Lever", hud).AddComponent<Slider>();
        BrakeLever = Scene.Go("Brake Lever", hud).AddComponent<Slider>();
        mc.revers_direction = Scene.Go("Reverse", hud).AddComponent<SwitchButton>();
        // The knob is a child RectTransform placed at OffPosition, 30 up, until the switch is
        // clicked; OnPosition is 30 down.
        mc.revers_direction.target = Scene.Rect("Knob", mc.revers_direction.transform);
        mc.revers_direction.OnPosition = new Vector2(0, -30);
        mc.revers_direction.OffPosition = new Vector2(0, 30);
        mc.revers_direction.target.anchoredPosition = mc.revers_direction.OffPosition;
        Scene.Wire("reverse", mc.revers_direction.gameObject.AddComponent<Button>(), mc.revers_direction.Click);
        mc.doors_button = Scene.Go("Doors", hud).AddComponent<ToggleButton>();
        mc.doors_button.image = mc.doors_button.gameObject.AddComponent<Image>();
        mc.doors_button.image_on = Scene.Sprite("doors open");
        mc.doors_button.image_off = Scene.Sprite("doors closed");
        // The doors button starts on its closed sprite.
        mc.doors_button.image.sprite = mc.doors_button.image_off;
        Scene.Wire("doors", mc.doors_button.gameObject.AddComponent<Button>(), mc.doors_button.Click);
        Scene.Button("lights", "Lights", hud, mc.Lights);
        // Pause also shows the pause panel, which then covers the game so that only its own
        // buttons answer.
        Scene.Button("camera", "Camera", hud, delegate { mc.SwapCamera(); });
        Scene.Button("pause", "Pause", hud, delegate { mc.Pause(); PausePanel.SetActive(true); });

        mc.minmap = Scene.Go("Minimap", hud).AddComponent<Minimap>();
        mc.minmap.station = Scene.Rect("Station Mark", mc.minmap.transform);
        mc.minmap.label = Scene.Label("Next Station", mc.minmap.station);
        mc.minmap.multipler = 1f;
        // The station mark starts 1 below -offset, which Look treats as off the minimap until
        // MainController moves it.
        mc.minmap.station.anchoredPosition = new Vector2(0, -mc.minmap.offset - 1f);

        ev.money = Scene.Screen("Coins", hud).AddComponent<MoneyIndicator>();
        ev.money.label = Scene.Label("Coins Count", ev.money.transform);
        ev.timer = Scene.Screen("Timer", hud).AddComponent<Timer>();
        ev.timer.label = Scene.Label("Time Left", ev.timer.transform);
        ev.penalty = Scene.Screen("Penalty", hud).AddComponent<Penalty>();
        ev.penalty.type_label = Scene.Label("Penalty Type", ev.penalty.transform);
        ev.penalty.value_label = Scene.Label("Penalty Coins", ev.penalty.transform);
        ev.penalty.alpha_group = ev.penalty.gameObject.AddComponent<CanvasGroup>();
        ev.speed_limit = Scene.Screen("Speed Limit", hud).AddComponent<SpeedLimit>();
        // The speed limit sign starts inactive; the semaphore below is made inactive and
        // unparented.
        ev.speed_limit.the_sign = Scene.Go("Speed Limit Sign", ev.speed_limit.transform, false);
        ev.speed_limit.label = Scene.Label("Speed Limit Value", ev.speed_limit.the_sign.transform);

        ev.semaphore = Scene.Go("Semaphore", null, false).AddComponent<Semaphore>();
        ev.semaphore.stop_signal = Scene.Go("Stop Signal", ev.semaphore.transform);
        ev.semaphore.lights = new[] { Scene.Go("Signal Lamp", ev.semaphore.transform).AddComponent<Light>() };
        ev.semaphore.Indicator = Scene.Screen("Semaphore Indicator", hud);
        ev.semaphore.Light = Scene.Go("Semaphore Light", ev.semaphore.Indicator.transform).AddComponent<Image>();
        ev.semaphore.label = Scene.Label("Semaphore Distance", ev.semaphore.Indicator.transform);

        ev.achiev_screen = Scene.Screen("Achievement Unlocked", ui).AddComponent<AchievUnlocked>();
        ev.achiev_screen.image = Scene.Go("Achievement Image", ev.achiev_screen.transform).AddComponent<Image>();
        ev.achiev_screen.title_label = Scene.Label("Achievement Title", ev.achiev_screen.transform);
        ev.achiev_screen.level_label = Scene.Label("Achievement Level", ev.achiev_screen.transform);
        ev.achiev_screen.message_label = Scene.Label("Achievement Message", ev.achiev_screen.transform);
        ev.speed_lover_spr = Scene.Sprite("speed lover");
        ev.careful_driver_spr = Scene.Sprite("careful driver");
        ev.money_maker_spr = Scene.Sprite("money maker");
        ev.on_target_spr = Scene.Sprite("on target");
        ev.station_collector_spr = Scene.Sprite("station collector");

        mc.tutor = Scene.Screen("Tutorial", ui).AddComponent<Tutorial>();
        mc.tutor.label = Scene.Label("Guide", mc.tutor.transform);
        Scene.Wire("tap", mc.tutor.gameObject.AddComponent<Button>(), mc.tutor.Click);

        // Scene.Screen makes these inactive, so none shows until MainController or a button turns
        // it on.
        mc.win_screen = Scene.Screen("Win Screen", ui);
        Scene.Label("Win Title", mc.win_screen.transform, "MISSION COMPLETE");
        mc.win_reward = Scene.Label("Reward", mc.win_screen.transform);
        mc.lose_screen = Scene.Screen("Lose Screen", ui);
        mc.lose_text = Scene.Label("Lose Reason", mc.lose_screen.transform, "MISSION FAILED");
        mc.new_line_screen = Scene.Screen("New Line Screen", ui);
        Scene.Label("New Line Title", mc.new_line_screen.transform, "NEW LINE OPENED");
        PausePanel = Scene.Screen("Pause Panel", ui);
        Scene.Button("resume", "Resume", PausePanel.transform, delegate { mc.Resume(); PausePanel.SetActive(false); });
        // Menu and Upgrades go on all four panels, Restart on all but the new line screen and Rate
        // Us only on pause and win; Next Level, added below, goes only on win.
        foreach (var panel in new[] { PausePanel, mc.win_screen, mc.lose_screen, mc.new_line_screen })
        {
            // Several buttons share each command; Scene.Press picks the first one that is
            // pressable and lies on a shown cover.
            Scene.Button("menu", "Menu", panel.transform, mc.Menu);
            Scene.Button("upgrades", "Upgrades", panel.transform, mc.Upgrades);
            if (panel != mc.new_line_screen) Scene.Button("restart", "Restart", panel.transform, mc.Restart);
            if (panel == PausePanel || panel == mc.win_screen) Scene.Button("rate", "Rate Us", panel.transform, mc.RateUs);
        }
        Scene.Button("next", "Next Level", mc.win_screen.transform, mc.NextLevel);
        // While any of these shows, Scene.Press ignores buttons outside it, so HUD buttons do not
        // answer under a panel.
        Scene.Covers.AddRange(new[] { mc.tutor.gameObject, PausePanel, mc.win_screen, mc.lose_screen, mc.new_line_screen });

        mc.lights = new[] { Scene.Go("Headlight", head.transform).AddComponent<Light>() };
        mc.global_light = new[] { Scene.Go("Tunnel Light").AddComponent<Light>() };
        mc.light_on_mask = -1;
        mc.light_off_mask = 1;

        mc.cam = Scene.Go("Main Camera", mcGo.transform).AddComponent<Camera>();
        // Both views are children of the head car: the cabin view 2.5 up and 1 back, the outside
        // view 6 right, 5 up and 15 ahead, turned to the car's middle; the cabin comes first in
        // the list.
        var cabin = Scene.Go("Cabin View", head.transform).transform;
        cabin.localPosition = new Vector3(0, 2.5f, -1);
        var outside = Scene.Go("Outside View", head.transform).transform;
        outside.localPosition = new Vector3(6, 5, 15);
        outside.LookAt(head.look_transform);
        mc.camera_positions = new List<Transform> { cabin, outside };

        // MainController and GameEvents hold the same object, which Look reports by its parent's
        // name once it is placed.
        mc.some_train = Scene.Go("Other Train");
        ev.some_train = mc.some_train;

        var snd = Scene.Go("Sounds").transform;
        mc.snd_controller = snd.gameObject.AddComponent<SoundController>();
        mc.snd_controller.doors_open = Sound("Doors Open", snd);
        mc.snd_controller.doors_close = Sound("Doors Close", snd);
        mc.snd_controller.doors_open_announce = Sound("Open Announce", snd);
        mc.snd_controller.doors_close_announce = Sound("Close Announce", snd);
        mc.snd_controller.tunnel = Sound("Tunnel", snd);
        // Two station sounds go to the sound controller; the brake and train sounds are held by
        // MainController itself.
        mc.snd_controller.random_station = new[] { Sound("Station 1", snd), Sound("Station 2", snd) };
        mc.brakes_snd = Sound("Brakes", snd);
        mc.train_snd = Sound("Train", snd);
    }

    /// <summary>
    /// Sets the arrow, the value at full scale and the arrow's angle at that value.
    /// </summary>
    static Mesurer Gauge(string name, Transform parent, float max)
    {
        var m = Scene.Go(name, parent).AddComponent<Mesurer>();
        m.arrow = Scene.Rect("Arrow", m.transform);
        m.max_value = max;
        m.max_angle = -240;
        return m;
    }
}
