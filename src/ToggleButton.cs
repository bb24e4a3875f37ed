/*
 * Reports clicks through OnClick and shows the on or off sprite whenever IsOn is set; clicking
 * alone does not change the state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {

    public System.Action<ToggleButton> OnClick;

    bool is_on;

    public bool IsOn
    {
        get { return is_on; }
        set
        {
            is_on = value;
            image.sprite = value ? image_on : image_off;
        }
    }

    public Image image;
    public Sprite image_on;
    public Sprite image_off;

    public void Click()
    {
        if (OnClick != null)
            OnClick(this);
    }
}
