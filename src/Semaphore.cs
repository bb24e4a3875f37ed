/*
 * A traffic light that, once activated, faces the player, shows the distance in meters and cycles
 * red, green and yellow through a private queue model. Yellow makes the UI light blink once per
 * second. On every frame that the light is behind the player, OnOverlap fires with whether the
 * light is red.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Semaphore : MonoBehaviour {

    public GameObject Indicator;
    public Image Light;
    public Text label;
    public GameObject stop_signal;
    public Light[] lights;

    private Transform player;
    private bool active;
    private float time;

    private SemaphoreModel model;
    public float distance_to_show = 300f;

    SemaphoreColor[] colors = new SemaphoreColor[]{
        new SemaphoreColor(Color.red, 20f),
        new SemaphoreColor(Color.green, 15f),
        new SemaphoreColor(Color.yellow, 10f)
    };
    [Serializable]
    public class SemaphoreColor 
    {
        public Color color;
        public float time;
        public SemaphoreColor(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    float sec = 1f;

    public event System.Action<bool> OnOverlap;

    public void Activate(Transform player, float time)
    {
        // The random offset is consumed as whole one-second ticks, rounded up, so an offset of 5.2
        // runs six ticks.
        model = new SemaphoreModel(colors, UnityEngine.Random.Range(0f, time));
        this.player = player;
        gameObject.SetActive(true);
        this.time = time;
        active = true;
    }

    public void Hide()
    {
        active = false;
        gameObject.SetActive(false);
        Indicator.SetActive(false);
    }

    public bool Active { get { return active; } }

    public bool Overlaped()
    {
        // A negative local z means the light lies behind the player's transform.
        return player.transform.InverseTransformPoint(transform.position).z < 0;
    }

    void Update()
    {
        if(player == null || ! active)
            return;

        transform.LookAt(player);

        time -= Time.deltaTime;
        var dist = Vector3.Distance(player.transform.position, transform.position);
        label.text = ((int)dist).ToString() + " m";

        Indicator.SetActive(dist < distance_to_show);

        model.Tick(Time.deltaTime);
        Light.color = model.CurrentColor;
        foreach (var light in lights)
            light.color = model.CurrentColor;

        if (model.CurrentColor == Color.yellow)
        {
            sec -= Time.deltaTime;
            if(sec < 0)
            {
                Light.gameObject.SetActive(! Light.gameObject.activeSelf);
                sec = 1f;
            }
        }
        else
        {
            Light.gameObject.SetActive(true);
        }

        if(Overlaped())
        {
            if (OnOverlap != null)
                OnOverlap(model.CurrentColor == Color.red);
        } 
    }

    class SemaphoreModel
    {
        /// <summary>
        /// The front of the queue is the current color. Tick counts down its time and rotates it to
        /// the back when it runs out: red 20 s, green 15 s, yellow 10 s, repeating every 45 s.
        /// </summary>
        Queue<SemaphoreColor> queue = new Queue<SemaphoreColor>();
        float time;

        public SemaphoreModel(SemaphoreColor[] colors, float offset)
        {
            for (var a = 0; a < colors.Length; a++)
                queue.Enqueue(colors[a]);

            time = queue.Peek().time;
            for (var a = 0; a < offset; a++)
                Tick(1f);
        }

        public Color CurrentColor
        {
            get { return queue.Peek().color; }
        }

        /// <summary>
        /// Swaps at most once per call and resets to the new color's full time, so a tick longer
        /// than the next color's time still advances only one color.
        /// </summary>
        public void Tick(float t)
        {
            time -= t;
            if(time <= 0)
            {
                Swap();
                time = queue.Peek().time;
            }
        }

        void Swap()
        {
            queue.Enqueue(queue.Dequeue());
        }
    }
}
