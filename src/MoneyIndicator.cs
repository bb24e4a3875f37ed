/*
 * Holds the money count and writes it to the label every time it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyIndicator : MonoBehaviour {

    public Text label;

    private int money;

    public int Money
    {
        get { return money; }
        set
        {
            money = value;
            label.text = value.ToString();
        }
    }

}
