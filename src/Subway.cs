/*
 * On start, collects every SubwayNode under this object, including one on itself.
 */
using UnityEngine;

public class Subway : MonoBehaviour {

    SubwayNode[] nodes;
    public bool direct = true;

    public void Start()
    {
        nodes = transform.GetComponentsInChildren<SubwayNode>();
    }
}
