/*
 * Plays door sounds and announcements and blends ambience between tunnel and station. EnterStation
 * fades the tunnel from 0.5 down over about 2.5 s and starts station sounds that alternate between
 * the first two random_station sources: first after 4 to 7 s, then every 30 to 39 s while
 * on_station. LeaveStation fades the tunnel back up.
 */
using UnityEngine;
using System.Collections;

public class SoundController : MonoBehaviour {
    public AudioSource doors_open;
    public AudioSource doors_close;

    public AudioSource doors_open_announce;
    public AudioSource doors_close_announce;

    public AudioSource tunnel;

    public AudioSource[] random_station;

    bool on_station;

    float speed;
    bool axelerating;
    float max_axelerating_speed;

    bool train_stop = true;

    public void OpenDoors()
    {
        StartCoroutine("cr_OpenDoors");
    }

    IEnumerator cr_OpenDoors()
    {
        doors_open.Play();

        yield return new WaitForSeconds(1f);
    }

    public void CloseDoors(System.Action close_doors_methos)
    {
        StartCoroutine(cr_CloseDoors(close_doors_methos));
    }

    /// <summary>
    /// The close callback runs only after the announcement and a five-second wait, so the doors
    /// shut at that point.
    /// </summary>
    IEnumerator cr_CloseDoors(System.Action close_doors_methos)
    {
        doors_close_announce.Play();
        yield return new WaitForSeconds(5f);
        doors_close.Play();
        close_doors_methos();
    }

    public void EnterStation()
    {
        on_station = true;
        StartCoroutine("cr_LeaveTunnel");
        StartCoroutine("cr_OnStation");
    }

    public void LeaveStation()
    {
        on_station = false;
        StartCoroutine("cr_EnterTunnel");
    }

    IEnumerator cr_OnStation()
    {
        yield return new WaitForSeconds(Random.Range(4, 8));

        random_station[cycle_bool ? 0 : 1].Play();
        cycle_bool = !cycle_bool;

        while (on_station)
        {
            yield return new WaitForSeconds(Random.Range(30, 40));
            if (!on_station)
                break;

            random_station[cycle_bool ? 0 : 1].Play();
            cycle_bool = !cycle_bool;
        }
    }

    bool cycle_bool;

    IEnumerator cr_EnterTunnel()
    {
        var i = 0f;
        // Volume rises by deltaTime/5 per frame, reaching 0.5 after about 2.5 seconds; the
        // fade-out mirrors it.
        while (i < 0.5)
        {
            tunnel.volume = i;
            yield return null;
            i += Time.deltaTime / 5;
        }
    }

    IEnumerator cr_LeaveTunnel()
    {
        var i = 0.5f;
        while (i > 0)
        {
            tunnel.volume = i;
            yield return null;
            i -= Time.deltaTime / 5;
        }
    }
	
}
