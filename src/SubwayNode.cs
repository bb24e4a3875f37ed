/*
 * One track segment whose rail data holds waypoint lists for both directions; inversed swaps which
 * list counts as direct. With DrawLines on, it draws the reverse path in red and the direct path
 * in blue every frame, in edit mode too. It also draws a gizmo cube at the first direct waypoint,
 * with points transformed through the parent of source.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SubwayNode : MonoBehaviour {

    public RailData data;
    public NodeType type;

    public GameObject source;
    public SubwayNode next;
    public SubwayNode prev;
    public bool inversed;

    public bool DrawLines;

    public Vector3[] WayPointDirect
    {
        get
        {
            return inversed ? data.ReversWayPoints : data.DirectWayPoints;
        }
    }

    public Vector3[] WayPointRevers
    {
        get
        {
            return inversed ? data.DirectWayPoints : data.ReversWayPoints;
        }
    }

    /// <summary>
    /// Counts the data's direct list regardless of inversed.
    /// </summary>
    public int DirectWaypointsCount
    {
        get { return data.DirectWayPoints.Length; }
    }

    void Update()
    {
        if (!DrawLines)
            return;

        if (WayPointDirect != null)
        {
            for (int a = 0; a < WayPointRevers.Length-1; a++)
            {
                Debug.DrawLine(source.transform.parent.TransformPoint(WayPointRevers[a]), source.transform.parent.TransformPoint(WayPointRevers[a + 1]), Color.red);
            }

            for (int a = 0; a < WayPointDirect.Length-1; a++)
            {
                Debug.DrawLine(source.transform.parent.TransformPoint(WayPointDirect[a]), source.transform.parent.TransformPoint(WayPointDirect[a + 1]), Color.blue);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (!DrawLines)
            return;

        if (WayPointDirect == null || WayPointDirect.Length == 0)
            return;

        Gizmos.DrawCube(source.transform.parent.TransformPoint(WayPointDirect[0]), Vector3.one);
    }

}
