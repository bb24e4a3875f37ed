/*
 * Holds global game state as statics: gold, unlocked level and line, the current selection,
 * upgrade levels, achievements and a fixed mission table, persisted through PlayerPrefs. Init
 * builds the upgrade and achievement objects before calling Load, because Load and Save write into
 * and read from those existing objects. A missing "gold" key marks a first run, which writes
 * defaults instead of reading.
 */
using System.Collections.Generic;
using UnityEngine;

public enum UpgradeType {
    Engine,
    Brakes,
    Capacity
}

public class StaticData {

    /// <summary>
    /// Set by Init so that later calls, such as the one in every menu Awake, neither rebuild the
    /// tables nor overwrite in-memory progress with saved values.
    /// </summary>
    public static bool Loaded = false;

    public static int gold;

    public static int LastLevel = 1;

    /// <summary>
    /// Zero selects free ride on CurrentLine. A positive value is a mission ID, as used by
    /// GetMission and by the tutorial text.
    /// </summary>
    public static int CurrentLevel = 0;
    public static int LastLine = 1;
    public static int CurrentLine = 1;

    const string _gold = "gold";
    const string _level = "level";
    const string _first_time = "first time";

    /// <summary>
    /// True until the intro tutorial has been clicked through, at which point it is saved as false.
    /// </summary>
    public static bool first_time = true;

    const string _engine = "engine";
    const string _brakes = "brakes";
    const string _capacity = "capacity";

    /// <summary>
    /// Addressed by 1-based ID, so the ten entries cover IDs 1 to 10.
    /// </summary>
    static Mission[] missions = new Mission[] {

            new Mission("Krasnoselskaya", "Komsomolskaya", 200){ just_reach = true, can_ignore_stations = true},
            new Mission("Lubyanka", "Lubyanka", 500){ distance_before_station = true},
            new Mission("Krasnoselskaya", "Komsomolskaya" ,1000){ max_speed_challenge = true, max_speed = 70},
            new Mission("Park Kultury", "Kropotkinskaya", 2000){ time_limit_challenge = true, time_limit = 120},
            new Mission("Sokolniki", "Preobrazhenskaya Ploshchad",3000 ){ time_limit_challenge = true, time_limit = 120},
            new Mission("Chistye Prudy", "Okhotny Ryad", 5000){ time_limit_challenge = true, time_limit = 240},
            new Mission("Frunzenskaya", "Biblioteka Imeni Lenina", 7000){ time_limit_challenge = true, time_limit = 300},
            new Mission("Universitet", "Frunzenskaya",10000 ){ time_limit_challenge = true, time_limit = 300}, 
            new Mission("Cherkizovskaya", "Komsomolskaya",15000 ){ time_limit_challenge = true, time_limit = 300},
            new Mission("Lubyanka", "Park Kultury",20000 ){ time_limit_challenge = true, time_limit = 300}
    };

    /// <summary>
    /// ID 1 returns the first entry. ID 0 or any ID above 10 is out of range and throws.
    /// </summary>
    public static Mission GetMission(int ID) {
        return missions[ID - 1];
    }

    public static Dictionary<UpgradeType, Upgrade> Upgrades;

    public static void Init() {
        if (Loaded) return;
        InitUpgrades();
        InitAchivments();
        Load();
        Loaded = true;
    } 

    /// <summary>
    /// Each upgrade's level indexes both its prices and its values. At the starting level 0, the
    /// engine's Value is 0 and its next price is 200.
    /// </summary>
    static void InitUpgrades() {
        Upgrades = new Dictionary<UpgradeType, Upgrade>();
        Upgrades.Add(UpgradeType.Engine, new Upgrade {
            prices = new int[] { 200, 400, 600, 800, 1000, 1200, 1400, 1600, 1800, 2000 },
            values = new float[] { 0, 10, 15, 20, 25, 30, 35, 40, 45, 50 },
            level = 0
        });
        Upgrades.Add(UpgradeType.Brakes, new Upgrade {
            prices = new int[] { 200, 400, 600, 800, 1000, 1200, 1400, 1600, 1800, 2000 },
            values = new float[] { 0, 10, 15, 20, 25, 30, 35, 40, 45, 50 },
            level = 0
        });
        Upgrades.Add(UpgradeType.Capacity, new Upgrade {
            prices = new int[] { 200, 400, 600, 800, 1000, 1200, 1400, 1600, 1800, 2000 },
            values = new float[] { 5, 7, 9, 11, 13, 15, 16, 17, 18, 19, 20 },
            level = 0
        });
    }

