using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup shown when an achievement rises a level.
/// </summary>
public class AchievUnlocked : MonoBehaviour {

    public Image image;
    public Text level_label;
    public Text message_label;
    public Text title_label;

    public void Show(Sprite sprite, int level, string message, string title) {
        image.sprite = sprite;
        level_label.text = "LEVEL " + level;
        message_label.text = message;
        title_label.text = title;
        gameObject.SetActive(true);
    }
}
