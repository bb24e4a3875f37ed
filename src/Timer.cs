/*
 * Counts down whole seconds on a label and calls the stored method when the count reaches zero.
 */
using UnityEngine;
using System.Collections;

public class Timer : MonoBehaviour {

    public UnityEngine.UI.Text label;

    int time;
    System.Action method;

    public void Init(int time, System.Action method)
    {
        gameObject.SetActive(true);
        this.time = time;
        this.method = method;
        StartCoroutine("cr_Timer");
    }

    IEnumerator cr_Timer()
    {
        var t = time;
        var wfs = new WaitForSeconds(1f);
        // Zero is never displayed: the label last shows 0 : 01 before the method runs.
        while(t > 0)
        {
            label.text = TimeToString(t);
            yield return wfs;
            t--;
        }
        method();
    }

    string TimeToString(int time)
    {
        int sec = time % 60;
        // For example, 75 gives "1 : 15" and 65 gives "1 : 05".
        return (time / 60).ToString() + " : " + (sec < 10 ? "0" : string.Empty) + sec.ToString();
    }
}
