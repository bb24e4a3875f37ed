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

    public static string Do(params string[] commands)
    {
        var all = "";
        foreach (var c in commands)
            all += Player.Do(c) + "\n";
        return all;
    }
}