    /// <summary>
    /// Keyed by the same string as each Name. AchivView.key and the "AchivLvl_" and "AchivVal_"
    /// save keys use these strings.
    /// </summary>
    public static Dictionary<string, Achivment> achivments;

    static void InitAchivments() {

        achivments = new Dictionary<string, Achivment>();
        achivments.Add(
            "Careful Driver",
            new Achivment {
                ID = 1, Name = "Careful Driver", goals = new int[] { 10, 20, 50, 80, 120 }
            }
            );
        achivments.Add(
            "On Target",
            new Achivment {
                ID = 2, Name = "On Target", goals = new int[] { 1, 3, 5, 7, 10 }
            }
            );
        achivments.Add(
            "Speed Lover",
            new Achivment {
                ID = 3, Name = "Speed Lover", goals = new int[] { 90, 100, 110, 120, 130 }
            }
            );
        achivments.Add(
            "Station Collector",
            new Achivment {
                ID = 4, Name = "Station Collector", goals = new int[] { 5, 10, 20, 30, 50 }
            }
            );
        achivments.Add(
            "Money Maker",
            new Achivment {
                ID = 5, Name = "Money Maker", goals = new int[] { 1000, 5000, 10000, 20000, 40000 }
            }
            );
    }

    /// <summary>
    /// Dereferences the upgrade and achievement tables, so Init must have built them first.
    /// </summary>
    public static void Save() {
        PlayerPrefs.SetInt(_gold, gold);
        PlayerPrefs.SetInt(_level, LastLevel);
        PlayerPrefs.SetInt("line", LastLine);
        PlayerPrefs.SetInt(_first_time, first_time ? 1 : 0);
        PlayerPrefs.SetInt(_engine, Upgrades[UpgradeType.Engine].level);
        PlayerPrefs.SetInt(_brakes, Upgrades[UpgradeType.Brakes].level);
        PlayerPrefs.SetInt(_capacity, Upgrades[UpgradeType.Capacity].level);

        foreach(var item in achivments) {
            PlayerPrefs.SetInt("AchivLvl_" + item.Key, item.Value.Level);
            PlayerPrefs.SetInt("AchivVal_" + item.Key, item.Value.CurrentValue);
        }
    }

    /// <summary>
    /// Resets only the level, gold and the tutorial flag, then saves. Writing the "gold" key makes
    /// the next Load read the saved data instead of resetting again.
    /// </summary>
    public static void LoadDefault() {
        LastLevel = 1;
        gold = 0;
        first_time = true;
        Save();
    }

    /// <summary>
    /// Only "line" and the achievement keys are read with explicit defaults, 1 and 0.
    /// </summary>
    public static void Load() {
        if (!PlayerPrefs.HasKey(_gold)) {
            LoadDefault();
            return;
        }
        gold = PlayerPrefs.GetInt(_gold);
        LastLevel = PlayerPrefs.GetInt(_level);
        LastLine = PlayerPrefs.GetInt("line", 1);
        // The flag is stored as 1 for true and 0 for false.
        first_time = PlayerPrefs.GetInt(_first_time) == 1;
        Upgrades[UpgradeType.Engine].level = PlayerPrefs.GetInt(_engine);
        Upgrades[UpgradeType.Brakes].level = PlayerPrefs.GetInt(_brakes);
        Upgrades[UpgradeType.Capacity].level = PlayerPrefs.GetInt(_capacity);
        foreach (var item in achivments) {
            item.Value.SetLevel(PlayerPrefs.GetInt("AchivLvl_" + item.Key, 0));
            item.Value.SetValue(PlayerPrefs.GetInt("AchivVal_" + item.Key, 0));
        }
	}
}
