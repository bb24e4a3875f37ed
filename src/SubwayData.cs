/*
 * Asset that stores generated subway lines by name. Each line keeps its station names in order and
 * one record per node: segment type, index into the generator's prefab array, inversion flag, and
 * world position and rotation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;



public class SubwayData : ScriptableObject {

    [Serializable]
    public class SubwayNodeGenerationData {
        public NodeType type;
        public int id;
        public bool inversed;
        public Vector3 position;
        public Vector3 rotation;
    }

    [Serializable]
    public class LineInfo {
        public string Name;
        public List<string> stations;
        public List<SubwayNodeGenerationData> Nodes;

        public int StationsCount {
            get {
                return stations.Count;
            }
        }
    }

    public List<LineInfo> Lines;


    public bool ContainLine(string name) {
        var query = from data in Lines
                    where data.Name == name
                    select data;
        return query.Any();
    }


    /// <summary>
    /// Lookup uses First, which throws when no line has the name, so callers check ContainLine
    /// first. The setter replaces the entry at the same index.
    /// </summary>
    public LineInfo this[string key] {
        get {
            return Lines.First(x => x.Name == key);
        }
        set {
            var item = Lines.First(x => x.Name == key);
            Lines[Lines.IndexOf(item)] = value;
        }
    }
    
}
