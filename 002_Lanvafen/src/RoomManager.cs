using System.Collections.Generic;
using HousePlanTool;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The rooms of each plan (by plan id, then room id): the floors under "Rooms" with their names
/// under "RoomName", and the preset rooms placed from the drawing panel.
/// </summary>
public class RoomManager : Singleton<RoomManager>
{
    public Dictionary<string, Dictionary<string, RoomController>> rooms = new Dictionary<string, Dictionary<string, RoomController>>();

    // The preset shapes, 4 m by 3 m around the drop point: 101 a rectangle, 102 to 105 the same
    // with a 2 m by 1 m bay on the top, left, bottom or right side.
    private static readonly Vector2[] rectangle = { new Vector2(-2, -1.5f), new Vector2(2, -1.5f), new Vector2(2, 1.5f), new Vector2(-2, 1.5f) };
    private static readonly Vector2[] bay = { new Vector2(-2, -1.5f), new Vector2(2, -1.5f), new Vector2(2, 1.5f), new Vector2(1, 1.5f),
        new Vector2(1, 2.5f), new Vector2(-1, 2.5f), new Vector2(-1, 1.5f), new Vector2(-2, 1.5f) };

    /// <summary>
    /// Places a preset room (prefabId 101 to 105) with the given id around pos; it joins the walls
    /// it falls on when the drag that carries it ends (DataGenerator.MoveUpdate).
    /// </summary>
    public void CreateRoom(string id, Vector2 pos, int prefabId)
    {
        DataController.Instance.BeginStep();
        HousePlan plan = DataController.Plan;
        int turns = prefabId == 101 ? 0 : prefabId - 102;
        Lanvafen.MelvoVio.Models.Room room = new Lanvafen.MelvoVio.Models.Room { Id = id, Name = "未命名", VertexIds = new List<string>() };
        foreach (Vector2 corner in prefabId == 101 ? rectangle : bay)
        {
            Vector2 p = corner;
            for (int i = 0; i < turns; i++)
            {
                p = new Vector2(-p.y, p.x);
            }
            Vertex v = new Vertex(GUIDUtility.GUID, pos + p);
            plan.Vertexs.Add(v);
            room.VertexIds.Add(v.Id);
        }
        for (int i = 0; i < room.VertexIds.Count; i++)
        {
            Singleton<DataGenerator>.Instance.AddWall(plan.GetVertex(room.VertexIds[i]), plan.GetVertex(room.VertexIds[(i + 1) % room.VertexIds.Count]));
        }
        plan.Rooms.Add(room);
        DataController.Instance.Sync();
    }

    /// <summary>
    /// Removes the room with the walls no other room has, their doorways and the vertices left
    /// alone.
    /// </summary>
    public void DeleteRoom(Lanvafen.MelvoVio.Models.Room room)
    {
        if (room == null)
        {
            return;
        }
        DataController.Instance.BeginStep();
        HousePlan plan = DataController.Plan;
        plan.Rooms.RemoveAll(r => r.Id == room.Id);
        foreach (Wall wall in RoomWalls(room))
        {
            if (!plan.Rooms.Exists(r => RoomWalls(r).Contains(wall)))
            {
                Singleton<WallManager>.Instance.RemoveWall(wall);
            }
        }
        if (DecorateMenuModel.curSelectRoomId == room.Id)
        {
            DecorateMenuModel.curSelectRoomId = string.Empty;
        }
        DataController.Instance.Sync();
        DataController.Instance.EndStep();
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();
    }

    public void RenderEnable(bool enable)
    {
        Dictionary<string, RoomController> plan;
        if (HousePlanHelper.PlanInfo != null && rooms.TryGetValue(HousePlanHelper.PlanInfo.Id, out plan))
        {
            foreach (RoomController room in plan.Values)
            {
                room.Obj.GetComponent<MeshRenderer>().enabled = enable;
            }
        }
    }

    /// <summary>
    /// The walls along the room's outline, in its order.
    /// </summary>
    internal static List<Wall> RoomWalls(Lanvafen.MelvoVio.Models.Room room)
    {
        HousePlan plan = DataController.Plan;
        List<Wall> walls = new List<Wall>();
        for (int i = 0; i < room.VertexIds.Count; i++)
        {
            Wall wall = plan.GetWall(room.VertexIds[i], room.VertexIds[(i + 1) % room.VertexIds.Count]);
            if (wall != null)
            {
                walls.Add(wall);
            }
        }
        return walls;
    }

    /// <summary>
    /// Makes, updates or removes the room objects so they match the plan's rooms, and gives each
    /// room its walls, their faces, its middle and size.
    /// </summary>
    internal void Sync()
    {
        HousePlan plan = DataController.Plan;
        Dictionary<string, RoomController> controllers = rooms[DataController.PlanId];
        Dictionary<string, WallSurfacesController> faces = Singleton<WallManager>.Instance.wallSurfaces[DataController.PlanId];
        foreach (Lanvafen.MelvoVio.Models.Room room in plan.Rooms)
        {
            room.Walls = RoomWalls(room);
            room.WallSurfaces = room.Walls.ConvertAll(w => faces[w.WallFaceId].Model);
            Vector2 min = Vector2.one * float.MaxValue, max = -min;
            foreach (string id in room.VertexIds)
            {
                Vector2 v = plan.GetVertexData(id);
                min = new Vector2(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y));
                max = new Vector2(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y));
            }
            room.MidVert = (min + max) * 0.5f;
            room.Size = max - min;

            RoomController controller;
            if (controllers.TryGetValue(room.Id, out controller))
            {
                controller.Model = room;
                controller.Refresh();
            }
            else
            {
                controllers[room.Id] = new RoomController(room, DataController.Instance.RoomsParent, DataController.Instance.NameParent);
            }
        }
        foreach (string id in new List<string>(controllers.Keys))
        {
            if (!plan.Rooms.Exists(r => r.Id == id))
            {
                if (DecorateMenuModel.curSelectRoomId == id)
                {
                    ViewHelper.Close();
                    DecorateMenuModel.curSelectRoomId = string.Empty;
                }
                controllers[id].Destroy();
                controllers.Remove(id);
            }
        }
    }
}
