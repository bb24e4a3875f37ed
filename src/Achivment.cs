/// <summary>
/// Tracks a running total against ascending goal thresholds, and the level counts how many
/// thresholds have been passed. AddValueAndCheckLevel raises the level by at most one per call:
/// with goals {10, 20}, level 0 and 25 added, it returns true at level 1, and level 2 waits for a
/// later call. DeltaToNextLevel is the width of the current band (level 1 gives 20 - 10 = 10). Past
/// the last goal, it and CurrentLevelValue return 0.
/// </summary>
public class Achivment {

    public int ID;
    public string Name;
    public int[] goals;

    int current_value;
    int achiv_level;

    public Achivment() {}

    public void SetValue(int val) {
        current_value = val;
    }

    public void SetLevel(int val) {
        achiv_level = val;
    }

    public bool AddValueAndCheckLevel(int val) {
        current_value += val;
        if (achiv_level < goals.Length && current_value >= goals[achiv_level]) {
            achiv_level++;
            return true;
        }
        return false;
    }

    public int DeltaToNextLevel {
        get {
            return achiv_level < goals.Length ? goals[achiv_level] - (achiv_level > 0 ? goals[achiv_level - 1] : 0) : 0;
        }
    }

    public int CurrentLevelValue  {
        get {
            return achiv_level < goals.Length ? goals[achiv_level] : 0; 
        }
    }

    public int CurrentValue   {
        get {
            return current_value;
        }
    }

    public int Level  {
        get {
            return achiv_level;
        }
    }

}
