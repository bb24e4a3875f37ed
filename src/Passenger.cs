/*
 * Walks one spawned passenger model along a waypoint list toward the train, or back to its start
 * point. While Going, Update moves the model along its own facing. Within change_wp_dist of target
 * it aims at the next waypoint, so waypoints must be set before Go. After queue_time seconds of
 * walking QueueEvent fires once, and reaching the last waypoint sets Reached and raises
 * OnFinished.
 */
using UnityEngine;
using System;

public class Passenger : MonoBehaviour {

    [HideInInspector] public Transform passanger;
    [HideInInspector] public Vector3[] waypoints;

    public Transform target;

    private bool going;
    private Animator anim;
    private int wp_id;
    [HideInInspector]public float queue_time = 1f;

    private float going_time;
    private bool queue_event_casted;

    private Vector3 start_position;
    private bool returning;
    private bool reached;

    public float speed = 1f;
    float change_wp_dist = 0.5f;

    public event System.Action<Passenger> QueueEvent;
    public event System.Action<Passenger> OnFinished;

    /// <summary>
    /// Instantiates the model as a child and spins this object to a random heading. Its position is
    /// recorded as the return point for GoBack.
    /// </summary>
    public void Init(GameObject model, RuntimeAnimatorController anim_controller)
    {
        var go = Instantiate(model) as GameObject;
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        passanger = go.transform;
        anim = passanger.GetComponent<Animator>();
        anim.runtimeAnimatorController = anim_controller;

        start_position = transform.position;
        returning = false;
        going = false;
        reached = false;
    }

    public void Clear()
    {
        DestroyObject(passanger.gameObject);
    }

    public bool Going
    {
        get { return going; }
        set
        {
            going = value;
            // The animator's speed parameter gets half the walk speed while going, and 0 when
            // stopped.
            anim.SetFloat("speed", value ? speed / 2f : 0f);
        }
    }

    public bool Reached { get { return reached; } }

    public void Go()
    {        
        wp_id = 0;
        target.position = waypoints[wp_id];
        passanger.LookAt(target);
        Going = true;
        going_time = 0f;
        queue_event_casted = false;
        returning = false;
    }

    /// <summary>
    /// Aims at the start position without setting Going, so it only moves a passenger already
    /// walking; OnWayPoint then stops it on arrival.
    /// </summary>
    public void GoBack()
    {
        wp_id = 0;
        target.position = start_position;                
        passanger.LookAt(target);
        returning = true;
    }

    public bool HaveTimeToEnter
    {
        get
        {
            // True when the model is nearer the final waypoint than the last segment is long. For
            // example, with the two-unit segment PassangerSpot builds, 1.5 units away returns
            // true.
            var dist = Vector3.Distance(passanger.position, waypoints[waypoints.Length - 1]);            
            var full_dist = Vector3.Distance(waypoints[waypoints.Length-2], waypoints[waypoints.Length-1]);
            return dist < full_dist;
        }
    }

    void Update()
    {
        if (!Going)
            return;

        QueueCheck();

        // Moves along local forward, relying on the LookAt done whenever a new target is set.
        passanger.Translate(0f, 0f, speed * Time.deltaTime);
        if (WP_Reached)
        {
            OnWayPoint();            
        }
    }   

    void QueueCheck()
    {
        going_time += Time.deltaTime;
        if(! queue_event_casted && going_time >= queue_time && QueueEvent != null)
        {
            QueueEvent(this);
            queue_event_casted = true;
        }
    }

    void OnWayPoint()
    {
        if(returning)
        {
            Going = false;
            returning = false;
            return;
        }

        if(Last_WP)
        {
            Going = false;
            reached = true;
            if(OnFinished != null)
                OnFinished(this);
        } else
        {
            NextWP();
        }
    }

    void NextWP()
    {        
        wp_id++;
        target.position = waypoints[wp_id];        
        passanger.LookAt(target);
    }

    bool WP_Reached
    {
        get { return Vector3.Distance(passanger.position, target.position) <= change_wp_dist; }
    }

    bool Last_WP
    {
        get { return wp_id == waypoints.Length - 1; }
    }
}
