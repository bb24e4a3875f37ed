/*
 * Holds a station's per-direction setup, chosen by the direct flag: camera spots, passenger spots
 * and stop signs. It splits a passenger total across the spots, sends spots that have passengers
 * to the train after a short random delay, and tells them when the doors close. NearestToStopWp
 * finds the index of the track waypoint closest to the stop sign, using the SubwayNode on the same
 * object.
 */
using UnityEngine;

public class Station : MonoBehaviour {

    public string name;

    [Header("Camera")]
    public Transform direct_cam_trans;
    public Transform revers_cam_trans;

    [Header("Passangers")]
    public bool platform_at_right;
    public PassangerSpot[] direct_spots;
    public PassangerSpot[] revers_spots;

    public GameObject direct_stop;
    public GameObject revers_stop;

    [Header("Stop Signal")]
    public float stop_distance_offset = 3f;

    public PassangerSpot[] GetPassangerSpots(bool direct)
    {
        return direct ? direct_spots : revers_spots;
    }

    public GameObject GetStopSign(bool direct)
    {
        return direct ? direct_stop : revers_stop;
    }

    public Transform GetCameraSpot(bool direct)
    {
        return direct ? direct_cam_trans : revers_cam_trans;
    }

    public void ActivateStationCamera(bool direct, Transform camera)
    {
        if (direct)
            camera.SetParent(direct_cam_trans);
        else
            camera.SetParent(revers_cam_trans);

        // Zeroing after parenting puts the camera exactly at the spot's pose.
        camera.localPosition = Vector3.zero;
        camera.localEulerAngles = Vector3.zero;
    }

    public int NearestToStopWp(bool direct)
    {
        var node = GetComponent<SubwayNode>();

        var wp = direct ? node.WayPointDirect : node.WayPointRevers;

        int id = 0;
        var dist = float.MaxValue;
        for (int a = 0; a < wp.Length; a++)
        {
            // Waypoints are local to this transform and are converted to world space before
            // comparing.
            var new_dist = Vector3.Distance(GetStopSign(direct).transform.position, transform.TransformPoint(wp[a]));
            if (new_dist < dist)
            {
                dist = new_dist;
                id = a;
            }
        }

        return id;
    }

    public void SetStopSignal(bool active, bool direct)
    {
        var go = direct ? direct_stop : revers_stop;
        go.SetActive(active);
    }

    public void InitSpots(bool direct, int total_passangers)
    {
        var list = GetPassangerSpots(direct);

        var pass = total_passangers / list.Length;

        var passangers = 0;
        var id = 0;

        // With no more passengers than spots, the first total spots get one each; for example, 3
        // across 5 spots fills spots 0 to 2.
        if(total_passangers <= list.Length)
        {
            for(int a = 0; a < total_passangers; a++)
            {
                list[a].Init(1);
            }
        } else
        {
            // Otherwise each spot in order is offered the integer share, clamped to its capacity.
            // For example, 10 over 3 spots offers 3 each, 9 in all, and the remainder is not
            // placed.
            while (passangers <= total_passangers)
            {
                list[id].Init(pass);
                passangers += list[id].count;
                id++;
                if (id >= list.Length)
                    break;
            }
        }            
    }

    public void GoToTrain(bool direct, MainTrain train)
    {
        var list = GetPassangerSpots(direct);

        foreach(var s in list)
        {
            if(s.count > 0)
                s.GoToTrain(train, Random.Range(0.4f, 0.8f), platform_at_right);
        }
    }

    public void DoorsClosed(bool direct)
    {
        var list = GetPassangerSpots(direct);

        foreach (var s in list)
            s.OnDoorsClosed();
    }
}
