/*
 * Moves one station marker down the minimap as the train travels, scaling world distance by
 * multipler. Once the marker drops below -offset it counts as empty and stops until AddStation
 * places it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour {

    public RectTransform station;
    public Text label;

    public float offset = 100f;
    public float multipler = 500f;

    public bool Empty
    {
        get { return station.anchoredPosition.y < -offset; }
    }

    public void AddStation(float dist, string name)
    {
        // For example, dist 1000 with multipler 500 puts the marker at y 2.
        station.anchoredPosition = new Vector2(station.anchoredPosition.x, dist / multipler);
        label.text = name;
    }

    public void OnTrainMove(float motion)
    {
        if (Empty)
            return;

        station.anchoredPosition += Vector2.down * (motion / multipler);
    }
}
