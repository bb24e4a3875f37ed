// The start: Unity's part, in short. It makes the lines, loads the Menu scene, runs the frame loop
// and reads the player's commands, one a line, from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>Makes the lines, once, and loads the Menu scene.</summary>
    public static void Start()
    {
        // The loader must be set before LoadScene, which builds the scene through Scene.Load.
        Engine.SceneLoader = Scene.Load;
        Time.timeScale = 1f;
        // Lines are made only on the first start, since Data stays set afterwards.
        if (GameScene.Data == null) GameScene.MakeLines();
        Engine.LoadScene("Menu");
    }

    public static void Wait(float seconds)
    {
        // Runs as many whole frames as seconds divided by the frame time, rounded; zero or
        // negative seconds run none.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++)
            Engine.Step();
    }

    /// <summary>Runs one command and returns what it shows.</summary>
    public static string Do(string line)
    {
        // Only the first word is split off, so the rest, spaces and all, stays one argument.
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        float number = 0f;
        // Only wait, speed and brake take a number, read with the invariant culture so that 0.5
        // parses the same in any locale.
        if ((words[0] == "wait" || words[0] == "speed" || words[0] == "brake") && !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            return words[0] + " needs a number: " + (words[0] == "wait" ? "the game seconds to run, as in `wait 5`" : "from 0 to 1, as in `" + words[0] + " 0.5`");
        switch (words[0])
        {
            case "": return "";
            case "look": return Look();
            case "wait":
                Wait(number);
                return "";
            case "clear":
                MenuScene.Menu.Clear();
                return "the save is cleared";
            case "speed":
            case "brake":
                if (Engine.Scene != "Game") return "no such lever here";
                var lever = words[0] == "speed" ? GameScene.SpeedLever : GameScene.BrakeLever;
                // Values outside 0 to 1 are clamped, so speed 3 sets the lever to 1.
                lever.value = Mathf.Clamp(number, 0f, 1f);
                if (words[0] == "speed") MainController.Instance.ChangeSpeed(lever);
                else MainController.Instance.ChangeBrake(lever);
                break;
            default:
                // Five words join their argument to form the button's command, as in mission 3 or
                // buy engine; any other word is the command by itself.
                var command = words[0] == "show" || words[0] == "lines" || words[0] == "buy" || words[0] == "mission" || words[0] == "ride" ? words[0] + " " + arg : words[0];
                if (!Scene.Buttons.ContainsKey(command)) return "unknown command: " + line.Trim();
                // A refused press still runs one frame.
                if (!Scene.Press(command)) { Engine.Step(); return "nothing happens: that button is not on screen, is locked or lies beneath a shown screen"; }
                break;
        }
        // One frame always runs after a command; when that frame loaded a scene, a second frame
        // runs in the new one.
        var loads = Engine.Loads;
        Engine.Step();
        if (Engine.Loads != loads) Engine.Step();
        return "";
    }

    /// <summary>The distance to the nearest shown stop sign ahead on the train's track, or just
    /// passed within the stop range; station is null when there is none.</summary>
    public static float SignAhead(out string station)
    {
        // Checks every Station under the subway: the sign for the current direction counts unless
        // it is inactive or more than stop_distance_offset behind the train along its forward
        // axis; the nearest by straight distance wins, and float.MaxValue comes back when none
        // does.
        var mc = MainController.Instance;
        var player = mc.player.transform;
        float best = float.MaxValue;
        station = null;
        foreach (var s in mc.subway.GetComponentsInChildren<Station>())
        {
            var sign = s.GetStopSign(!mc.revers);
            if (!sign.activeInHierarchy || player.InverseTransformPoint(sign.transform.position).z < -s.stop_distance_offset) continue;
            var d = Vector3.Distance(player.position, sign.transform.position);
            if (d < best) { best = d; station = s.name; }
        }
        return best;
    }

    /// <summary>
    /// Lists the shown screens, then every active object's non-empty text, its sprite and any
    /// button that cannot be pressed, and in the Game scene the driving state.
    /// </summary>
    static string Look()
    {
        var sb = new StringBuilder();
        var shown = new List<string>();
        foreach (var s in Scene.Screens)
            if (s.activeInHierarchy) shown.Add(s.name);
        sb.AppendLine("scene: " + Engine.Scene + (shown.Count > 0 ? "; shown: " + string.Join(", ", shown) : ""));
        foreach (var go in Engine.Objects)
        {
            if (!go.activeInHierarchy) continue;
            var t = go.GetComponent<Text>();
            if (t != null && t.enabled && t.text != "") sb.AppendLine("  " + go.name + ": " + t.text);
            var img = go.GetComponent<Image>();
            if (img != null && img.enabled && img.sprite != null) sb.AppendLine("  " + go.name + " [" + img.sprite.name + "]");
            var b = go.GetComponent<Button>();
            if (b != null && !Scene.Pressable(b)) sb.AppendLine("  " + go.name + " (locked)");
        }
        var mc = MainController.Instance;
        if (Engine.Scene == "Game" && mc != null)
        {
            sb.AppendLine("speed: " + mc.kmh.ToString("0") + " km/h" + (mc.revers_direction.isOn ? ", reverse" : "") + (Time.timeScale == 0f ? ", paused" : ""));
            // The current node is a private field of MainController, read by reflection.
            var node = (SubwayNode)typeof(MainController).GetField("node", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mc);
            var st = node.GetComponent<Station>();
            sb.AppendLine("node: " + node.name + (st != null ? " (" + st.name + ")" : ""));
            if (st != null)
            {
                int walking = 0, boarded = 0;
                // Counts only the first count passengers of each spot on the train's side; a
                // passenger that has reached is counted as boarded even if it is still going.
                foreach (var spot in st.GetPassangerSpots(!mc.revers))
                    for (int a = 0; a < spot.count; a++)
                    {
                        if (spot.passangers[a].passanger.Reached) boarded++;
                        else if (spot.passangers[a].passanger.Going) walking++;
                    }
                sb.AppendLine("passengers: " + walking + " walking, " + boarded + " boarded");
            }
            string name;
            var best = SignAhead(out name);
            if (name != null) sb.AppendLine("stop sign of " + name + ": " + best.ToString("0.0") + " m");
            var light = mc.events.semaphore.Light;
            if (light.gameObject.activeInHierarchy)
                sb.AppendLine("semaphore: " + (light.color == Color.red ? "red" : light.color == Color.green ? "green" : "yellow"));
            // Matches the hidden placement Build gives the mark, 1 below -offset.
            if (mc.minmap.station.anchoredPosition.y >= -mc.minmap.offset)
                sb.AppendLine("minimap: " + mc.minmap.label.text + " in " + mc.minmap.station.anchoredPosition.y.ToString("0") + " m");
            // Reported open when the first door on either side is open.
            sb.AppendLine("doors: " + (mc.player.GetAllDoors(true)[0].IsOpen || mc.player.GetAllDoors(false)[0].IsOpen ? "open" : "closed"));
            // Cabin while the cabin image is enabled, otherwise the name of the camera's parent;
            // the lights follow the first headlight.
            sb.AppendLine("camera: " + (mc.cabine.enabled ? "cabin" : mc.cam.transform.parent.name) + "; lights " + (mc.lights[0].enabled ? "on" : "off"));
            if (mc.some_train.transform.parent != null && mc.some_train.activeInHierarchy && mc.some_train.transform.position.sqrMagnitude > 0f)
                sb.AppendLine("the other train passes on " + mc.some_train.transform.parent.name);
        }
        return sb.ToString().TrimEnd();
    }
}

public static class Program
{
    public static void Main()
    {
        Player.Start();
        Console.WriteLine("Metro driver. Type `look` to see the screen, `quit` to leave.");
        string line;
        // Reads until input ends or a line reads quit, printing only non-empty output.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var output = Player.Do(line);
            if (output != "") Console.WriteLine(output);
        }
    }
}
