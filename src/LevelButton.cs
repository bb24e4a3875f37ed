/*
 * Open turns a locked level button into a playable one and numbers it by its position among its
 * siblings, so the first child becomes 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

    public Button button;
    public Image block_image;
    public Text label;

    bool opened;

    public int id;

    public void Open() {

        block_image.enabled = false;
        button.enabled = true;
        label.enabled = true;
        id = transform.GetSiblingIndex() + 1;
        label.text = id.ToString();

    }
}
