using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End point of a wall side in the plan layout (x, depth, 0). A merged node is shared by all the
/// sides that meet there (belongtos).
/// </summary>
public class Map_Node
{
    public Vector3 vertex;
    /// <summary> The side that made the node, and which end of it (1 or 2). </summary>
    public Map_Side belongto;
    public int member;
    public List<Map_Side> belongtos = new List<Map_Side>();
    /// <summary> The corner at this node has been mitred. </summary>
    public bool IsT;

    public Map_Node(Vector3 _vertex)
    {
        vertex = _vertex;
    }

    public void AddSide(Map_Side side)
    {
        if (!belongtos.Contains(side))
        {
            belongtos.Add(side);
        }
    }
}
