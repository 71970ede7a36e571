using System.Collections.Generic;
using HousePlanTool;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Turns drawn lines into plan data: walls are cut where they cross or touch, points closer than
/// 1 cm are one vertex, and every closed loop of walls is a room.
/// </summary>
public class DataGenerator : Singleton<DataGenerator>
{
    private const float eps = 0.01f;

    public List<Vector2> AllVertexList = new List<Vector2>();
    public bool loadBool;

    /// <summary>
    /// Adds a wall to the plan at once; returns the points where it cut other walls.
    /// </summary>
    public List<Vector2> AddWall(MyVector2<Vector2> line)
    {
        List<Vector2> others = new List<Vector2>();
        if (Vector2.Distance(line.x, line.y) < eps)
        {
            return others;
        }
        DataController.Instance.BeginStep();
        HousePlan plan = DataController.Plan;
        Vertex a = GetVertex(line.x), b = GetVertex(line.y);
        List<string> ids = plan.Vertexs.ConvertAll(v => v.Id);
        AddWall(a, b);
        Normalize();
        foreach (Vertex v in plan.Vertexs)
        {
            if (!ids.Contains(v.Id))
            {
                others.Add(v.Data);
            }
        }
        DataController.Instance.Sync();
        UpdateAllVertexList();
        return others;
    }

    /// <summary>
    /// Finds the rooms of what was drawn and ends the drawing step.
    /// </summary>
    public void Generate()
    {
        FindRooms();
        DataController.Instance.Sync();
        DataController.Instance.EndStep();
        UpdateAllVertexList();
    }

    /// <summary>
    /// Snaps a clicked point: to a vertex within the align range, else to the centimetre, then onto
    /// a wall closer than half the range.
    /// </summary>
    public void ClickPosCheck(ref Vector2 pos)
    {
        float range = DataController.alignRange, nearest = range;
        Vector2 p = pos;
        foreach (Vector2 v in AllVertexList)
        {
            if (Vector2.Distance(v, p) < nearest)
            {
                nearest = Vector2.Distance(v, p);
                pos = v;
            }
        }
        if (nearest < range)
        {
            return;
        }
        pos = new Vector2(Mathf.Round(p.x * 100) / 100, Mathf.Round(p.y * 100) / 100);
        if (HousePlanHelper.Plan == null)
        {
            return;
        }
        foreach (Wall w in DataController.Plan.Walls)
        {
            Vector2 q = Project(w, pos);
            if (Vector2.Distance(q, pos) < range * 0.5f)
            {
                pos = q;
                return;
            }
        }
    }

    public void UpdateAllVertexList()
    {
        AllVertexList.Clear();
        if (HousePlanHelper.Plan != null && HousePlanHelper.Plan.Vertexs != null)
        {
            AllVertexList.AddRange(HousePlanHelper.Plan.Vertexs.ConvertAll(v => (Vector2)v.Data));
        }
    }

    /// <summary>
    /// Commits a drag: dropped points join what they fall on, then the rooms are found again.
    /// </summary>
    public void MoveUpdate()
    {
        Normalize();
        FindRooms();
        foreach (Doorway doorway in DataController.Plan.Doorways)
        {
            Singleton<DoorwayManager>.Instance.DoorwayDepend(doorway);
        }
        DataController.Instance.Sync();
        DataController.Instance.UpdateStep();
    }

    public void Clear()
    {
        AllVertexList.Clear();
    }

    public void DrawDone()
    {
        UpdateAllVertexList();
    }

    /// <summary>
    /// Empties the plan's rooms, walls, doorways and vertices as one undo step.
    /// </summary>
    public void ExecuteDelete(HousePlan plan)
    {
        DataController.Instance.BeginStep();
        plan.Rooms = new List<Lanvafen.MelvoVio.Models.Room>();
        plan.Doorways = new List<Doorway>();
        plan.Walls = new List<Wall>();
        plan.Vertexs = new List<Vertex>();
        DataController.Instance.Sync();
        DataController.Instance.EndStep();
        UpdateAllVertexList();
    }

