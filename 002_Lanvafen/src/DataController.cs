using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The 2D plan editor: the model plan (HousePlanHelper.Plan) on one side, its objects under
/// PlanRoot/&lt;plan id&gt; on the other. A drag moves vertices from where they stood when it was
/// prepared; every finished edit is one undo step holding the plan's geometry before and after.
/// </summary>
public class DataController : Singleton<DataController>
{
    public static float alignRange = LineDraw.alignRange;
    public static bool executeEditor;
    public static List<WallController> outWall = new List<WallController>();

    private class PlanState
    {
        public List<Vertex> vertexs;
        public List<Wall> walls;
        public List<Lanvafen.MelvoVio.Models.Room> rooms;
        public List<Doorway> doorways;
    }

    private List<Vertex> moveVertexs = new List<Vertex>();
    private List<Vector2> moveOrigins = new List<Vector2>();
    private Dictionary<Doorway, Vector2> doorwayAnchors = new Dictionary<Doorway, Vector2>();
    private Lanvafen.MelvoVio.Models.Room angleRoom;
    private Vertex angleVertex;
    private PlanState before, after;
    private bool overlapBefore;

    public string CurPlanId { get; set; }

    #region 节点
    public Transform VertexsParent { get { return Part(GlobalValue.vertexsParent); } }
    public Transform WallsParent { get { return Part(GlobalValue.wallsParent); } }
    public Transform WallSurfacesParent { get { return Part(GlobalValue.wallsSurfacesParent); } }
    public Transform RoomsParent { get { return Part(GlobalValue.roomsParent); } }
    public Transform DoorwayParent { get { return Part(GlobalValue.doorwaysParent); } }
    public Transform NameParent { get { return Part(GlobalValue.roomName); } }
    // The room floors are the plan's floor.
    public Transform FloorParent { get { return RoomsParent; } }

    private Transform Part(string name)
    {
        Transform root = string.IsNullOrEmpty(CurPlanId) ? null : GlobalValue.PlanRoot.Find(CurPlanId);
        return root != null ? root.Find(name) : null;
    }
    #endregion

    /// <summary>
    /// The current plan, with its lists made if the plan came without them.
    /// </summary>
    internal static HousePlan Plan
    {
        get
        {
            HousePlan plan = HousePlanHelper.Plan;
            if (plan.Vertexs == null) plan.Vertexs = new List<Vertex>();
            if (plan.Walls == null) plan.Walls = new List<Wall>();
            if (plan.Rooms == null) plan.Rooms = new List<Lanvafen.MelvoVio.Models.Room>();
            if (plan.Doorways == null) plan.Doorways = new List<Doorway>();
            return plan;
        }
    }

    internal static string PlanId { get { return HousePlanHelper.PlanInfo.Id; } }

    internal static float WallHeight { get { return HousePlanHelper.FloorHeight > 0 ? HousePlanHelper.FloorHeight : GlobalValue.wallHeight; } }

    /// <summary>
    /// True while the plan is being drawn (LineDraw runs), so selecting opens the object's panel.
    /// </summary>
    internal bool Editing
    {
        get
        {
            LineDraw draw = GlobalValue._2DParent.GetComponent<LineDraw>();
            return draw != null && draw.enabled;
        }
    }

    internal Vector2 MousePoint()
    {
        Camera camera = GameObject.Find("Views").transform.Find("LayoutView").GetComponentsInChildren<Camera>(true)[0];
        return Helper.Vec3ToVec2(camera.ScreenToWorldPoint(Input.mousePosition));
    }

