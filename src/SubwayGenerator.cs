/*
 * Builds a subway line, in the editor or at runtime, as a chain of prefab copies under
 * destination, snapping each new node's "EnterKey" child onto the previous node's "ExitKey" child.
 * Finilize caps both ends with copies of finish. Save writes every child's type, prefab index and
 * transform into the SubwayData asset, and Load replays them. Child order under destination is the
 * line order, with the first cap at index 0 and the last cap at the end, and LinkNodes, Save and
 * Load all rely on that order.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class SubwayGenerator : MonoBehaviour {

    public SubwayData DATA;

    public SubwayNode[] tunnels;
    public SubwayNode[] stations;
    public SubwayNode finish;

    public Transform destination;

    [HideInInspector]
    public int id_to_add;

    [HideInInspector]
    public List<SubwayNode> subway;

    [HideInInspector]
    public SubwayNode finish1;
    [HideInInspector]
    public SubwayNode finish2;

    public bool Finilized {
        get {
            return finish1 != null && finish2 != null;
        }
    }

    /// <summary>
    /// id is 1-based into source. With a null or empty list, the node starts a new chain at
    /// destination's local origin. Otherwise it is aligned so that its entry meets the last node's
    /// ExitKey.
    /// </summary>
    public SubwayNode Add(int id, bool invers, SubwayNode[] source) {
        if (subway == null || subway.Count == 0) {
            subway = new List<SubwayNode>();
            subway.Add(Create(id - 1, source));
            subway[0].gameObject.name = "Node " + subway.Count;
            subway[0].transform.localPosition = Vector3.zero;
            return subway[0];
        }

        var node = Create(id - 1, source);
        var tr = subway[subway.Count - 1].transform.FindChild("ExitKey");
        Transform enter;

        // An inverted node is driven backwards: its key transforms swap places and each is turned
        // 180 degrees about Y, so the former exit becomes the entry.
        if (invers) {
            var enter_key = node.transform.FindChild("EnterKey");
            var exit_key = node.transform.FindChild("ExitKey");
            node.inversed = true;
            var pos = exit_key.position;
            var rot = exit_key.eulerAngles;
            exit_key.position = enter_key.position;
            exit_key.eulerAngles = enter_key.eulerAngles + new Vector3(0, 180, 0);
            enter_key.position = pos;
            enter_key.eulerAngles = rot + new Vector3(0, 180, 0);
            enter = enter_key;
        } else {
            enter = node.transform.FindChild("EnterKey");
        }

        // The rotation makes the entry face like the previous exit. The node's origin is then
        // placed on the exit and moved back by the entry's local offset along the node's rotated
        // axes. Example: for an exit at (0,0,10) with yaw 90 and an unrotated node with its entry
        // at (0,0,-5), the node ends at (5,0,10), which puts the entry on (0,0,10).
        var delta_rot = tr.eulerAngles - enter.eulerAngles;
        var delta_pos = enter.localPosition;

        node.transform.eulerAngles += delta_rot;
        node.transform.position = tr.position;
        node.transform.Translate(-delta_pos);


        subway.Add(node);
        node.gameObject.name = "Node " + subway.Count;
        return node;
    }

    /// <summary>
    /// id is 0-based here. The copy is parented under destination with its world pose kept, then
    /// activated.
    /// </summary>
    SubwayNode Create(int id, SubwayNode[] source) {
        var nd_go = (GameObject)Instantiate(source[id].gameObject);
        nd_go.transform.SetParent(destination);
        nd_go.SetActive(true);
        return nd_go.GetComponent<SubwayNode>();
    }

    /// <summary>
    /// Expects at least one node in subway. The first cap is moved to sibling index 0, and its
    /// ExitKey is aligned onto the first node's EnterKey. The second cap's EnterKey is aligned onto
    /// the last node's ExitKey. Neither cap joins subway.
    /// </summary>
    public void Finilize() {

        var f1 = Create(0, new SubwayNode[] { finish });
        var f2 = Create(0, new SubwayNode[] { finish });

        f1.transform.SetSiblingIndex(0);

        var enter = subway[0].transform.FindChild("EnterKey");
        var exit = f1.transform.FindChild("ExitKey");

        var delta_rot = enter.eulerAngles - exit.eulerAngles;
        var delta_pos = exit.localPosition;

        f1.transform.eulerAngles += delta_rot;
        f1.transform.position = enter.position;
        f1.transform.Translate(-delta_pos);

        finish1 = f1;
        finish1.gameObject.name = "Endline 1";



        exit = subway[subway.Count - 1].transform.FindChild("ExitKey");
        enter = f2.transform.FindChild("EnterKey");

        delta_rot = exit.eulerAngles - enter.eulerAngles;
        delta_pos = enter.localPosition;

        f2.transform.eulerAngles += delta_rot;
        f2.transform.position = exit.position;
        f2.transform.Translate(-delta_pos);

        finish2 = f2;
        finish2.gameObject.name = "Endline 2";

    }

    /// <summary>
    /// Lays out tunnel 4 and station 2, which takes the first name. For every further name it adds
    /// three random tunnels, each inverted with even odds, and one uninverted random station. It
    /// ends with tunnel 4 and both caps. Random.Range excludes its int maximum, so ids run from 1
    /// to Length. Three names give 2 + 2 × 4 + 1 = 11 nodes, or 13 children with the caps.
    /// </summary>
    public void GenerateRandomLine(string[] station_names) {
        Clear();
        Add(4, false, tunnels);
        Add(2, false, stations).GetComponent<Station>().name = station_names[0];
        for (int i = 0; i < station_names.Length - 1; i++) {

            Add(Random.Range(1, tunnels.Length + 1), Random.value > .5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > .5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > .5f, tunnels);
            var st = Add(Random.Range(1, stations.Length + 1), false, stations);
            st.GetComponent<Station>().name = station_names[i + 1];

        }
        Add(4, false, tunnels);
        Finilize();
    }

    /// <summary>
    /// Deletes child 0 each time because the count drops after every DestroyImmediate. Nulling
    /// subway makes the next Add start a new chain.
    /// </summary>
    public void Clear() {
        while (destination.childCount > 0) {
            DestroyImmediate(destination.GetChild(0).gameObject);
        }
        subway = null;
    }

    

    /// <summary>
    /// Rebuilds the named line's records from every child in sibling order, caps included, and
    /// creates the line if it is absent. Station names are collected in node order.
    /// </summary>
    public void Save(string line_name) {
        SubwayData.LineInfo info;
        if (DATA.ContainLine(line_name)) {
            info = DATA[line_name];
        } else {
            info = new SubwayData.LineInfo();
            info.Name = line_name;
            DATA.Lines.Add(info);
        }
        info.Nodes = new List<SubwayData.SubwayNodeGenerationData>();
        info.stations = new List<string>();
        for (int i = 0; i < destination.childCount; i++) {
            var node = destination.GetChild(i).GetComponent<SubwayNode>();
            info.Nodes.Add(archive(node));
            if(node.type == NodeType.Station) {
                info.stations.Add(node.GetComponent<Station>().name);
            }
        }

        LinkNodes();

    }

    /// <summary>
    /// id is 1-based over DATA.Lines.
    /// </summary>
    public void Load(int id) {
        Load(DATA.Lines[id-1].Name);
    }

    /// <summary>
    /// Stored ids are 0-based, unlike Add's. Station names are consumed in order, with st starting
    /// at -1 so that the first station gets stations[0]. The first record becomes finish1 and the
    /// last becomes finish2, which assumes the line was saved with both caps.
    /// </summary>
    public void Load(string line_name) {
        Clear();
        var data = DATA[line_name];

        subway = new List<SubwayNode>();

        int st = -1;

        for (int i = 0; i < data.Nodes.Count; i++) {
            GameObject source = null;
            switch (data.Nodes[i].type) {
                case NodeType.Station:
                    source = stations[data.Nodes[i].id].gameObject;
                    break;
                case NodeType.Tunnel:
                    source = tunnels[data.Nodes[i].id].gameObject;
                    break;
                case NodeType.Finish:
                    source = finish.gameObject;
                    break;
                default:
                    break;
            }
            var ng = (GameObject)Instantiate(source);
            var node = ng.GetComponent<SubwayNode>();
            ng.name = node.type.ToString() + " " + (i + 1);
            ng.transform.SetParent(destination);
            ng.transform.position = data.Nodes[i].position;
            ng.transform.eulerAngles = data.Nodes[i].rotation;
            node.inversed = data.Nodes[i].inversed;
            ng.SetActive(true);

            if(node.type == NodeType.Station) {
                node.GetComponent<Station>().name = data.stations[++st];
            }

            if(i == 0) {
                finish1 = node;
            } else if(i == data.Nodes.Count - 1) {
                finish2 = node;
            } else {
                subway.Add(node);
            }

        }

        LinkNodes();

    }

    /// <summary>
    /// Finds the prefab index by comparing data fields. The last match wins, and the id stays 0 if
    /// nothing matches.
    /// </summary>
    SubwayData.SubwayNodeGenerationData archive ( SubwayNode node) {
        var data = new SubwayData.SubwayNodeGenerationData();
         data.type =node.type;
        data.inversed = node.inversed;
        data.position = node.transform.position;
        data.rotation = node.transform.eulerAngles;
        switch (data.type) {
            case NodeType.Station:
                for (int i = 0; i < stations.Length; i++) {
                    if (stations[i].data == node.data)
                        data.id = i;
                }
                break;
            case NodeType.Tunnel:
                for (int i = 0; i < tunnels.Length; i++) {
                    if (tunnels[i].data == node.data)
                        data.id = i;
                }
                break;
            case NodeType.Finish:
                data.id = 0;
                break;
            default:
                break;
        }

        return data;
    }

    /// <summary>
    /// Needs at least two children. For children A, B, C, D: B.prev = A and B.next = C, while
    /// A.next = A.prev = B and D.next = D.prev = C.
    /// </summary>
    public void LinkNodes() {
        for (int i = 1; i < destination.childCount - 1; i++) {
            var node = destination.GetChild(i).GetComponent<SubwayNode>();
            node.next = destination.GetChild(i + 1).GetComponent<SubwayNode>();
            node.prev = destination.GetChild(i-1).GetComponent<SubwayNode>();
        }
        var node1 = destination.GetChild(0).GetComponent<SubwayNode>();
        node1.next = node1.prev = destination.GetChild(1).GetComponent<SubwayNode>();

        var node2 = destination.GetChild(destination.childCount-1).GetComponent<SubwayNode>();
        node2.next = node2.prev = destination.GetChild(destination.childCount-2).GetComponent<SubwayNode>();
    }

    /// <summary>
    /// The line must already exist, since the indexer throws otherwise.
    /// </summary>
    public void SetStations(string line, string[] stations) {
        DATA[line].stations.Clear();
        DATA[line].stations.AddRange(stations);
    }

}
