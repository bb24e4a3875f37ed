/*
 * Shows a random speed limit sign and blinks it off and on five times over ten seconds. After
 * that, while active, it raises OnBrake on every frame the controller's km/h is above the limit.
 * Hide stops the blinking and disables the sign and this object.
 */
using UnityEngine;
using System.Collections;

public class SpeedLimit : MonoBehaviour {

    public GameObject the_sign;
    public UnityEngine.UI.Text label;

    public event System.Action OnBrake;
    public event System.Action OnTime;

    private bool active;
    private float check_speed;

    public float[] SpeedTypes = new float[] { 40f, 50f, 60f };

    public void Activate()
    {
        // The integer Random.Range excludes its upper bound, so any SpeedTypes entry can be
        // picked.
        var id = Random.Range(0, SpeedTypes.Length);
        check_speed = SpeedTypes[id];
        label.text = check_speed.ToString();        
        the_sign.gameObject.SetActive(true);
        gameObject.SetActive(true);
        active = true;
        StartCoroutine("cr_Start");
    }

    bool started;
    IEnumerator cr_Start()
    {
        started = false;
        for(var a = 0;a < 5; a++)
        {
            the_sign.gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
            the_sign.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
        }
        started = true;
    }

    public void Hide()
    {
        active = false;
        StopAllCoroutines();
        gameObject.SetActive(false);
        the_sign.gameObject.SetActive(false);
    }

    public bool Active { get { return active; } }

    public bool BrakeLimit()
    {
        // Strictly greater, so driving exactly at the limit does not count.
        return MainController.Instance.kmh > check_speed;
    }

    void Update()
    {
        if (!active)
            return;

        if(started && BrakeLimit())
        {
            if (OnBrake != null)
                OnBrake();
        }
    }
}
