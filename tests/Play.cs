using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the start program's commands, on a save of the test's own.</summary>
public static class Play
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "metro-test-prefs-" + Environment.ProcessId);

    /// <summary>A new player: an empty save and a fresh start.</summary>
    public static void NewPlayer()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        File.Delete(prefs);
        Restart();
    }

    /// <summary>As after quitting and starting again: static state dropped, the save read anew.</summary>
    public static void Restart()
    {
        PlayerPrefs.Reload();
        StaticData.Loaded = false;
        StaticData.gold = 0;
        StaticData.LastLevel = 1;
        StaticData.LastLine = 1;
        StaticData.CurrentLevel = 0;
        StaticData.CurrentLine = 1;
        StaticData.first_time = true;
        MenuController.load_upgrade = false;
        typeof(MenuController).GetField("first_time_in_menu", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Player.Start();
    }

    public static MainController MC { get { return MainController.Instance; } }

    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    public static SubwayNode Node { get { return Field<SubwayNode>(MC, "node"); } }

    /// <summary>Opens mission n from the level list of a new player who has reached it, and taps
    /// through the guide.</summary>
    public static void Mission(int n)
    {
        NewPlayer();
        StaticData.LastLevel = n;
        StaticData.first_time = false;
        StaticData.Save();
        Restart();
        Do("show level", "mission " + n);
        TapThrough();
    }

    public static void TapThrough()
    {
        for (int i = 0; i < 30 && MC.tutor.gameObject.activeSelf; i++)
            Do("tap");
    }

    /// <summary>Full speed until stop_at metres before the next stop sign, then braked and crept up
    /// to it; stops within the sign's range.</summary>
    public static void DriveToSign(float stop_at = 1.2f, float speed = 1f)
    {
        string st;
        Do("brake 0", "speed " + speed);
        for (int i = 0; i < 2000 && Player.SignAhead(out st) > 350f; i++) Player.Wait(0.2f);
        Do("speed 0", "brake 1");
        for (int i = 0; i < 2000 && MC.kmh > 10f && Player.SignAhead(out st) > 30f; i++) Player.Wait(0.1f);
        Do("brake 0", "speed 0.05");
        for (int i = 0; i < 20000 && Player.SignAhead(out st) > stop_at; i++) Engine.Step();
        Do("speed 0", "brake 1");
        Player.Wait(1f);
    }

    /// <summary>A new player's free ride on the line, with the coins given and the lines up to
    /// last_line open.</summary>
    public static void Ride(int line, int gold, int last_line = 1)
    {
        NewPlayer();
        StaticData.gold = gold;
        StaticData.LastLine = last_line;
        Do("show line");
        if (line > 4) Do("lines next");
        Do("ride " + line);
        TapThrough();
    }

    /// <summary>Runs frames until a fine of the type is taken; returns the coins it took, or -1.</summary>
    public static int UntilFine(string type, float seconds)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            var before = StaticData.gold;
            Engine.Step();
            if (StaticData.gold < before && MC.events.penalty.type_label.text == type)
                return before - StaticData.gold;
        }
        return -1;
    }

    /// <summary>Runs frames until the condition holds, at most the given game seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 30 && !condition(); i++) Engine.Step();
        return condition();
    }

    /// <summary>What the commands print to the console.</summary>
    public static string Printed(params string[] commands)
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { Do(commands); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    public static string Do(params string[] commands)
    {
        var all = "";
        foreach (var c in commands)
            all += Player.Do(c) + "\n";
        return all;
    }
}
