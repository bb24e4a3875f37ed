/*
 * Drives the lead car of a chain of Train cars linked through prev. Init lines up every trailing
 * car behind the one ahead. Move steps the lead toward a target and hands each following car its
 * predecessor's backward point. The door methods walk the same prev chain to open, close or
 * collect doors, starting at prev, so they cover the cars behind the lead and not the lead itself.
 */
using UnityEngine;

public class MainTrain : Train {

    public float heigth;
    public float offset;

    public Transform camera_watch_point;

    public float min_cam_rotation_speed = 5f;
    public float max_cam_rotation_speed = 20f;

    /// <summary>
    /// Places the lead at start, facing next. Then it snaps each following car to the rotation and
    /// backward point of the car ahead, so the whole chain starts straight and coupled.
    /// </summary>
    public void Init(Transform start, Transform next)
    {
        transform.position = start.position;
        transform.LookAt(next);
        Train curr = prev;
        Train last = this;

        while(curr != null)
        {
            curr.transform.rotation = last.transform.rotation;
            curr.transform.position = last.backward.position;
            last = curr;
            curr = curr.prev;
        }
    }

    public override void Move(float speed, Transform target)
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed);
        transform.LookAt(target);

        if (prev != null)
        {
            prev.Move(speed, backward);
        }
    }

    [ContextMenu("OpenDoors")]
    void DoorsTestOpen()
    {
        OpenDoors(true);
        OpenDoors(false);
    }

    [ContextMenu("CloseDoors")]
    void DoorsTestClose()
    {
        CloseDoors(true);
        CloseDoors(false);
    }

    public override void OpenDoors(bool right)
    {
        Train curr = prev;

        while (curr != null)
        {
            curr.OpenDoors(right);
            curr = curr.prev;
        }
    }

    public override void CloseDoors()
    {
        Train curr = prev;

        while (curr != null)
        {
            curr.CloseDoors(true);
            curr.CloseDoors(false);
            curr = curr.prev;
        }
    }

    public Door[] GetAllDoors(bool right)
    {
        var list = new System.Collections.Generic.List<Door>();

        Train curr = prev;

        while (curr != null)
        {
            list.AddRange(curr.GetDoors(right));
            curr = curr.prev;
        }

        return list.ToArray();
    }

    public bool DoorsIsAnimating
    {
        // Samples only the first direct door and the first reverse door of the car right behind
        // the lead, so prev must be set and both arrays non-empty.
        get { return prev.direct_doors[0].Animating || prev.revers_doors[0].Animating; }
    }
}
