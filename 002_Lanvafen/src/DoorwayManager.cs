using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The doors and windows of each plan (by plan id, then doorway id) under "Doorways". A doorway
/// stands on a wall: Position is its middle on the wall line, Size its width and height, Distance
/// its height above the floor.
/// </summary>
public class DoorwayManager : Singleton<DoorwayManager>
{
    public Dictionary<string, Dictionary<string, DoorwayController>> doorways = new Dictionary<string, Dictionary<string, DoorwayController>>();
    public List<Doorway> deleteToCreate = new List<Doorway>();

    /// <summary>
    /// Puts a doorway model (back) into the plan.
    /// </summary>
    public void CreateDoorway(Doorway doorway)
    {
        if (!DataController.Plan.Doorways.Exists(d => d.Id == doorway.Id))
        {
            DataController.Plan.Doorways.Add(doorway);
        }
        Sync();
    }

    /// <summary>
    /// A new door or window of the type's usual size on the wall nearest to pos.
    /// </summary>
    public void CreateDoorway(string id, DoorwayType type, Vector2 pos)
    {
        DataController.Instance.BeginStep();
        Doorway doorway = new Doorway { Id = id, Type = (int)type };
        switch (type)
        {
            case DoorwayType.双开门: Shape(doorway, GlobalValue.doubleDoorWidth, GlobalValue.doorHeight, 0); break;
            case DoorwayType.移门: Shape(doorway, GlobalValue.moveDoorWidth, GlobalValue.doorHeight, 0); break;
            case DoorwayType.落地窗: Shape(doorway, GlobalValue.windowWidth, GlobalValue.frenchWindowHeight, GlobalValue.frenchWindow2floor); break;
            case DoorwayType.飘窗: Shape(doorway, GlobalValue.windowWidth, GlobalValue.bayWindowHeight, GlobalValue.bayWindow2floor); break;
            default:
                if (type < DoorwayType.普通窗) Shape(doorway, GlobalValue.doorWidth, GlobalValue.doorHeight, 0);
                else Shape(doorway, GlobalValue.windowWidth, GlobalValue.windowHeight, GlobalValue.window2floor);
                break;
        }
        Dock(doorway, pos);
        DataController.Plan.Doorways.Add(doorway);
        Sync();
    }

    private static void Shape(Doorway doorway, float width, float height, float distance)
    {
        doorway.Size = new IVector2(width, height);
        doorway.Distance = distance;
    }

    public void DeleteDoorway(Doorway doorway)
    {
        if (doorway == null)
        {
            return;
        }
        DataController.Instance.BeginStep();
        DataController.Plan.Doorways.RemoveAll(d => d.Id == doorway.Id);
        Sync();
        DataController.Instance.EndStep();
    }

    /// <summary>
    /// Puts the doorway on the wall its middle lies on (walls are cut and joined while drawing),
    /// else back onto its own wall; with neither it has no wall.
    /// </summary>
    public void DoorwayDepend(Doorway doorway)
    {
        HousePlan plan = DataController.Plan;
        Wall wall = plan.Walls.Find(w => Vector2.Distance(DataGenerator.Project(w, doorway.Position), doorway.Position) < 0.01f)
            ?? plan.Walls.Find(w => w.Id == doorway.WallId);
        if (wall != null)
        {
            Dock(doorway, wall, doorway.Position);
        }
        else
        {
            doorway.WallId = null;
        }
    }

    /// <summary>
    /// Cuts the doorway's opening into the faces of its wall.
    /// </summary>
    public void Instantiate3DDoorway(Doorway doorway)
    {
        Wall wall = DataController.Plan.Walls.Find(w => w.Id == doorway.WallId);
        if (wall == null)
        {
            return;
        }
        Vector2 start = DataController.Plan.GetVertexData(wall.StartId), end = DataController.Plan.GetVertexData(wall.EndId);
        Vector2 along = (end - start).normalized * doorway.Size.X * 0.5f;
        Vector2 side = new Vector2(-along.y, along.x).normalized * wall.Width * 0.5f;
        foreach (WallSurfacesController face in new WallSurfacesController[] {
            Singleton<WallManager>.Instance.walls[DataController.PlanId][wall.Id],
            Singleton<WallManager>.Instance.wallSurfaces[DataController.PlanId][wall.WallFaceId] })
        {
            face.polygon_bk.Add(Opening(doorway, (Vector2)doorway.Position + side, along));
            face.polygon_fr.Add(Opening(doorway, (Vector2)doorway.Position - side, along));
            face.CreateWallFace();
        }
        Casing(doorway, wall, along, side);
    }

