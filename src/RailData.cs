using UnityEngine;

/// <summary>
/// The asset of one track piece: the waypoints of its two tracks, local to the piece, and a tag.
/// Every copy of the piece shares it.
/// </summary>
public class RailData : ScriptableObject {

    public Vector3[] DirectWayPoints;
    public Vector3[] ReversWayPoints;

    public string log;
}
