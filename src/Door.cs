/*
 * Slides a door between the local position it holds at Awake and that position plus open_offset, a
 * step each frame in a coroutine; Open and Close start a slide only when they change the state,
 * and Animating is true while one runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One door of a car. Open slides it by open_offset from its closed place over time seconds, and
/// Close slides it back.
/// </summary>
public class Door : MonoBehaviour
{
    public Vector3 open_offset = new Vector3(0f, 0f, 0.8f);
    public float time = 1f;

    private Vector3 closed_position;
    private bool opened;
    private bool animating;

    void Awake()
    {
        closed_position = transform.localPosition;
    }

    public bool Animating
    {
        get { return animating; }
    }

    public bool IsOpen
    {
        get { return opened; }
    }

    public void Open()
    {
        Slide(true);
    }

    public void Close()
    {
        Slide(false);
    }

    void Slide(bool open)
    {
        if (opened == open)
            return;

        opened = open;
        StopAllCoroutines();
        // Stopping first lets a reversal mid-slide start from where the door stands, so the way
        // back takes less than time seconds.
        StartCoroutine(cr_Slide(open ? closed_position + open_offset : closed_position));
    }

    IEnumerator cr_Slide(Vector3 target)
    {
        animating = true;
        var speed = open_offset.magnitude / time;
        while (Vector3.Distance(transform.localPosition, target) > 0f)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
            yield return null;
        }
        animating = false;
    }
}
