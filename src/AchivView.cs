/*
 * Each time it is enabled, shows an achievement's saved level as "LEVEL n" and hides itself if
 * that level is zero. key must name an entry in StaticData.achivments.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivView : MonoBehaviour {

    public Text level_label;
    public string key;
    public CanvasGroup alpha;

    int level;

    public int Level {
        get {
            return level;
        }
        set {
            level = value;
            level_label.text = "LEVEL " + value;
        }
    }

    void OnEnable() {
        Level = StaticData.achivments[key].Level;
        if (level == 0) {
            gameObject.SetActive(false);
        }
    }
}