    /// <summary>
    /// The opening's casing, DoorwayBoxs/&lt;id&gt;/box under the plan: its sill (Buttom) and its
    /// head (Top), each as long as the opening and as deep as the wall. Built once, then moved.
    /// </summary>
    private static void Casing(Doorway doorway, Wall wall, Vector2 along, Vector2 side)
    {
        Transform plan = GlobalValue.PlanRoot.Find(DataController.PlanId);
        Transform box = plan.Find(GlobalValue.doorwayBoxsParent + "/" + doorway.Id + "/box");
        if (box == null)
        {
            Transform boxes = plan.Find(GlobalValue.doorwayBoxsParent) ?? new GameObject(GlobalValue.doorwayBoxsParent).transform;
            boxes.SetParent(plan, false);
            box = new GameObject("box").transform;
            box.SetParent(new GameObject(doorway.Id).transform, false);
            box.parent.SetParent(boxes, false);
            foreach (string name in new[] { "Buttom", "Top" })
            {
                Transform piece = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
                piece.name = name;
                piece.SetParent(box, false);
            }
        }
        box.position = ((Vector2)doorway.Position).Vec2ToVec3(0);
        box.rotation = Quaternion.LookRotation(side.Vec2ToVec3(0));
        foreach (Transform piece in box)
        {
            piece.localPosition = new Vector3(0, piece.name == "Top" ? doorway.Distance + doorway.Size.Y : doorway.Distance, 0);
            piece.localScale = new Vector3(along.magnitude * 2, 0.02f, wall.Width);
        }
    }

    private static Polygon Opening(Doorway doorway, Vector2 middle, Vector2 along)
    {
        float bottom = doorway.Distance, top = doorway.Distance + doorway.Size.Y;
        return new Polygon(new Vector3[] { (middle - along).Vec2ToVec3(bottom), (middle + along).Vec2ToVec3(bottom),
            (middle + along).Vec2ToVec3(top), (middle - along).Vec2ToVec3(top) });
    }

    /// <summary>
    /// The room whose outline runs along the doorway's wall; empty if none does.
    /// </summary>
    public string DoorwayGetRoomId(string doorwayId)
    {
        Doorway doorway = DataController.Plan.Doorways.Find(d => d.Id == doorwayId);
        Lanvafen.MelvoVio.Models.Room room = doorway == null ? null
            : DataController.Plan.Rooms.Find(r => RoomManager.RoomWalls(r).Exists(w => w.Id == doorway.WallId));
        return room != null ? room.Id : string.Empty;
    }

    /// <summary>
    /// Puts the doorway on the wall nearest to pos; with no wall it stays at pos.
    /// </summary>
    internal void Dock(Doorway doorway, Vector2 pos)
    {
        Wall nearest = null;
        float distance = float.MaxValue;
        foreach (Wall wall in DataController.Plan.Walls)
        {
            float d = Vector2.Distance(DataGenerator.Project(wall, pos), pos);
            if (d < distance)
            {
                distance = d;
                nearest = wall;
            }
        }
        if (nearest != null)
        {
            Dock(doorway, nearest, pos);
        }
        else
        {
            doorway.Position = pos;
            doorway.WallId = null;
        }
    }

    /// <summary>
    /// Puts the doorway on the wall at the point nearest to pos, wholly within the wall's length.
    /// </summary>
    internal void Dock(Doorway doorway, Wall wall, Vector2 pos)
    {
        Vector2 start = DataController.Plan.GetVertexData(wall.StartId), end = DataController.Plan.GetVertexData(wall.EndId);
        float length = Vector2.Distance(start, end), half = Mathf.Min(doorway.Size.X * 0.5f, length * 0.5f);
        Vector2 dir = (end - start).normalized;
        doorway.Position = start + dir * Mathf.Clamp(Vector2.Dot(pos - start, dir), half, length - half);
        doorway.WallId = wall.Id;
    }

    /// <summary>
    /// Makes, updates or removes the doorway objects so they match the plan's doorways.
    /// </summary>
    internal void Sync()
    {
        Dictionary<string, DoorwayController> controllers = doorways[DataController.PlanId];
        foreach (Doorway doorway in DataController.Plan.Doorways)
        {
            DoorwayController controller;
            if (controllers.TryGetValue(doorway.Id, out controller))
            {
                controller.Model = doorway;
                controller.Refresh();
            }
            else
            {
                controllers[doorway.Id] = new DoorwayController(doorway, DataController.Instance.DoorwayParent);
            }
        }
        foreach (string id in new List<string>(controllers.Keys))
        {
            if (!DataController.Plan.Doorways.Exists(d => d.Id == id))
            {
                controllers[id].Destroy();
                controllers.Remove(id);
            }
        }
    }
}
