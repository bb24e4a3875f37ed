/// <summary>
/// Segment kinds. Save stores one per node, and Load uses it to choose the prefab array.
/// </summary>
public enum NodeType {
    Station = 0,
    Tunnel = 1,
    Finish = 2
}
