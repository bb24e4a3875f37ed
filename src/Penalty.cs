/*
 * Shows a penalty type and value, keeps it fully visible for three seconds, then fades the group
 * alpha from 1 toward 0 over about one second and deactivates. Calling Show again restarts this
 * timing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Penalty : MonoBehaviour {
    public Text type_label;
    public Text value_label;
    public CanvasGroup alpha_group;

    public void Show(string type, int value)
    {
        type_label.text = type;
        value_label.text = value.ToString();
        alpha_group.alpha = 1f;
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine("cr_Hide");
    }

    IEnumerator cr_Hide()
    {
        float tt_show = 3f;
        float tt_hide = 1f;

        yield return new WaitForSeconds(tt_show);

        while (tt_hide > 0f)
        {
            alpha_group.alpha = tt_hide;
            tt_hide -= Time.deltaTime;
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