    /// <summary>
    /// Makes the plan's object root and its entries in the managers; an empty id leaves no plan
    /// current.
    /// </summary>
    public void CheckInit(string planId)
    {
        CurPlanId = planId;
        if (string.IsNullOrEmpty(planId))
        {
            return;
        }
        if (GlobalValue.PlanRoot.Find(planId) == null)
        {
            Transform root = new GameObject(planId).transform;
            root.SetParent(GlobalValue.PlanRoot, false);
            foreach (string part in new string[] { GlobalValue.vertexsParent, GlobalValue.wallsParent, GlobalValue.wallsSurfacesParent,
                GlobalValue.roomsParent, GlobalValue.doorwaysParent, GlobalValue.roomName })
            {
                new GameObject(part).transform.SetParent(root, false);
            }
        }
        Entry(Singleton<WallManager>.Instance.walls, planId);
        Entry(Singleton<WallManager>.Instance.wallSurfaces, planId);
        Entry(Singleton<RoomManager>.Instance.rooms, planId);
        Entry(Singleton<DoorwayManager>.Instance.doorways, planId);
        Entry(Singleton<DefaultDecorateManager>.Instance.DefalutDecorates, planId);
        Entry(Singleton<OperationHandler>.Instance.HandleDic, planId);
    }

    private static void Entry<T>(Dictionary<string, T> dictionary, string planId) where T : new()
    {
        if (!dictionary.ContainsKey(planId))
        {
            dictionary[planId] = new T();
        }
    }

    /// <summary>
    /// The plan's entries in the managers follow it to its new id (saved as a copy), or go with it
    /// when newId is null.
    /// </summary>
    internal static void MovePlan(string oldId, string newId)
    {
        Move(Singleton<WallManager>.Instance.walls, oldId, newId);
        Move(Singleton<WallManager>.Instance.wallSurfaces, oldId, newId);
        Move(Singleton<RoomManager>.Instance.rooms, oldId, newId);
        Move(Singleton<DoorwayManager>.Instance.doorways, oldId, newId);
        Move(Singleton<DefaultDecorateManager>.Instance.DefalutDecorates, oldId, newId);
        Move(Singleton<OperationHandler>.Instance.HandleDic, oldId, newId);
    }

    private static void Move<T>(Dictionary<string, T> dictionary, string oldId, string newId)
    {
        T value;
        if (dictionary.TryGetValue(oldId, out value))
        {
            dictionary.Remove(oldId);
            if (newId != null)
            {
                dictionary[newId] = value;
            }
        }
    }

    /// <summary>
    /// Builds the objects of a plan that was loaded or created with content.
    /// </summary>
    internal void Load2D()
    {
        Sync();
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();
    }

    /// <summary>
    /// Brings every object of the current plan in line with the model.
    /// </summary>
    internal void Sync()
    {
        Singleton<VertexManager>.Instance.Sync();
        Singleton<WallManager>.Instance.Sync();
        Singleton<RoomManager>.Instance.Sync();
        Singleton<DoorwayManager>.Instance.Sync();
    }

    /// <summary>
    /// true: the drawing view (vertices and doorway widgets shown); false: the 3D view.
    /// </summary>
    public void SelectView(bool draw)
    {
        if (VertexsParent == null)
        {
            return;
        }
        VertexsParent.gameObject.SetActive(draw);
        DoorwayParent.gameObject.SetActive(draw);
        WallSurfacesParent.gameObject.SetActive(!draw);
        foreach (WallController wall in Singleton<WallManager>.Instance.walls[PlanId].Values)
        {
            wall.CurColor = draw ? GlobalValue.normal2DWallColor : GlobalValue.normal3DWallColor;
        }
    }

    public void SelectPlanChangeRoomName(string planId)
    {
        CheckInit(planId);
        Dictionary<string, RoomController> rooms;
        if (Singleton<RoomManager>.Instance.rooms.TryGetValue(planId, out rooms))
        {
            foreach (RoomController room in rooms.Values)
            {
                room.RoomName = room.Model.Name;
            }
        }
    }

    public ISelect GetSelect(string objName, string parentName)
    {
        if (parentName == GlobalValue.wallsParent) return Find(Singleton<WallManager>.Instance.walls[PlanId], objName);
        if (parentName == GlobalValue.roomsParent) return Find(Singleton<RoomManager>.Instance.rooms[PlanId], objName);
        if (parentName == GlobalValue.doorwaysParent) return Find(Singleton<DoorwayManager>.Instance.doorways[PlanId], objName);
        return null;
    }

