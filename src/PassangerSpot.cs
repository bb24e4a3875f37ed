/*
 * Controls one group of waiting passengers and sends them one at a time to the train door nearest
 * this spot, on the platform side. Init picks how many nodes are used and wires each passenger's
 * queue and finish events. GoToTrain gives every used passenger the same two waypoints and starts
 * the first one not yet aboard, and each later start comes from the previous walker's QueueEvent.
 * OnDoorsClosed turns back anyone too far away and ends the queue.
 */
using UnityEngine;
using System.Collections;

public class PassangerSpot : MonoBehaviour {

    public PassangerNode[] passangers;
    public RuntimeAnimatorController anim_controller;
    private MainTrain train;
    private int current_passanger_in_queue;

    public GameObject[] models;
    public int count;

    public float queue_delay_max = 0.2f;

    /// <summary>
    /// Clamps count to 0..MaxCount, so 7 with four nodes uses 4. Each used passenger signals the
    /// next after its node delay plus up to queue_delay_max.
    /// </summary>
    public void Init(int count)
    {
        this.count = Mathf.Clamp(count, 0, MaxCount);

        for (int a = 0; a < this.count; a++)
        {
            passangers[a].passanger.Init(models[Random.Range(0, models.Length)], anim_controller);
            passangers[a].passanger.QueueEvent += StartNextPassangerInQueue;
            passangers[a].passanger.OnFinished += OnPassangerFinished;
            passangers[a].passanger.queue_time = passangers[a].delay + (Random.Range(0f, queue_delay_max));
        }
    }

    public int MaxCount
    {
        get { return passangers.Length; }
    }

    public void GoToTrain(MainTrain train, float delay, bool platform_at_right)
    {
        StartCoroutine(cr_delayed_start(train, delay, platform_at_right));
    }

    IEnumerator cr_delayed_start(MainTrain train, float delay, bool platform_at_right)
    {
        yield return new WaitForSeconds(delay);
        GoToTrain(train, platform_at_right);
    }

    public void GoToTrain(MainTrain train, bool platform_at_right)
    {
        var target_door = FindNearestDoorInTrain(train, platform_at_right);

        // Both points lie on a line through the door along the train's right axis: the first is
        // one unit out on the platform side, the second one unit past the door, so passengers
        // approach and then step in.
        var waypoints = new Vector3[]
        {
            target_door.transform.position - train.transform.right * (platform_at_right ? -1 : 1),
            target_door.transform.position + train.transform.right * (platform_at_right ? -1 : 1),
        };

        for(int a = 0; a < count; a++)
            passangers[a].passanger.waypoints = waypoints;

        current_passanger_in_queue = 0;        
        // Skips passengers already aboard, so a repeated call does not restart them.
        while(current_passanger_in_queue < count && passangers[current_passanger_in_queue].passanger.Reached)
        {
            current_passanger_in_queue++;
        }

        if(current_passanger_in_queue < count)
            passangers[current_passanger_in_queue].passanger.Go();
    }

    Transform FindNearestDoorInTrain(MainTrain train, bool platform_at_right)
    {
        var dist = float.MaxValue;
        Transform result = null;

        var doors = train.GetAllDoors(platform_at_right);
        for(int a = 0; a < doors.Length; a++)
        {
            // Squared distance keeps the ordering without a square root; if the side has no doors
            // the result stays null.
            var new_dist = Vector3.SqrMagnitude(doors[a].transform.position - transform.position);
            if(new_dist < dist)
            {
                dist = new_dist;
                result = doors[a].transform;
            }
        }

        return result;
    }

    void StartNextPassangerInQueue(Passenger prev)
    {      
        // Raised by the passenger that has walked for its queue_time, this advances to the next
        // one not yet aboard.
        current_passanger_in_queue++;        
        while (current_passanger_in_queue < count && passangers[current_passanger_in_queue].passanger.Reached)
        {
            current_passanger_in_queue++;
        }

        if (current_passanger_in_queue >= count)
            return;

        passangers[current_passanger_in_queue].passanger.Go();
    }

    void OnPassangerFinished(Passenger sender)
    {     
        MainController.Instance.OnPassangerEntered(sender);
    }

    //Перед закрытием дверей, проверяем всех кто еще снаружи и если не успевает - отправляем обратно
    public void OnDoorsClosed()
    {
        for (int a = 0; a < count; a++)
        {
            // Only passengers still outside and farther from the final waypoint than the last
            // segment's length are sent back.
            if(!passangers[a].passanger.Reached && ! passangers[a].passanger.HaveTimeToEnter)
            {
                passangers[a].passanger.GoBack();
            }
        }

        // No one else leaves the platform for the train once the doors close.
        current_passanger_in_queue = count;
    }

    [System.Serializable]
    public class PassangerNode 
    {
        public Passenger passanger;
        public float delay;
    }
}
