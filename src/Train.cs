/*
 * One car in a linked chain, where next is the car ahead and prev the car behind. Move places the
 * car at the ahead car's backward point, facing its look_transform, and passes on down the prev
 * chain, so one call on the lead moves the whole train. The door methods open or close either
 * side's doors.
 */
using UnityEngine;

public class Train : MonoBehaviour
{
    public Door[] direct_doors;
    public Door[] revers_doors;

    public Transform forward;
    public Transform backward;
    public Transform look_transform;

    public Train next;
    public Train prev;

    public float rotation_speed = 0.01f;

    /// <summary>
    /// true returns direct_doors and false returns revers_doors.
    /// </summary>
    public Door[] GetDoors(bool is_right)
    {
        return is_right ? direct_doors : revers_doors;
    }

    public virtual void Move(float move_speed, Transform target)
    {        
        transform.position = next.backward.position;

        if (next != null)
        {
            transform.LookAt(next.look_transform);           
        }

        if (prev != null)
        {
            prev.Move(move_speed, backward);
        }
    }

    public virtual void OpenDoors(bool right)
    {
        foreach (var d in GetDoors(right))
            d.Open();
    }

    public virtual void CloseDoors(bool right)
    {
        foreach (var d in GetDoors(right))
            d.Close();
    }

    public virtual void CloseDoors()
    {
        foreach (var d in GetDoors(true))
            d.Close();

        foreach (var d in GetDoors(false))
            d.Close();
    }

    void OnDrawGizmos()
    {
    }
}