    private static ISelect Find<T>(Dictionary<string, T> objects, string id) where T : class, ISelect
    {
        T select;
        objects.TryGetValue(id, out select);
        return select;
    }

    #region 拖动
    /// <summary>
    /// A corner of a rectangular room that is joined to nothing else is dragged as an angle: the
    /// room stays a rectangle around its opposite corner.
    /// </summary>
    public bool CheckVertexOrAngleMove(string vid)
    {
        HousePlan plan = Plan;
        angleVertex = plan.GetVertex(vid);
        List<Lanvafen.MelvoVio.Models.Room> rooms = plan.Rooms.FindAll(r => r.VertexIds.Contains(vid));
        int walls = plan.Walls.FindAll(w => w.StartId == vid || w.EndId == vid).Count;
        angleRoom = rooms.Count == 1 && walls == 2 && IsRectangle(rooms[0]) ? rooms[0] : null;
        return angleRoom != null;
    }

    private static bool IsRectangle(Lanvafen.MelvoVio.Models.Room room)
    {
        if (room.VertexIds.Count != 4)
        {
            return false;
        }
        for (int i = 0; i < 4; i++)
        {
            Vector2 d = Plan.GetVertexData(room.VertexIds[(i + 1) % 4]) - Plan.GetVertexData(room.VertexIds[i]);
            if ((Mathf.Abs(d.x) < 0.001f) == (Mathf.Abs(d.y) < 0.001f))
            {
                return false;
            }
        }
        return true;
    }

    public List<Vertex> PrepareAngleMove()
    {
        return PrepareMove(angleRoom.VertexIds);
    }

    public List<Vertex> PrepareVertexMoveSelf(string vid)
    {
        return PrepareMove(new List<string> { vid });
    }

    public List<Vertex> PrepareEdgeMove(GameObject wallObj)
    {
        Wall wall = Plan.Walls.Find(w => w.Id == wallObj.name);
        return PrepareMove(new List<string> { wall.StartId, wall.EndId });
    }

    public List<Vertex> PrepareEdgeAdjustLength(string startId, string endId)
    {
        return PrepareMove(new List<string> { startId, endId });
    }

    /// <summary>
    /// Starts a move of these vertices: their positions now, and where each doorway on their walls
    /// stands from both ends of its wall.
    /// </summary>
    internal List<Vertex> PrepareMove(List<string> vertexIds)
    {
        HousePlan plan = Plan;
        BeginStep();
        moveVertexs = vertexIds.ConvertAll(id => plan.GetVertex(id));
        moveOrigins = moveVertexs.ConvertAll(v => (Vector2)v.Data);
        doorwayAnchors.Clear();
        foreach (Doorway doorway in plan.Doorways)
        {
            Wall wall = plan.Walls.Find(w => w.Id == doorway.WallId);
            if (wall != null && (vertexIds.Contains(wall.StartId) || vertexIds.Contains(wall.EndId)))
            {
                doorwayAnchors[doorway] = new Vector2(Vector2.Distance(plan.GetVertexData(wall.StartId), doorway.Position),
                    Vector2.Distance(plan.GetVertexData(wall.EndId), doorway.Position));
            }
        }
        return moveVertexs;
    }

    public void VertexMove(string vid, Vector2 position)
    {
        Plan.GetVertex(vid).Data = position;
        AfterMove();
    }

    public void AngleMove(Vector2 position)
    {
        Vector2 corner = moveOrigins[moveVertexs.IndexOf(angleVertex)];
        for (int i = 0; i < moveVertexs.Count; i++)
        {
            Vector2 v = moveOrigins[i];
            if (Mathf.Abs(v.x - corner.x) < 0.001f) v.x = position.x;
            if (Mathf.Abs(v.y - corner.y) < 0.001f) v.y = position.y;
            moveVertexs[i].Data = v;
        }
        AfterMove();
    }

