using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3D rooms of one plan, built from the plan's room records on the walls of its house: each
/// room takes the wall sides of its record's wall surfaces.
/// </summary>
public class RoomsManager
{
    public HouseType housetype;
    public string curroom;
    public ProbesManager probesmanager = new ProbesManager();

    private List<Room> rooms = new List<Room>();

    public RoomsManager(HouseType _housetype)
    {
        housetype = _housetype;
    }

    public IEnumerable<Room> Rooms
    {
        get { return rooms; }
    }

    public void CreateRooms()
    {
        foreach (var record in DataManager.CurPlan.Rooms)
        {
            CreateRoom(record.Id);
        }
    }

    public void CreateRoom(string id)
    {
        if (FindRoom(id) != null)
        {
            UpdateRoom(id, 0);
            return;
        }
        Room room = new Room(GetRoomVectors(id), id, this);
        room.RefreshProbe = probesmanager.RefreshProbe;
        rooms.Add(room);
        BuildRoom(room);
    }

    /// <summary>
    /// Rebuilds a room after its outline or walls changed; the old largest rectangle is kept for
    /// moving the decoration. An unknown id makes the room.
    /// </summary>
    public void UpdateRoom(string id, int type)
    {
        Room room = FindRoom(id);
        if (room == null)
        {
            CreateRoom(id);
            return;
        }
        room.PreRenew();
        room.RenewRoomData(GetRoomVectors(id));
        BuildRoom(room);
    }

    public void DeleteRoom(string id)
    {
        Room room = FindRoom(id);
        if (room != null)
        {
            DeleteRoom(room);
        }
    }

    public void DeleteRoom(Room room)
    {
        room.isdelete = true;
        room.Destroy();
        rooms.Remove(room);
    }

    public void RemoveRooms()
    {
        foreach (Room room in rooms)
        {
            room.isdelete = true;
            room.Destroy();
        }
        rooms.Clear();
        curroom = null;
    }

    public void ChoiceRoom(string lastid, string curid)
    {
        curroom = curid;
    }

    public void SaveAs(string planid)
    {
        foreach (Room room in rooms)
        {
            room.decorateplan.planname = planid;
            room.decorateplan.housewalls = HouseType.House + "/Walls/";
            room.decorateplan.housewallfaces = "PlanRoot/" + planid + "/WallsSurfaces/";
        }
    }

    public Room FindRoom(string id)
    {
        return rooms.Find(r => r.roomname == id);
    }

    public Room FindRoomOfWall(string wallid)
    {
        return rooms.Find(r => r.IsWallofRoom(wallid));
    }

    public WallFace FindFace(string wallid)
    {
        foreach (Room room in rooms)
        {
            WallFace face = room.FindFace(wallid);
            if (face != null)
            {
                return face;
            }
        }
        return null;
    }

    /// <summary>
    /// The walls go in the record's order, so that neighbouring faces follow each other round the
    /// room. Order matters too: the floor exists (Room made it) before the walls probe for it, and
    /// the inner sides exist before the largest rectangle is searched.
    /// </summary>
    private void BuildRoom(Room room)
    {
        room.ClearList();
        foreach (var wall in DataManager.FindRoom(room.roomname).WallSurfaces)
        {
            Map_Side side = housetype.mapsides.Find(s => s.wpm.id == wall.Id);
            if (side != null)
            {
                room.RoomSides(side);
            }
        }
        room.RenewFloor(room.roomvectors);
        room.RenewCeiling(room.roomvectors);
        room.GetRoomMaxArea(true);
    }

    /// <summary>
    /// The room record's outline on the floor plane: plan (x, y) becomes (x, 0, y).
    /// </summary>
    private static Vector3[] GetRoomVectors(string id)
    {
        List<string> ids = DataManager.FindRoom(id).VertexIds;
        Vector3[] vectors = new Vector3[ids.Count];
        for (int i = 0; i < ids.Count; i++)
        {
            vectors[i] = Common.V2ToV3(DataManager.GetVertexData(ids[i]));
        }
        return vectors;
    }
}
