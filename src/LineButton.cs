/*
 * When enabled, shows the closed sprite for ids above StaticData.LastLine and the open sprite
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineButton : MonoBehaviour {

    public int id;

    public Image img;

    public Sprite close;
    public Sprite open;



    void OnEnable() {
        img.sprite = id > StaticData.LastLine ? close : open;
    }

}