    /// <summary>
    /// A wall is dragged across itself only, so its neighbours stretch to follow.
    /// </summary>
    public void EdgeMove(Vector2 offset)
    {
        Vector2 d = (moveOrigins[1] - moveOrigins[0]).normalized;
        Vector2 normal = new Vector2(-d.y, d.x);
        Offset(normal * Vector2.Dot(offset, normal));
    }

    public void HouseMove(Vector2 offset)
    {
        Offset(offset);
    }

    public void EdgeAdjustLength(Vector2 start, Vector2 end)
    {
        moveVertexs[0].Data = start;
        moveVertexs[1].Data = end;
        AfterMove();
    }

    private void Offset(Vector2 offset)
    {
        for (int i = 0; i < moveVertexs.Count; i++)
        {
            moveVertexs[i].Data = moveOrigins[i] + offset;
        }
        AfterMove();
    }

    private void AfterMove()
    {
        EdgeMoveChangeDoorway();
        Sync();
    }

    /// <summary>
    /// Each doorway keeps its distance from the end of its wall that stayed, or from the start when
    /// both moved.
    /// </summary>
    public void EdgeMoveChangeDoorway()
    {
        HousePlan plan = Plan;
        foreach (KeyValuePair<Doorway, Vector2> anchor in doorwayAnchors)
        {
            Wall wall = plan.Walls.Find(w => w.Id == anchor.Key.WallId);
            if (wall == null)
            {
                continue;
            }
            Vector2 start = plan.GetVertexData(wall.StartId), end = plan.GetVertexData(wall.EndId);
            Vector2 dir = (end - start).normalized;
            bool keepEnd = Moved(wall.StartId) && !Moved(wall.EndId);
            Singleton<DoorwayManager>.Instance.Dock(anchor.Key, wall, keepEnd ? end - dir * anchor.Value.y : start + dir * anchor.Value.x);
        }
        Singleton<DoorwayManager>.Instance.Sync();
    }

    private bool Moved(string vid)
    {
        int i = moveVertexs.FindIndex(v => v.Id == vid);
        return i >= 0 && (Vector2)moveVertexs[i].Data != moveOrigins[i];
    }

    public void DragRoomAction(List<Vertex> vertexs, Vector2 offset)
    {
        EndStep();
    }

    public void DragVertexAction(List<Vertex> vertexs)
    {
        EndStep();
    }

    public void DragWallAction(List<Vertex> vertexs, Vector2 offset)
    {
        EndStep();
    }

    /// <summary>
    /// true when the drag just recorded left rooms lying over each other that didn't before the
    /// edit began, so the caller undoes it.
    /// </summary>
    public bool EffectiveDrag()
    {
        return after != null && !overlapBefore && Singleton<DataGenerator>.Instance.PolygonInPolygon();
    }

    public void UpdateMoveRoomArea()
    {
        Singleton<RoomManager>.Instance.Sync();
    }

    public void MoveInfoClear()
    {
        moveVertexs.Clear();
        moveOrigins.Clear();
        doorwayAnchors.Clear();
        angleRoom = null;
        angleVertex = null;
        before = after = null;
    }
    #endregion

    #region 撤销
    /// <summary>
    /// Keeps the plan as it is before an edit; an edit already under way keeps its start.
    /// </summary>
    internal void BeginStep()
    {
        if (before == null)
        {
            before = Save();
            after = null;
            overlapBefore = Singleton<DataGenerator>.Instance.PolygonInPolygon();
        }
    }

    /// <summary>
    /// Ends the edit: when the plan changed, the change goes to the 3D handler and becomes an undo
    /// step.
    /// </summary>
    internal void EndStep()
    {
        if (before == null)
        {
            return;
        }
        PlanState now = Save();
        if (Record(before, now))
        {
            after = now;
            Plan.Changed = true;
            HousePlanHelper.UndoRedo.AddStep(new Step<PlanState>(before, now, Restore));
        }
        before = null;
    }

