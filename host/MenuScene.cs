// The Menu scene, built in code as the editor would have saved it.
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    /// <summary>
    /// Set by each Build; the clear command calls Clear on it.
    /// </summary>
    public static MenuController Menu;
    public static GameObject Achievements;

    /// <summary>
    /// Paired by index with the screens in Build's all array, each naming a show command such as
    /// show level.
    /// </summary>
    static readonly string[] screens = { "start", "mode", "line", "level", "upgrades", "achievements" };

    public static void Build()
    {
        var canvas = Scene.Go("Canvas").transform;
        var mc = Scene.Go("MenuController").AddComponent<MenuController>();
        Menu = mc;
        mc.URL = "https://example.com/free-games";

        mc.Start = Scene.Screen("Start Screen", canvas);
        Scene.Label("Title", mc.Start.transform, "METRO DRIVER");
        mc.Mode = Scene.Screen("Mode Screen", canvas);
        Scene.Label("Choose", mc.Mode.transform, "MISSIONS OR FREE RIDE");
        mc.Line = Scene.Screen("Line Screen", canvas);
        mc.Level = Scene.Screen("Level Screen", canvas);
        mc.Upgrades = Scene.Screen("Upgrades Screen", canvas);
        mc.Loading = Scene.Screen("Loading Screen", canvas);
        Scene.Label("Loading", mc.Loading.transform, "LOADING...");
        Achievements = Scene.Screen("Achievements Screen", canvas);

        var bar = Scene.Go("Top Bar", canvas).transform;
        Scene.Button("free-games", "Free Games", bar, mc.FreeGames);
        // The Loading screen is left out, so no show command reaches it.
        var all = new[] { mc.Start, mc.Mode, mc.Line, mc.Level, mc.Upgrades, Achievements };
        for (int i = 0; i < screens.Length; i++)
        {
            // Copied on each pass so each delegate keeps its own screen; pressing it shows that
            // screen and hides the other five.
            var shown = all[i];
            Scene.Button("show " + screens[i], "Show " + screens[i], bar, delegate
            {
                foreach (var s in all) s.SetActive(s == shown);
            });
        }

        // Levels: ten buttons in order under one parent; locked until MenuController opens them.
        var levels = Scene.Go("Levels", mc.Level.transform).transform;
        var lockSprite = Scene.Sprite("lock");
        mc.level_buttons = new LevelButton[10];
        for (int i = 0; i < 10; i++)
        {
            var lb = Scene.Go("Level Button " + (i + 1), levels).AddComponent<LevelButton>();
            lb.button = lb.gameObject.AddComponent<Button>();
            // Disabled buttons fail Scene.Pressable, so a mission command on a locked level does
            // nothing and look lists the button as locked.
            lb.button.enabled = false;
            lb.block_image = Scene.Go("Level " + (i + 1) + " Lock", lb.transform).AddComponent<Image>();
            lb.block_image.sprite = lockSprite;
            lb.label = Scene.Label("Level " + (i + 1) + " Number", lb.transform);
            lb.label.enabled = false;
            mc.level_buttons[i] = lb;
            // lb is declared inside the loop, so each delegate loads its own level button.
            Scene.Wire("mission " + (i + 1), lb.button, delegate { mc.LoadLevel(lb); });
        }

        // Lines: eight buttons in two groups of four, paged by Next and Prev.
        var open = Scene.Sprite("open");
        var close = Scene.Sprite("closed");
        mc.line_groups = new GameObject[2];
        for (int g = 0; g < 2; g++)
        {
            mc.line_groups[g] = Scene.Go("Line Group " + (g + 1), mc.Line.transform, g == 0);
            for (int i = 1; i <= 4; i++)
            {
                // Ids run from 1 to 8: the third button of the second group gets 4 + 3 = 7,
                // declared inside the loop so each ride command keeps its own.
                int id = g * 4 + i;
                var lb = Scene.Go("Line " + id, mc.line_groups[g].transform).AddComponent<LineButton>();
                lb.id = id;
                lb.img = lb.gameObject.AddComponent<Image>();
                lb.open = open;
                lb.close = close;
                Scene.Wire("ride " + id, lb.gameObject.AddComponent<Button>(), delegate { mc.LoadFreeRide(id); });
            }
        }
        // Both start null so that each delegate can reach the other button; after Next runs, Prev
        // can be pressed again, and after Prev, Next can.
        Button next = null, prev = null;
        next = Scene.Button("lines next", "Next Lines", mc.Line.transform, delegate { mc.NextLines(next); prev.interactable = true; });
        prev = Scene.Button("lines prev", "Prev Lines", mc.Line.transform, delegate { mc.PrevLines(prev); next.interactable = true; });
        // The first page is shown, so Prev starts unpressable.
        prev.interactable = false;
        mc.warning = Scene.Go("Warning", mc.Line.transform, false);
        Scene.Label("Warning Text", mc.warning.transform, "FINISH THE PREVIOUS LINE TO OPEN THIS ONE");

        // One Gold label is shared by all three upgrade items.
        var money = Scene.Label("Gold", mc.Upgrades.transform);
        foreach (UpgradeType type in new[] { UpgradeType.Engine, UpgradeType.Brakes, UpgradeType.Capacity })
        {
            var item = Scene.Go(type.ToString(), mc.Upgrades.transform).AddComponent<UpgradeItem>();
            item.type = type;
            item.money = money;
            item.level_label = Scene.Label(type + " Level", item.transform);
            item.buy_button = Scene.Go(type + " Buy", item.transform);
            item.price_label = Scene.Label(type + " Price", item.buy_button.transform);
            // The commands are buy engine, buy brakes and buy capacity.
            Scene.Wire("buy " + type.ToString().ToLower(), item.buy_button.AddComponent<Button>(), item.BuyClick);
        }

        // Achievements: parents[n-1] holds the n slots used when n are earned.
        var group = Scene.Go("Achievement Group", Achievements.transform).AddComponent<AchievementGroup>();
        group.parents = new Transform[5];
        for (int n = 1; n <= 5; n++)
        {
            group.parents[n - 1] = Scene.Go("Layout " + n, group.transform).transform;
            for (int i = 0; i < n; i++)
                Scene.Go("Slot " + (i + 1), group.parents[n - 1]).transform.position = new Vector3((i - (n - 1) / 2f) * 200f, 0f, 0f);
        }
        // Each key also names its view's object.
        string[] keys = { "Careful Driver", "On Target", "Speed Lover", "Station Collector", "Money Maker" };
        group.achievs = new AchivView[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            var v = Scene.Go(keys[i], group.transform).AddComponent<AchivView>();
            v.key = keys[i];
            v.level_label = Scene.Label(keys[i] + " Level", v.transform);
            v.alpha = v.gameObject.AddComponent<CanvasGroup>();
            group.achievs[i] = v;
        }
        // The empty-list label starts hidden.
        group.no_achieves_label = Scene.Go("No Achievements", group.transform, false);
        Scene.Label("No Achievements Text", group.no_achieves_label.transform, "NO ACHIEVEMENTS YET");
    }
}
