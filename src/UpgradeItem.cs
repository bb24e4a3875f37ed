/*
 * Shop entry for one upgrade type. It shows the level, the next price and the player's gold, and a
 * purchase spends gold, raises the level and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour {

    public UpgradeType type;
    public Text level_label;
    public Text price_label;
    public GameObject buy_button;

    public Text money;

	void Start () {
        level_label.text = "LEVEL " + StaticData.Upgrades[type].level;
        UpdateButton();
        money.text = StaticData.gold.ToString();
	}

    /// <summary>
    /// The price is read before the level rises, so buying at level 0 costs prices[0].
    /// </summary>
    public void BuyClick() {
        if (StaticData.gold >= GetPrice) {
            StaticData.gold -= GetPrice;
            StaticData.Upgrades[type].level++;
            UpdateButton();
            money.text = StaticData.gold.ToString();
            StaticData.Save();
            
        }
    }

    int GetPrice {
        get {
            return StaticData.Upgrades[type].prices[StaticData.Upgrades[type].level];
        }
    }

    /// <summary>
    /// Hides the buy button once the level reaches prices.Length - 1, which is 9 for ten prices.
    /// The label shows level + 1, so level 0 reads "LEVEL 1".
    /// </summary>
    void UpdateButton() {
        if(StaticData.Upgrades[type].level == StaticData.Upgrades[type].prices.Length - 1) {
            buy_button.SetActive(false);
        } else {
            price_label.text = GetPrice.ToString();
        }
        level_label.text = "LEVEL " + (StaticData.Upgrades[type].level + 1);
    }

}