    /// <summary>
    /// Changes made after the step was recorded (merging the dropped vertices) join it.
    /// </summary>
    internal void UpdateStep()
    {
        if (after == null)
        {
            return;
        }
        PlanState now = Save();
        Record(after, now);
        after.vertexs = now.vertexs;
        after.walls = now.walls;
        after.rooms = now.rooms;
        after.doorways = now.doorways;
    }

    private static PlanState Save()
    {
        HousePlan plan = Plan;
        return Copy(new PlanState { vertexs = plan.Vertexs, walls = plan.Walls, rooms = plan.Rooms, doorways = plan.Doorways });
    }

    private static PlanState Copy(PlanState s)
    {
        return new PlanState
        {
            vertexs = s.vertexs.ConvertAll(v => new Vertex(v.Id, new IVector2(v.Data.X, v.Data.Y))),
            walls = s.walls.ConvertAll(w => new Wall { Id = w.Id, StartId = w.StartId, EndId = w.EndId, Width = w.Width, Height = w.Height, Angle = w.Angle, Type = w.Type, WallFaceId = w.WallFaceId }),
            rooms = s.rooms.ConvertAll(r => new Lanvafen.MelvoVio.Models.Room
            {
                Id = r.Id, Name = r.Name, VertexIds = new List<string>(r.VertexIds), MidVert = r.MidVert, Size = r.Size,
                Walls = r.Walls ?? new List<Wall>(), WallSurfaces = r.WallSurfaces ?? new List<Wall>()
            }),
            doorways = s.doorways.ConvertAll(d => new Doorway
            {
                Id = d.Id, WallId = d.WallId, Position = new IVector2(d.Position.X, d.Position.Y), Size = new IVector2(d.Size.X, d.Size.Y),
                Distance = d.Distance, Type = d.Type, AngleRotate = d.AngleRotate, Mirror = d.Mirror
            })
        };
    }

    private void Restore(PlanState state)
    {
        PlanState old = Save(), s = Copy(state);
        HousePlan plan = Plan;
        plan.Vertexs = s.vertexs;
        plan.Walls = s.walls;
        plan.Rooms = s.rooms;
        plan.Doorways = s.doorways;
        Record(old, s);
        Sync();
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();
    }

    /// <summary>
    /// Hands what differs between two states of the plan to the OperationHandler (which rebuilds
    /// those parts in 3D); false when nothing differs.
    /// </summary>
    private bool Record(PlanState a, PlanState b)
    {
        bool rooms = Diff(a, b, s => s.rooms, r => r.Id, (s, r) => r.Name + Positions(s, r.VertexIds), Plan.Rooms, OperationHandler.HouseStruct.Room);
        bool walls = Diff(a, b, s => s.walls, w => w.Id, (s, w) => Positions(s, new List<string> { w.StartId, w.EndId }) + w.Width + "," + w.Height + "," + w.Type, Plan.Walls, OperationHandler.HouseStruct.Wall);
        bool doorways = Diff(a, b, s => s.doorways, d => d.Id, (s, d) => d.WallId + d.Position + d.Size + d.Distance + "," + d.Type + "," + d.AngleRotate + d.Mirror, Plan.Doorways, OperationHandler.HouseStruct.Doorway);
        return rooms || walls || doorways;
    }

    private static bool Diff<T>(PlanState a, PlanState b, Func<PlanState, List<T>> list, Func<T, string> id, Func<PlanState, T, string> sign, List<T> live, OperationHandler.HouseStruct kind)
    {
        bool changed = false;
        Dictionary<string, T> olds = new Dictionary<string, T>();
        foreach (T item in list(a))
        {
            olds[id(item)] = item;
        }
        foreach (T item in list(b))
        {
            T old;
            bool had = olds.TryGetValue(id(item), out old);
            if (!had || sign(a, old) != sign(b, item))
            {
                changed = true;
                Operate(id(item), live.Find(x => id(x) == id(item)), kind, had ? OperationHandler.Operation.Modify : OperationHandler.Operation.Create);
            }
            olds.Remove(id(item));
        }
        foreach (KeyValuePair<string, T> gone in olds)
        {
            changed = true;
            Operate(gone.Key, gone.Value, kind, OperationHandler.Operation.Delete);
        }
        return changed;
    }

