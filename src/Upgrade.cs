/// <summary>
/// Value reads values at the current level, which also indexes prices.
/// </summary>
public class Upgrade {



    public int[] prices;
    public float[] values;
    public int level;

    public Upgrade() {
    }

    public float Value {
        get {
            return values[level];
        }
    }
}
