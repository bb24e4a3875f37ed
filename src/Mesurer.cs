using UnityEngine;

public class Mesurer : MonoBehaviour {

    public float max_value;

    [SerializeField] private float value;

    public RectTransform arrow;

    public float min_angle;
    public float max_angle;

    /// <summary>
    /// The setter turns the needle linearly from min_angle to max_angle. For example, value 30 with
    /// max_value 60, min_angle 0 and max_angle 90 gives 45 degrees.
    /// </summary>
    public float Value
    {
        get { return value; }
        set
        {
            this.value = value;
            arrow.eulerAngles = new Vector3(arrow.eulerAngles.x, arrow.eulerAngles.y, min_angle + value / max_value * (max_angle - min_angle));
        }
    }
}