    private static void Operate(string id, object model, OperationHandler.HouseStruct kind, OperationHandler.Operation operation)
    {
        if (model != null && Singleton<OperationHandler>.Instance.HandleDic.ContainsKey(PlanId))
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(id, new OperationHandler.Param(model, kind, operation));
        }
    }

    private static string Positions(PlanState s, List<string> vertexIds)
    {
        string text = string.Empty;
        foreach (string vid in vertexIds)
        {
            Vertex v = s.vertexs.Find(x => x.Id == vid);
            text += v == null ? "|" : "|" + v.Data;
        }
        return text;
    }
    #endregion

    #region 三维
    public void UpdateCollider(Transform trf)
    {
        foreach (Transform child in trf)
        {
            MeshCollider collider = child.GetComponent<MeshCollider>();
            if (collider != null)
            {
                UnityEngine.Object.DestroyImmediate(collider);
            }
            child.gameObject.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// HousePlanHelper.FloorHeight still holds the old height here; the caller sets it after.
    /// </summary>
    public void UpdateFloorHeight(float height)
    {
        SetFloorHeightController.UpdateWallHeight(height);
        SetFloorHeightController.UpdateDoorWay(height);
        Sync();
    }

    /// <summary>
    /// Each room gets the faces of its walls (RoomManager.Sync).
    /// </summary>
    public void UpdateWallSurfacesData()
    {
        Sync();
    }

    /// <summary>
    /// The outer walls are those with a room on one side at most (a wall standing alone too).
    /// </summary>
    public void CheckAloneWall()
    {
        outWall = new List<WallController>();
        foreach (WallController wall in Singleton<WallManager>.Instance.walls[PlanId].Values)
        {
            if (Plan.Rooms.FindAll(r => r.Walls.Contains(wall.Model)).Count < 2)
            {
                outWall.Add(wall);
            }
        }
    }

    /// <summary>
    /// Two outer walls meeting at a corner get mitred: both corner points go to where their sides
    /// cross.
    /// </summary>
    public void CheckOutWall(int i, int k)
    {
        Wall a = outWall[i].Model, b = outWall[k].Model;
        string vid = a.StartId == b.StartId || a.StartId == b.EndId ? a.StartId : a.EndId == b.StartId || a.EndId == b.EndId ? a.EndId : null;
        if (vid == null)
        {
            return;
        }
        Vector2 corner = Plan.GetVertexData(vid);
        Vector2 da = (Plan.GetVertexData(a.StartId == vid ? a.EndId : a.StartId) - corner).normalized;
        Vector2 db = (Plan.GetVertexData(b.StartId == vid ? b.EndId : b.StartId) - corner).normalized;
        float half = Vector2.Angle(da, db) * 0.5f * Mathf.Deg2Rad;
        if (half < 0.01f || half > Mathf.PI / 2 - 0.01f)
        {
            return;
        }
        Vector2 bisector = (da + db).normalized * (a.Width * 0.5f / Mathf.Sin(half));
        foreach (Vector2 p in new Vector2[] { corner + bisector, corner - bisector })
        {
            outWall[i].UpdateWallVertArray(p.Vec2ToVec3(a.Height));
            outWall[k].UpdateWallVertArray(p.Vec2ToVec3(b.Height));
        }
    }
    #endregion

    /// <summary>
    /// The walls whose two ends stand on these points, in either order.
    /// </summary>
    public static List<Wall> GetWall(MyVector2<Vector2> ends)
    {
        HousePlan plan = Plan;
        return plan.Walls.FindAll(w =>
        {
            Vector2 s = plan.GetVertexData(w.StartId), e = plan.GetVertexData(w.EndId);
            return (s == ends.x && e == ends.y) || (s == ends.y && e == ends.x);
        });
    }
}
