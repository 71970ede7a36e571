using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// Centre line of a wall, or an edge of a room or a box, in the plan layout: vertex.y is the world
/// z. The angle is counterclockwise from x in degrees, 0 to 180; 0 and 180 lie along x (sideori).
/// </summary>
public class Map_Side : BaseSide
{
    public WallParameter wpm;
    public Map_Node mapvectex1;
    public Map_Node mapvectex2;
    public bool sideori;
    public int sideid;

    /// <summary>
    /// Ends at half the length either side of the wall's world position along its angle.
    /// </summary>
    public Map_Side(WallParameter _wpm)
    {
        wpm = _wpm;
        float a = wpm.angle * Mathf.Deg2Rad;
        Vector3 half = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * wpm.length * 0.5f;
        Vector3 center = new Vector3(wpm.position.x, wpm.position.z, 0);
        Init(center - half, center + half, wpm.angle);
    }

    public Map_Side(Vector2 v1, Vector2 v2, float angle, float width)
    {
        wpm.angle = angle;
        wpm.width = width;
        Init(v1, v2, angle);
        SetParam();
    }

    private void Init(Vector3 v1, Vector3 v2, float angle)
    {
        vertex1 = v1;
        vertex2 = v2;
        sideangle = angle;
        sidelength = Vector3.Distance(v1, v2);
        sideori = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad)) < 0.001f;
        mapvectex1 = new Map_Node(v1) { belongto = this, member = 1 };
        mapvectex2 = new Map_Node(v2) { belongto = this, member = 2 };
    }

    /// <summary>
    /// Puts a merged node in place of one end; SetParam then moves the side onto it.
    /// </summary>
    public void SetVectex(int member, Map_Node node)
    {
        if (member == 1)
        {
            mapvectex1 = node;
        }
        else
        {
            mapvectex2 = node;
        }
    }

    /// <summary>
    /// Takes the ends from the nodes and updates length and world position to match.
    /// </summary>
    public void SetParam()
    {
        vertex1 = mapvectex1.vertex;
        vertex2 = mapvectex2.vertex;
        sidelength = Vector3.Distance(vertex1, vertex2);
        wpm.length = sidelength;
        wpm.position = ((vertex1 + vertex2) * 0.5f).XYZ(1);
    }

    /// <summary>
    /// This side keeps vertex1 to the point; the returned side runs from the point to vertex2.
    /// </summary>
    public Map_Side SideSplit(Vector3 point)
    {
        Map_Side other = new Map_Side(wpm);
        other.mapvectex1 = new Map_Node(point) { belongto = other, member = 1 };
        other.mapvectex2 = mapvectex2;
        other.SetParam();
        mapvectex2 = new Map_Node(point) { belongto = this, member = 2 };
        SetParam();
        return other;
    }

    /// <summary>
    /// The end farther from the given point.
    /// </summary>
    public Vector3 GetNext(Vector3 end)
    {
        return Vector3.Distance(end, vertex1) < Vector3.Distance(end, vertex2) ? vertex2 : vertex1;
    }

    public void DrawSide()
    {
        Debug.DrawRay(vertex1.XYZ(1), (vertex2 - vertex1).XYZ(1), Color.red);
    }
}
