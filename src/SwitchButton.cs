/*
 * Reports clicks through OnClick. When Switch is called, it flips isOn and moves the target to the
 * matching anchored position.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour {

    public bool isOn;
    public RectTransform target;
    public Vector2 OnPosition;
    public Vector2 OffPosition;

    public event System.Action<SwitchButton> OnClick;

    public void Click()
    {
        if (OnClick != null)
            OnClick(this);
    }

    public void Switch()
    {
        isOn = !isOn;
        target.anchoredPosition = isOn ? OnPosition : OffPosition;
    }
}