    /// <summary>
    /// true when a room lies over another: a corner of one strictly inside the other.
    /// </summary>
    public bool PolygonInPolygon()
    {
        HousePlan plan = DataController.Plan;
        foreach (Lanvafen.MelvoVio.Models.Room a in plan.Rooms)
        {
            foreach (Lanvafen.MelvoVio.Models.Room b in plan.Rooms)
            {
                if (a == b)
                {
                    continue;
                }
                Vector2[] outline = b.VertexIds.ConvertAll(id => plan.GetVertexData(id)).ToArray();
                foreach (string id in a.VertexIds)
                {
                    Vector2 p = plan.GetVertexData(id);
                    if (!b.VertexIds.Contains(id) && MyMathf.PointInPolygon(p, outline) && !OnOutline(p, outline))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private static bool OnOutline(Vector2 p, Vector2[] outline)
    {
        for (int i = 0; i < outline.Length; i++)
        {
            if (Vector2.Distance(Project(outline[i], outline[(i + 1) % outline.Length], p), p) < eps)
            {
                return true;
            }
        }
        return false;
    }

    #region 墙与顶点
    private Vertex GetVertex(Vector2 pos)
    {
        HousePlan plan = DataController.Plan;
        Vertex v = plan.Vertexs.Find(x => Vector2.Distance(x.Data, pos) < eps);
        if (v == null)
        {
            v = new Vertex(GUIDUtility.GUID, pos);
            plan.Vertexs.Add(v);
        }
        return v;
    }

    internal Wall AddWall(Vertex a, Vertex b)
    {
        HousePlan plan = DataController.Plan;
        Wall wall = plan.GetWall(a.Id, b.Id);
        if (wall == null && a != b)
        {
            wall = new Wall
            {
                Id = GUIDUtility.GUID, StartId = a.Id, EndId = b.Id, StartVertex = a, EndVertex = b,
                Width = GlobalValue.wallWidth, Height = DataController.WallHeight, WallFaceId = GUIDUtility.GUID
            };
            plan.Walls.Add(wall);
        }
        return wall;
    }

    /// <summary>
    /// Points within 1 cm become one vertex, a vertex on a wall cuts it, crossing walls cut each
    /// other, a wall standing twice goes; repeated until nothing changes.
    /// </summary>
    private void Normalize()
    {
        HousePlan plan = DataController.Plan;
        bool changed = true;
        while (changed)
        {
            changed = RemoveRepeats();
            for (int i = 0; i < plan.Vertexs.Count && !changed; i++)
            {
                for (int j = i + 1; j < plan.Vertexs.Count && !changed; j++)
                {
                    if (Vector2.Distance(plan.Vertexs[i].Data, plan.Vertexs[j].Data) < eps)
                    {
                        Merge(plan.Vertexs[j], plan.Vertexs[i]);
                        changed = true;
                    }
                }
            }
            for (int i = 0; i < plan.Vertexs.Count && !changed; i++)
            {
                Vertex v = plan.Vertexs[i];
                Wall wall = plan.Walls.Find(w => w.StartId != v.Id && w.EndId != v.Id && Inside(w, v.Data));
                if (wall != null)
                {
                    Split(wall, v);
                    changed = true;
                }
            }
            for (int i = 0; i < plan.Walls.Count && !changed; i++)
            {
                for (int j = i + 1; j < plan.Walls.Count && !changed; j++)
                {
                    Wall a = plan.Walls[i], b = plan.Walls[j];
                    Vector2 p;
                    if (new Line2D(plan.GetVertexData(a.StartId), plan.GetVertexData(a.EndId)).Intersection(
                        new Line2D(plan.GetVertexData(b.StartId), plan.GetVertexData(b.EndId)), out p) == LineClassification.SEGMENTS_INTERSECT
                        && Inside(a, p) && Inside(b, p))
                    {
                        Vertex v = new Vertex(GUIDUtility.GUID, p);
                        plan.Vertexs.Add(v);
                        Split(a, v);
                        Split(b, v);
                        changed = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The point lies on the wall, away from both its ends.
    /// </summary>
    private static bool Inside(Wall w, Vector2 p)
    {
        Vector2 s = DataController.Plan.GetVertexData(w.StartId), e = DataController.Plan.GetVertexData(w.EndId);
        return Vector2.Distance(Project(s, e, p), p) < eps && Vector2.Distance(s, p) > eps && Vector2.Distance(e, p) > eps;
    }

    internal static Vector2 Project(Wall w, Vector2 p)
    {
        return Project(DataController.Plan.GetVertexData(w.StartId), DataController.Plan.GetVertexData(w.EndId), p);
    }

    /// <summary>
    /// The nearest point to p on the segment s e.
    /// </summary>
    internal static Vector2 Project(Vector2 s, Vector2 e, Vector2 p)
    {
        Vector2 d = e - s;
        float t = d.sqrMagnitude < 1e-8f ? 0 : Mathf.Clamp01(Vector2.Dot(p - s, d) / d.sqrMagnitude);
        return s + d * t;
    }

    /// <summary>
    /// The wall now ends at v; a new wall runs on from v. Rooms and doorways on it follow.
    /// </summary>
    private void Split(Wall wall, Vertex v)
    {
        HousePlan plan = DataController.Plan;
        Wall rest = new Wall
        {
            Id = GUIDUtility.GUID, StartId = v.Id, EndId = wall.EndId, StartVertex = v, EndVertex = wall.EndVertex,
            Width = wall.Width, Height = wall.Height, Angle = wall.Angle, Type = wall.Type, WallFaceId = GUIDUtility.GUID
        };
        foreach (Lanvafen.MelvoVio.Models.Room room in plan.Rooms)
        {
            List<string> ids = room.VertexIds;
            for (int i = 0; i < ids.Count; i++)
            {
                string a = ids[i], b = ids[(i + 1) % ids.Count];
                if ((a == wall.StartId && b == wall.EndId) || (a == wall.EndId && b == wall.StartId))
                {
                    ids.Insert(i + 1, v.Id);
                    break;
                }
            }
        }
        wall.EndId = v.Id;
        wall.EndVertex = v;
        plan.Walls.Add(rest);
        foreach (Doorway doorway in plan.Doorways)
        {
            if (doorway.WallId == wall.Id && Vector2.Distance(Project(rest, doorway.Position), doorway.Position) < eps)
            {
                doorway.WallId = rest.Id;
            }
        }
    }

    /// <summary>
    /// from joins into: its walls end at into, and walls left with no length or twice over go.
    /// </summary>
    private void Merge(Vertex from, Vertex into)
    {
        HousePlan plan = DataController.Plan;
        foreach (Wall w in plan.Walls)
        {
            if (w.StartId == from.Id) { w.StartId = into.Id; w.StartVertex = into; }
            if (w.EndId == from.Id) { w.EndId = into.Id; w.EndVertex = into; }
        }
        RemoveRepeats();
        foreach (Lanvafen.MelvoVio.Models.Room room in plan.Rooms)
        {
            List<string> ids = room.VertexIds.ConvertAll(id => id == from.Id ? into.Id : id);
            room.VertexIds = Distinct(ids);
        }
        plan.Vertexs.Remove(from);
    }

    /// <summary>
    /// Walls with no length or standing twice between the same vertices go; their doorways move to
    /// the wall that stays, or go too.
    /// </summary>
    private static bool RemoveRepeats()
    {
        HousePlan plan = DataController.Plan;
        int count = plan.Walls.Count;
        for (int i = plan.Walls.Count - 1; i >= 0; i--)
        {
            Wall w = plan.Walls[i];
            Wall same = plan.Walls.Find(x => x != w && ((x.StartId == w.StartId && x.EndId == w.EndId) || (x.StartId == w.EndId && x.EndId == w.StartId)));
            if (w.StartId == w.EndId || same != null)
            {
                plan.Walls.RemoveAt(i);
                foreach (Doorway doorway in plan.Doorways.FindAll(d => d.WallId == w.Id))
                {
                    doorway.WallId = same != null ? same.Id : null;
                }
            }
        }
        plan.Doorways.RemoveAll(d => d.WallId == null);
        return plan.Walls.Count != count;
    }

    private static List<string> Distinct(List<string> ids)
    {
        List<string> result = new List<string>();
        foreach (string id in ids)
        {
            if (!result.Contains(id))
            {
                result.Add(id);
            }
        }
        return result;
    }
    #endregion

    #region 房间
    /// <summary>
    /// Every bounded face of the walls is a room. A room keeps its id and name when the same
    /// vertices still bound a face, or else the face that shares most of its vertices; a room left
    /// with no face goes.
    /// </summary>
    internal void FindRooms()
    {
        HousePlan plan = DataController.Plan;
        Dictionary<string, Vector2> pos = new Dictionary<string, Vector2>();
        Dictionary<string, List<string>> links = new Dictionary<string, List<string>>();
        foreach (Vertex v in plan.Vertexs)
        {
            pos[v.Id] = v.Data;
            links[v.Id] = new List<string>();
        }
        foreach (Wall w in plan.Walls)
        {
            links[w.StartId].Add(w.EndId);
            links[w.EndId].Add(w.StartId);
        }
        // A wall with a free end bounds no room.
        bool pruned = true;
        while (pruned)
        {
            pruned = false;
            foreach (KeyValuePair<string, List<string>> link in new List<KeyValuePair<string, List<string>>>(links))
            {
                if (link.Value.Count < 2)
                {
                    foreach (string other in link.Value)
                    {
                        links[other].Remove(link.Key);
                    }
                    links.Remove(link.Key);
                    pruned = true;
                }
            }
        }
        // Walking each wall once per direction and always turning most to the left traces every
        // face; the bounded ones run counterclockwise.
        HashSet<string> walked = new HashSet<string>();
        List<List<string>> faces = new List<List<string>>();
        foreach (KeyValuePair<string, List<string>> link in links)
        {
            foreach (string to in link.Value)
            {
                List<string> face = new List<string>();
                string a = link.Key, b = to;
                while (walked.Add(a + ">" + b))
                {
                    face.Add(a);
                    string c = NextLeft(links, pos, a, b);
                    a = b;
                    b = c;
                }
                if (face.Count > 2 && Area(face.ConvertAll(id => pos[id])) > eps)
                {
                    faces.Add(face);
                }
            }
        }

        List<Lanvafen.MelvoVio.Models.Room> olds = new List<Lanvafen.MelvoVio.Models.Room>(plan.Rooms);
        List<Lanvafen.MelvoVio.Models.Room> rooms = new List<Lanvafen.MelvoVio.Models.Room>();
        foreach (List<string> face in new List<List<string>>(faces))
        {
            Lanvafen.MelvoVio.Models.Room same = olds.Find(r => r.VertexIds.Count == face.Count && face.TrueForAll(r.VertexIds.Contains));
            if (same != null)
            {
                same.VertexIds = face;
                olds.Remove(same);
                faces.Remove(face);
                rooms.Add(same);
            }
        }
        foreach (List<string> face in faces)
        {
            Lanvafen.MelvoVio.Models.Room best = null;
            int shared = 2;
            foreach (Lanvafen.MelvoVio.Models.Room r in olds)
            {
                int n = face.FindAll(r.VertexIds.Contains).Count;
                if (n > shared)
                {
                    shared = n;
                    best = r;
                }
            }
            if (best != null)
            {
                olds.Remove(best);
                best.VertexIds = face;
                rooms.Add(best);
            }
            else
            {
                rooms.Add(new Lanvafen.MelvoVio.Models.Room { Id = GUIDUtility.GUID, Name = "未命名", VertexIds = face });
            }
        }
        plan.Rooms.Clear();
        plan.Rooms.AddRange(rooms);
    }

    private static string NextLeft(Dictionary<string, List<string>> links, Dictionary<string, Vector2> pos, string from, string at)
    {
        Vector2 p = pos[at];
        float back = Angle(pos[from] - p), least = 361;
        string next = from;
        foreach (string c in links[at])
        {
            float turn = back - Angle(pos[c] - p);
            if (turn <= 0) turn += 360;
            if (c != from && turn < least)
            {
                least = turn;
                next = c;
            }
        }
        return next;
    }

    private static float Angle(Vector2 d)
    {
        return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Signed area, positive for a counterclockwise outline.
    /// </summary>
    internal static float Area(List<Vector2> outline)
    {
        float area = 0;
        for (int i = 0; i < outline.Count; i++)
        {
            Vector2 a = outline[i], b = outline[(i + 1) % outline.Count];
            area += a.x * b.y - b.x * a.y;
        }
        return area * 0.5f;
    }
    #endregion
}
