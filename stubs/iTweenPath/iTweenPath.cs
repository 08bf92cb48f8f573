// Stand-in for the iTween path editor component (iTweenPath): the path's nodes and timing, as data.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour {
    public List<Vector3> nodes = new List<Vector3>();
    public float duringtime;
    public int loopTimes;

    public int nodeCount { get { return nodes.Count; } }
}
