/*
 * Models one room of a house plan: its outline polygon with Y flattened to 0, its floor and
 * ceiling, a decoration plan, the wall sides that bound it, and a scene GameObject named after the
 * room. Every constructor goes through InitRoom, which sets the name, type, size and center before
 * it builds the floor and the DecoratePlan. RoomSides registers one wall at a time: it records the
 * side, builds an inner side shifted half a wall width toward the room interior, and collects the
 * matching wall face. GetRoomMaxArea caches an Area rectangle taken from the PolygonWithRect
 * singleton, and DrawRoomArea and PreRenew read that cache. FloortileItem and HungCeiling put a
 * material or texture on the room's floor or ceiling mesh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using WELDAREX.Extand;
using DG.Tweening;

[Serializable]
public class Room
{
    /// <summary>
    /// Index positions must follow the RoomType enum order, because GetRoomType casts the index of
    /// the matching name straight to RoomType. Reordering either list changes which type a room
    /// gets.
    /// </summary>
    private string[] roomtypes = new string[] { "客厅", "餐厅", "主卧", "次卧", "书房", "厨房", "卫生间", "阳台" };

    /// <summary>
    /// Value 0 is also the fallback when the room's name matches no entry in roomtypes.
    /// </summary>
    public enum RoomType
    {
        KeTing,
        ChanTing,
        ZhuWo,
        CiWo,
        ShuFang,
        ChuFang,
        WeiShenJian,
        YanTai
    }

    /// <summary> 2018-1-6 改为区域 </summary>
    public Map_Node[] roomnodes;
    /// <summary> 房间区域顶点 Y固定为0 </summary>
    public Vector3[] roomvectors;
    /// <summary> 房间名称 </summary>
    public string roomname;
    /// <summary> 房间面积 </summary>
    public float roomarea; 
    /// <summary> 房间大小 </summary>
    public Vector3 roomsize;
    /// <summary> 房间中心 </summary>
    public Vector3 center;
    /// <summary> 当前样式大小 </summary>
    public Vector3 samplesize;

    /// <summary>
    /// Created in InitRoom with this room as owner. Most decorate and wall methods use it without a
    /// null check, so they throw after Destroy sets it to null.
    /// </summary>
    public DecoratePlan decorateplan;
    public Floor mfloor;
    public Ceiling mceiling;

    public RoomType roomtype;
    public GameObject room;
    public bool Isfirst;
    public bool isrenew;

    public bool isdelete;
    /// <summary>
    /// RoomSides fills WallIds, Sides and InSides together, one entry per call. WallFaces can be
    /// shorter, because only non-null faces are added. ClearList empties all four.
    /// </summary>
    public List<string> WallIds = new List<string>();
    public List<Map_Side> Sides = new List<Map_Side>();
    public List<Map_Side> InSides = new List<Map_Side>();
    public DrawBoundBox db;

    public List<WallFace> WallFaces = new List<WallFace>();

    public List<GameObject> Filllights = new List<GameObject>();

    public static List<int> Filter = new List<int>();

    /// <summary>
    /// maxrectarea is the cache that GetRoomMaxArea fills. PreRenew copies its reference into
    /// oldmaxrectarea before a rebuild.
    /// </summary>
    public Area maxrectarea;
    public Area oldmaxrectarea;

    public Action<string> RefreshProbe;

    public RoomsManager roommanager;

    #region 房间初始化

    public Room()
    {

    }

    /// <summary>
    /// Moves each node vertex from the X/Y plane to X/Z with Y set to 0. For example, (3,5,0)
    /// becomes (3,0,5). The name is then looked up from the polygon center. InitRoom later replaces
    /// roomnodes with a new array of the same length.
    /// </summary>
    public Room(Map_Node[] sidenodes, bool read)
    {
        roomnodes = sidenodes;
        roomvectors = new Vector3[sidenodes.Length];
        for (int i = 0; i < sidenodes.Length; i++)
        {
            roomvectors[i] = sidenodes[i].vertex;
            roomvectors[i].z = roomvectors[i].y;
            roomvectors[i].y = 0;
        }
        roomname = (string)DataManager.GetData("GetRoomId", (Common.GetCenter(roomvectors)));
        InitRoom(roomvectors, roomname);
    }

    public Room(Vector3[] vectors, string _id)
    {
        InitRoom(vectors, _id);
    }

    public Room(Vector3[] vectors, string _id, RoomsManager _roommanager)
    {
        roommanager = _roommanager;
        InitRoom(vectors, _id);
    }

    /// <summary>
    /// Order matters here. roomname must be set before GetRoomType, which looks the room up by
    /// name. RenewRoomData must run before the Floor is built from roomvectors. DecoratePlan comes
    /// last and receives the finished room.
    /// </summary>
    private void InitRoom(Vector3[] vectors, string _id)
    {
        roomname = _id;
        roomtype = GetRoomType();
        roomnodes = new Map_Node[vectors.Length];
        RenewRoomData(vectors);
        room = new GameObject(roomname);
        room.Parent(HouseType.House + "/Rooms");
        // Zeroing localPosition after parenting puts the room object at its parent's origin.
        room.transform.position = Vector3.zero;
        room.transform.localPosition = Vector3.zero;
        //不是新建重绘地砖
        if (mfloor == null || mfloor.mfloor == null)
        {
            mfloor = new Floor(roomvectors, roomname);
        }
        Isfirst = true;
        decorateplan = new DecoratePlan(this);
    }

    #endregion

    #region 房间操作方法

    /// <summary>
    /// Calls DataManager.FindRoom(roomname) once per loop pass and compares its Name with each
    /// entry in order. The first match wins. If nothing matches, i stays 0. The result is also
    /// stored in the roomtype field.
    /// </summary>
    public RoomType GetRoomType()
    {
        int i = 0;
        for (int j = 0; j < roomtypes.Length; j++)
        {
            if (roomtypes[j] == DataManager.FindRoom(roomname).Name)
            {
                i = j;
                break;
            }
        }
        roomtype = (RoomType)i;

        return roomtype;
    }

    /// <summary>
    /// Keeps a reference to the caller's array, not a copy. The Y of the size is replaced by the
    /// house height, so a flat outline still reports the full room height.
    /// </summary>
    public void RenewRoomData(Vector3[] vectors)
    {
        roomvectors = vectors;
        roomsize = Common.GetSize(roomvectors);
        roomsize.y = HouseType.Height;
        center = Common.GetCenter(roomvectors);
    }

    /// <summary>
    /// Floor and ceiling are set to null so later checks see them as gone. The wall of every
    /// collected face is destroyed as well. The lists are not cleared, and decorateplan is nulled
    /// last.
    /// </summary>
    public void Destroy()
    {
        if (mfloor != null)
        {
            mfloor.Destroy();
            mfloor = null;
        }

        if (mceiling != null)
        {
            mceiling.Destroy();
            mceiling = null;
        }
        UnityEngine.Object.Destroy(room);

        foreach (WallFace wf in WallFaces)
        {
            wf.ownwall.Destroy();
        }

        foreach (GameObject lg in Filllights)
        {
            UnityEngine.Object.Destroy(lg);
        }

        decorateplan = null;
    }

    /// <summary>
    /// Resets decorateangle to 0 before the items configured for roomid are read, so a new layout
    /// starts unrotated.
    /// </summary>
    public void RoomDecorate(string roomid)
    {
        decorateplan.decorateangle = 0;

        decorateplan.ReadConfig(DataManager.GetRoomItems(roomid));
    }

    /// <summary>
    /// AKeyDecorate is set before ClearDecorate runs. FloortileItem.DeleteItem and
    /// HungCeiling.DeleteItem skip their Remove call while this flag is true. samplesize maps the
    /// 2D size to X/Z with the height in Y; for example, (4,3) gives (4, Height, 3).
    /// </summary>
    public void OneKeyDecorate(string roomid,Vector2 roomsize)
    {
        decorateplan.AKeyDecorate = true;
        ClearDecorate();

        samplesize = new Vector3(roomsize.x, HouseType.Height, roomsize.y);
        RoomDecorate(roomid);  
    }

    public void ClearDecorate()
    {
        ISingleton<LightManager>.Instance.ClearRoomLight(roomname);

        decorateplan.DeleteItems();
    }

    /// <summary>
    /// Leaves one-key mode before rotating, so the rotated layout is treated as a manual change.
    /// </summary>
    public void DecorateRotate()
    {
        if (decorateplan.AKeyDecorate)
        {
            decorateplan.AKeyDecorate = false;
        }
        decorateplan.DecorateRotate();
    }

    /// <summary>
    /// The static DecoratePlan.changplan flag is false only while the ceiling is built or
    /// re-initialised, then set back to true. If CeilingInit throws, the flag stays false. A new
    /// Ceiling is made when none exists or its mesh object is missing.
    /// </summary>
    internal void RenewCeiling(Vector3[] vectors)
    {
        DecoratePlan.changplan = false;
        if (mceiling == null || mceiling.mceiling == null)
        {
            mceiling = new Ceiling(vectors, roomname);
        }
        else
        {
            mceiling.CeilingInit(vectors, roomname);
        }
        DecoratePlan.changplan = true;
    }

    /// <summary>
    /// Needs mfloor, which InitRoom creates. This throws after Destroy has nulled the floor.
    /// </summary>
    internal void RenewFloor(Vector3[] vectors)
    {
        mfloor.FloorInit(vectors, roomname);
    }

    #endregion

    #region 设置墙体

    /// <summary>
    /// Call this before registering walls again. Otherwise RoomSides appends duplicates, and
    /// IsWallofRoom and FindFace keep returning old walls.
    /// </summary>
    internal void ClearList()
    {
        Sides.Clear();
        InSides.Clear();
        WallIds.Clear();
        WallFaces.Clear();
    }

    /// <summary>
    /// 改造墙体的同时由外至内更新所有墙与墙体所在房间对应信息。
    /// </summary>
    /// <param name="side">墙体</param>
    internal void RoomSides(Map_Side side)
    {
        Sides.Add(side);
        WallIds.Add(side.wpm.id);
        //获取当前方案的对应的墙
        WALL sidewall = ISingleton<PlansManager>.Instance.curplan.housetype.FindWall(side.wpm.id);
        (sidewall as House.Wall.SimpleWall1).Roomid = roomname;
        sidewall.inside = GetInnerSide1(side);
        InSides.Add(sidewall.inside);
        //更新内墙面
        WallFace wallface = sidewall.IsRoomFace(mfloor.roomid);
        if (wallface != null)
        {
            WallFaces.Add(wallface);
        }
    }

    private Map_Side GetInnerSide(Map_Side side)
    {
        Map_Side _inside = new Map_Side(side.wpm);
        _inside.mapvectex1.belongtos = side.mapvectex1.belongtos;
        _inside.mapvectex2.belongtos = side.mapvectex2.belongtos;

        Vector3 v1 = Vector3.zero;
        if (_inside.sideangle > 0 && _inside.sideangle < 180)
        {
            Map_Side nextside1 = GetNextSide(side, _inside, 1);
            if (IsCorner(_inside.vertex1, _inside.vertex2, nextside1.GetNext(_inside.vertex1)))
            {
                _inside.vertex1 += new Vector3(0, nextside1.wpm.width * 0.5f, 0);
            }
            else
            {
                _inside.vertex1 -= new Vector3(0, nextside1.wpm.width * 0.5f, 0);
            }
            Map_Side nextside2 = GetNextSide(side, _inside, 2);
            if (IsCorner(_inside.vertex2, _inside.vertex1, nextside2.GetNext(_inside.vertex2)))
            {
                _inside.vertex2 -= new Vector3(0, nextside2.wpm.width * 0.5f, 0);
            }
            else
            {
                _inside.vertex2 += new Vector3(0, nextside2.wpm.width * 0.5f, 0);
            }
            v1 = new Vector3(_inside.wpm.width * 0.5f, 0, 0);
        }
        else
        {
            Map_Side nextside1 = GetNextSide(side, _inside, 1);
            if (IsCorner(_inside.vertex1, _inside.vertex2, nextside1.GetNext(_inside.vertex1)))
            {
                _inside.vertex1 += new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
            }
            else
            {
                _inside.vertex1 -= new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
            }
            Map_Side nextside2 = GetNextSide(side, _inside, 2);
            if (IsCorner(_inside.vertex2, _inside.vertex1, nextside2.GetNext(_inside.vertex2)))
            {
                _inside.vertex2 -= new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
            }
            else
            {
                _inside.vertex2 += new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
            }
            v1 = new Vector3(0, _inside.wpm.width * 0.5f, 0);
        }
        if (Vector3.Distance(center, _inside.wpm.position + v1.XYZ(1)) <
            Vector3.Distance(center, _inside.wpm.position))
        {
            _inside.wpm.position += v1.XYZ(1);
            _inside.vertex1 += v1;
            _inside.vertex2 += v1;
        }
        else
        {
            _inside.wpm.position -= v1.XYZ(1);
            _inside.vertex1 -= v1;
            _inside.vertex2 -= v1;
        }
        _inside.mapvectex1.vertex = _inside.vertex1;
        _inside.mapvectex2.vertex = _inside.vertex2;
        _inside.wpm.length = Vector3.Distance(_inside.vertex1, _inside.vertex2);
        _inside.sidelength = _inside.wpm.length;
        return _inside;
    }

    /// <summary>
    /// Copies the neighbour lists of both ends so that GetNextSide can find the adjoining wall at
    /// each end. If sideangle is strictly between 0 and 180, the ends move along Y and the whole
    /// side moves along X. Any other angle, 0 and 180 included, swaps these axes.
    /// </summary>
    private Map_Side GetInnerSide1(Map_Side _side)
    {
        Map_Side _inside = new Map_Side(_side.wpm);
        _inside.mapvectex1.belongtos = _side.mapvectex1.belongtos;
        _inside.mapvectex2.belongtos = _side.mapvectex2.belongtos;

        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;
        Vector3 v3 = Vector3.zero;
        Vector3 v4 = Vector3.zero;

        if (_inside.sideangle > 0 && _inside.sideangle < 180)
        {
            Map_Side nextside1 = GetNextSide(_side, _inside, 1);
            // GetCornerParam fills v2, v3 and v4 for this end. IsCorner then decides whether the
            // end moves in or out by half the neighbour's width. For a neighbour 0.2 wide, the end
            // moves by 0.1.
            decorateplan.GetCornerParam(_inside, nextside1, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                _inside.vertex1 += new Vector3(0, nextside1.wpm.width * 0.5f, 0);
            }
            else
            {
                _inside.vertex1 -= new Vector3(0, nextside1.wpm.width * 0.5f, 0);
            }
            Map_Side nextside2 = GetNextSide(_side, _inside, 2);
            decorateplan.GetCornerParam(_inside, nextside2, ref v2, ref v3, ref v4);
            // Worked example: ends at Y 0 and 4, neighbour widths 0.2, both corners inside.
            // vertex1 goes to 0.1 and vertex2 to 3.9, so the length becomes 3.8.
            if (IsCorner(v2, v3, v4))
            {
                _inside.vertex2 -= new Vector3(0, nextside2.wpm.width * 0.5f, 0);
            }
            else
            {
                _inside.vertex2 += new Vector3(0, nextside2.wpm.width * 0.5f, 0);
            }
            // Half of this wall's own width. SetSidePos chooses its sign.
            v1 = new Vector3(_inside.wpm.width * 0.5f, 0, 0);
        }
        else
        {
            Map_Side nextside1 = GetNextSide(_side, _inside, 1);
            decorateplan.GetCornerParam(_inside, nextside1, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                _inside.vertex1 += new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
            }
            else
            {
                _inside.vertex1 -= new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
            }
            Map_Side nextside2 = GetNextSide(_side, _inside, 2);
            decorateplan.GetCornerParam(_inside, nextside2, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                _inside.vertex2 -= new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
            }
            else
            {
                _inside.vertex2 += new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
            }
            v1 = new Vector3(0, _inside.wpm.width * 0.5f, 0);
        }
        // The shifted vertices are copied back to the map vertices, and the length is recomputed,
        // so that the outline, the vertex objects and wpm agree.
        SetSidePos(_inside, v1);
        _inside.mapvectex1.vertex = _inside.vertex1;
        _inside.mapvectex2.vertex = _inside.vertex2;
        _inside.wpm.length = Vector3.Distance(_inside.vertex1, _inside.vertex2);
        _inside.sidelength = _inside.wpm.length;
        return _inside;
    }

    private Map_Side GetInnerSide2(Map_Side _side)
    {
        Map_Side _inside = new Map_Side(_side.wpm);
        _inside.mapvectex1.belongtos = _side.mapvectex1.belongtos;
        _inside.mapvectex2.belongtos = _side.mapvectex2.belongtos;

        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;
        Vector3 v3 = Vector3.zero;
        Vector3 v4 = Vector3.zero;

        if (_inside.sideangle > 0 && _inside.sideangle < 180)
        {
            Map_Side nextside1 = GetNextSide(_side, _inside, 1);
            decorateplan.GetCornerParam(_inside, nextside1, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                if (_inside.vertex1.y > _inside.vertex2.y)
                {
                    _inside.vertex1 += new Vector3(0, nextside1.wpm.width * 0.5f, 0);
                }
                if (_inside.vertex1.y < _inside.vertex2.y)
                {
                    _inside.vertex1 -= new Vector3(0, nextside1.wpm.width * 0.5f, 0);
                }
            }
            else
            {
                if (_inside.vertex1.y > _inside.vertex2.y)
                {
                    _inside.vertex1 -= new Vector3(0, nextside1.wpm.width * 0.5f, 0);
                }
                if (_inside.vertex1.y < _inside.vertex2.y)
                {
                    _inside.vertex1 += new Vector3(0, nextside1.wpm.width * 0.5f, 0);
                }
            }
            Map_Side nextside2 = GetNextSide(_side, _inside, 2);
            decorateplan.GetCornerParam(_inside, nextside2, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                if (_inside.vertex1.y > _inside.vertex2.y)
                {
                    _inside.vertex2 -= new Vector3(0, nextside2.wpm.width * 0.5f, 0);
                }
                if (_inside.vertex1.y < _inside.vertex2.y)
                {
                    _inside.vertex2 += new Vector3(0, nextside2.wpm.width * 0.5f, 0);
                }
            }
            else
            {
                if (_inside.vertex1.y > _inside.vertex2.y)
                {
                    _inside.vertex2 += new Vector3(0, nextside2.wpm.width * 0.5f, 0);
                }
                if (_inside.vertex1.y < _inside.vertex2.y)
                {
                    _inside.vertex2 -= new Vector3(0, nextside2.wpm.width * 0.5f, 0);
                }
            }
            v1 = new Vector3(_inside.wpm.width * 0.5f, 0, 0);
        }
        else
        {
            Map_Side nextside1 = GetNextSide(_side, _inside, 1);
            decorateplan.GetCornerParam(_inside, nextside1, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                if (_inside.vertex1.x > _inside.vertex2.x)
                {
                    _inside.vertex1 -= new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
                }
                if (_inside.vertex1.x < _inside.vertex2.x)
                {
                    _inside.vertex1 += new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
                }
            }
            else
            {
                Debug.Log(nextside1.wpm.id + ",,," + _side.wpm.id);
                if (_inside.vertex1.x > _inside.vertex2.x)
                {
                    _inside.vertex1 -= new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
                }
                if (_inside.vertex1.x < _inside.vertex2.x)
                {
                    _inside.vertex1 += new Vector3(nextside1.wpm.width * 0.5f, 0, 0);
                }
            }
            Map_Side nextside2 = GetNextSide(_side, _inside, 2);
            decorateplan.GetCornerParam(_inside, nextside2, ref v2, ref v3, ref v4);
            if (IsCorner(v2, v3, v4))
            {
                if (_inside.vertex1.x > _inside.vertex2.x)
                {
                    _inside.vertex2 += new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
                }
                if (_inside.vertex1.x < _inside.vertex2.x)
                {
                    _inside.vertex2 -= new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
                }
            }
            else
            {
                if (_inside.vertex1.x > _inside.vertex2.x)
                {
                    _inside.vertex2 -= new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
                }
                if (_inside.vertex1.x < _inside.vertex2.x)
                {
                    _inside.vertex2 += new Vector3(nextside2.wpm.width * 0.5f, 0, 0);
                }
            }
            v1 = new Vector3(0, _inside.wpm.width * 0.5f, 0);
        }
        SetSidePos(_inside, v1);
        _inside.mapvectex1.vertex = _inside.vertex1;
        _inside.mapvectex2.vertex = _inside.vertex2;
        _inside.wpm.length = Vector3.Distance(_inside.vertex1, _inside.vertex2);
        _inside.sidelength = _inside.wpm.length;
        _inside.DrawSide();
        return _inside;
    }

    /// <summary>
    /// Probes a point 0.1 from the side's midpoint, along X or Z by the angle. If the probe lies
    /// inside the room polygon, the offset keeps its sign; otherwise it is negated. The same offset
    /// then moves wpm.position and both vertices. For example, with v1 (0.12,0,0) and the probe
    /// outside, the side moves by −0.12 in X.
    /// </summary>
    private void SetSidePos(Map_Side ms, Vector3 v1)
    {
        Vector3 vc = (ms.vertex1 + ms.vertex2) / 2;
        vc = vc.XYZ(1);
        if (ms.sideangle > 0.1f && ms.sideangle < 180)
        {
            vc.x += 0.1f;
            if (Common.IsInsidePolygon(vc, roomvectors))
            {
                v1 *= (1);
            }
            else
            {
                v1 *= (-1);
            }
        }
        else
        {
            vc.z += 0.1f;
            if (Common.IsInsidePolygon(vc, roomvectors))
            {
                v1 *= (1);
            }
            else
            {
                v1 *= (-1);
            }
        }
        ms.wpm.position += v1.XYZ(1);
        ms.vertex1 += v1;
        ms.vertex2 += v1;
    }

    /// <summary>
    /// 获取端点另一条边
    /// </summary>
    /// <param name="ms">端点所属的边集</param>
    /// <param name="end">端点 1/2</param>
    /// <returns>与墙体相交的边</returns>
    private Map_Side GetNextSide(Map_Side side, Map_Side ms, int end)
    {
        if (end == 1)
        {
            foreach (Map_Side belong in ms.mapvectex1.belongtos)
            {
                if (belong == side) continue;
                if (DataManager.FindRoomWall(roomname, belong.wpm.id) != null)
                    return belong;
            }
        }
        else if (end == 2)
        {
            foreach (Map_Side belong in ms.mapvectex2.belongtos)
            {
                if (belong == side) continue;
                if (DataManager.FindRoomWall(roomname, belong.wpm.id) != null)
                    return belong;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the unit vector toward other to the unit vector toward v2, and tests the point 0.2
    /// times that sum away from v1 against the room polygon. For example, v1 at the origin, v2 at
    /// (1,0,0) and other at (0,0,1) give the probe (0.2,0,0.2). If the two directions are opposite,
    /// the probe is v1 itself.
    /// </summary>
    private bool IsCorner(Vector3 v1, Vector3 v2, Vector3 other)
    {
        Vector3 temp = other.XYZ(1);
        temp -= v1.XYZ(1);
        temp = temp.normalized + (v2.XYZ(1) - v1.XYZ(1)).normalized;
        return Common.IsInsidePolygon((temp * 0.2f + v1.XYZ(1)), roomvectors);
    }

    /// <summary>
    /// 判断墙是否属于当前房间
    /// </summary>
    /// <param name="wallid">墙体id</param>
    /// <returns></returns>
    internal bool IsWallofRoom(string wallid)
    {
        //更新时需要重置判断
        foreach (string str in WallIds)
        {
            if (str == wallid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first face with this wall id, or null if there is none.
    /// </summary>
    internal WallFace FindFace(string wallid)
    {
        foreach (WallFace wf in WallFaces)
        {
            if (wf.wallid == wallid)
            {
                return wf;
            }
        }
        return null;
    }

    #endregion

    #region 设置地砖
    /// <summary>
    /// Vector3.zero also means "name did not match", so a caller cannot tell that case apart from a
    /// center at the origin.
    /// </summary>
    internal Vector3 GetRoomCenter(string name)
    {
        if (roomname == name)
        {
            return center;
        }
        return Vector3.zero;
    }
    #endregion

    #region 一键铺装
    /// <summary>
    /// The cached rectangle is reused unless it is missing or renew is true. The PolygonWithRect
    /// singleton is shared, so each recompute overwrites its state. The Y of the size is set to the
    /// room height before cloning.
    /// </summary>
    internal Area GetRoomMaxArea(bool renew)
    {
        if (maxrectarea == null || renew)
        {
            //获取矩形区域
            ISingleton<PolygonWithRect>.Instance.Init(InSides);
            ISingleton<PolygonWithRect>.Instance.GetMaxRect();
            ISingleton<PolygonWithRect>.Instance.A._size.y = HouseType.Height;
            if (maxrectarea == null)
            {
                maxrectarea = new Area();
            }
            //避免后续修改改变值
            maxrectarea = ISingleton<PolygonWithRect>.Instance.A.Clone();
        }

        return maxrectarea;
    }
    #endregion

    #region 添加商品

    /// <summary>
    /// The hit point, and for a replace the picked object's position, are read now, before the
    /// asynchronous load. Changes the picker makes later do not move the item. replacepos stays
    /// Vector3.one unless replace is true.
    /// </summary>
    public void ModifyDecoratePlan(GoodsItem arg1, GameObject hitob, bool replace)
    {
        GameObject hobj = hitob;
        Vector3 planpos = PickerManager.Hitpoint;
        Vector3 replacepos = Vector3.one;
        if (replace)
        {
            replacepos = GameobjectManager.curpickedobj.transform.position;

        }
        AssetBundleManager.LoadAsset<UnityEngine.Object>(ConfigHelper.WebConfig.BundlePath + arg1.Bundle, string.Empty, (UnityEngine.Object assetObject) =>
        {
            int layer = LayerMask.NameToLayer(arg1.Layer);
            string facetype = string.Empty;

            // The face is matched by wall id and hit normal. If several faces match, the last one
            // wins. Layers 16 and 17 are never given a wall face here.
            if (hitob.transform.parent.name == "Walls")
            {
                //防止地砖层选择到墙面内侧
                if (layer != 16 && layer != 17)
                {
                    foreach (WallFace wf in decorateplan.room.WallFaces)
                    {
                        if (wf.wallid == hitob.name)//同样的点可能有两个面，通过法线区分
                        {
                            if (wf.Normal == PickerManager.Hitnormal)
                            {
                                facetype = Enum.GetName(typeof(WallFaceType), wf.facetype);
                            }
                        }
                    }
                }
            }

            // For a hit named bk on layer 16 or 17, the first wall face's wall becomes the host
            // object. This throws if WallFaces is empty.
            if (hitob.name == "bk")
            {
                if (layer == 16 || layer == 17)
                {
                    hobj = this.WallFaces[0].ownwall.wall;
                    facetype = layer == 16 ? "TJ" : "DJ";
                }
            }

            // Source of the position: layer 11 uses the host object's position, a replace uses the
            // old object's position, and anything else uses the hit point. Each is then passed
            // through InCaculateRealPos.
            decorateplan.Inititem(assetObject, layer, string.Empty, arg1.Bundle, arg1.Id.ToString(), arg1.Size, Vector3.one, decorateplan.InCaculateRealPos(layer == 11 ? hobj.transform.position : replace ? replacepos : planpos), new Vector3(0, 0, 0), hobj, facetype, true);
        });
    }

    #endregion

    #region 打印房间的信息
    /// <summary>
    /// 绘制房间可铺装区域
    /// </summary>
    internal void DrawRoomArea()
    {
        if (maxrectarea == null)
        {
            GetRoomMaxArea(false);
        }

        if (maxrectarea.V3A != null)
        {
            DrawLines.offset = new Vector3(0, 3f, 0);
            maxrectarea.DrawRect(this.room);
        }
    }

    /// <summary> 重设 设置旧面积值 </summary>
    internal void PreRenew()
    {
        isrenew = true;
        if (maxrectarea == null)
        {
            oldmaxrectarea = new Area(Vector3.zero, 3, 3);
        }
        else
        {
            oldmaxrectarea = maxrectarea;
        }
    }

    internal void Printfwallid()
    {
        foreach (string id in this.WallIds)
        {
            Debug.Log(id + ",");
        }
    }

    #endregion
}

/// <summary>
/// An axis-aligned rectangle in the X/Z plane. _size.y is 0 in both constructors, so the corners
/// sit at the center's height. Setting _size.y later does not move V3A.
/// </summary>
public class Area
{
    public Vector3 _center;
    public Vector3 _size;
    public Vector3[] V3A;

    public float _width;
    public float _height;
    public float _area;
    
    public Area()
    {

    }

    /// <summary>
    /// Moves a plan-space center from X/Y to X/Z. For example, center (2,5,0) with width 4 and
    /// height 2 gives _center (2,0,5) and corners (0,0,4), (4,0,4), (4,0,6) and (0,0,6).
    /// </summary>
    public Area(Vector3 center, float width, float height)
    {
        _center = center;
        _center.z = center.y;
        _center.y = 0;
        _size = new Vector3(width, 0, height);
        _width = width;
        _height = height;
        _area = width * height;
        GetVectors();
    }

    /// <summary>
    /// Uses center as given. t only selects this overload.
    /// </summary>
    public Area(Vector3 center, float width, float height, int t)
    {
        _center = center;
        _size = new Vector3(width, 0, height);
        _width = width;
        _height = height;
        _area = width * height;
        GetVectors();
    }

    public Area Clone()
    {
        return (Area)this.MemberwiseClone();
    }

    /// <summary>
    /// Corner order is (−x,−z), (+x,−z), (+x,+z), (−x,+z), so consecutive points trace the
    /// rectangle's outline.
    /// </summary>
    private void GetVectors()
    {
        V3A = new Vector3[4];
        Vector3 tempv3 = _size / 2;
        V3A[0] = new Vector3(-tempv3.x, tempv3.y, -tempv3.z) + _center;
        V3A[1] = new Vector3(tempv3.x, tempv3.y, -tempv3.z) + _center;
        V3A[2] = new Vector3(tempv3.x, tempv3.y, +tempv3.z) + _center;
        V3A[3] = new Vector3(-tempv3.x, tempv3.y, tempv3.z) + _center;
    }

    /// <summary>
    /// Removes any existing DrawLines at once before adding a fresh one, so repeated calls leave a
    /// single line set. A null object draws nothing.
    /// </summary>
    public void DrawRect(GameObject attch)
    {
        if (attch != null)
        {
            if (attch.GetComponent<DrawLines>())            
                UnityEngine.Object.DestroyImmediate(attch.GetComponent<DrawLines>());                          
            DrawRect(V3A,attch);
        }
    }

    /// <summary>
    /// Reuses the object's DrawLines if one exists, so the rectangle replaces the earlier points
    /// instead of stacking components.
    /// </summary>
    public void DrawRect(GameObject attch,int i)
    {
        DrawLines dr = attch.GetComponent<DrawLines>() ?? attch.AddComponent<DrawLines>();
        dr.RectPoints(V3A);
    }

    private void DrawRect(Vector3[] v3s, GameObject attch)
    {
        DrawLines dr = attch.AddComponent<DrawLines>();
        dr.RectPoints(v3s);
    }
}

/// <summary>
/// 地砖
/// </summary>
public class TextureItem:DecorateItem,ITexture
{
    public TextureItem()
    { 
    }
}

/// <summary>
/// 地砖
/// </summary>
class FloortileItem : TextureItem,IReplaceable
{
    public FloortileItem()
    {
    }

    /// <summary>
    /// Runs base InitItem first, then tags the item as a floor tile. The exact type check accepts
    /// only Material or ProceduralMaterial. Any other object is cast to Texture and wrapped in a
    /// new Standard material. Tiling uses itemsize scaled by itemscale against the room size.
    /// </summary>
    public override void InitItem(string hitobname, UnityEngine.Vector3 angle,bool write)
    {
        base.InitItem(hitobname, angle,write);
        itemtype = ItemType.it_floortile;

        if (itemobj.GetType() == typeof(UnityEngine.Material) || itemobj.GetType() == typeof(UnityEngine.ProceduralMaterial))
        {
            UnityEngine.Material mat = (UnityEngine.Material)itemobj;
            // Works on a new Material so the loaded asset is left unchanged. The shader is looked
            // up again by name.
            itemmat = new Material(mat);
            itemmat.shader = Shader.Find(mat.shader.name);
            itemtex = itemmat.mainTexture;
        }
        else
        {
            itemtex = (UnityEngine.Texture)itemobj;
            itemmat = new Material(Shader.Find("Standard"));
        }

        Common.SwitchHightLight(false);//copy时显示会影响
        decorateplan.room.mfloor.SetMaterial(itemmat);
        decorateplan.room.mfloor.SetFloorTexture(itemtex, itemsize.Mul(itemscale),decorateplan.room.roomsize);
        InitMaterial();
        Common.SwitchHightLight(true);
        // itemmat is repointed to the floor renderer's material. Later edits, such as CopyItem,
        // then change what the floor shows.
        itemmat = decorateplan.room.mfloor.mfloor.GetComponent<UnityEngine.Renderer>().material;
    }

    void CreateDefault()
    {
        UnityEngine.Material mat = Resources.Load<UnityEngine.Material>(Global.defaultmaterial);
        itemobj = mat;
        itemsize = Global.defaultsize;
    }

    /// <summary>
    /// Sends Remove only when the object has a BaseItemComponent and the room is neither in one-key
    /// decorate nor being deleted.
    /// </summary>
    public override void DeleteItem()
    {
        if (itemgameobj.GetComponent<BaseItemComponent>() && !decorateplan.AKeyDecorate && !decorateplan.room.isdelete)//批量撤销将要销毁时无法执行，直接最后销毁
        {
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
        }
        //不调用自身方法，避免循环销毁；
    }

    /// <summary>
    /// After the base renew, the floor tiling is applied again from the current size and scale, so
    /// it follows changes to roomsize.
    /// </summary>
    public override void RenewDecorate()
    {
        base.RenewDecorate();
        decorateplan.room.mfloor.SetFloorTexture(itemtex, itemsize.Mul(itemscale),decorateplan.room.roomsize);
    }

    /// <summary>
    /// Runs only in copy mode. The source's material properties and scale are copied before
    /// re-tiling, so the new tiling uses the copied scale. The source's itempos x and y then become
    /// the offset passed to MaterialTrans.
    /// </summary>
    public override void CopyItem()
    {
        if (!GameobjectManager.CopyProcess.IsCopyModel)
        {
            return;
        }

        DecorateItem source = GameobjectManager.furniture.decitem;
        itemmat.CopyPropertiesFromMaterial(source.itemmat);
        itemscale = source.itemscale;
        decorateplan.room.mfloor.SetFloorTexture(itemtex,itemsize.Mul(itemscale),decorateplan.room.roomsize);
        itempos = source.itempos;
        Common.Coroutine(itemgameobj.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(itempos.x, itempos.y)));
    }
}

class HungCeiling : TextureItem, IReplaceable
{
    public HungCeiling()
    { }

    /// <summary>
    /// Same flow as FloortileItem.InitItem, but it targets mceiling. The ceiling must already
    /// exist, for example from RenewCeiling. The ceiling is also tiled through SetFloorTexture with
    /// the room size.
    /// </summary>
    public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype = ItemType.it_hungceiling;

        if (itemobj.GetType() == typeof(UnityEngine.Material) || itemobj.GetType() == typeof(UnityEngine.ProceduralMaterial))
        {
            UnityEngine.Material mat = (UnityEngine.Material)itemobj;
            itemmat = new UnityEngine.Material(mat);
            itemmat.shader = Shader.Find(mat.shader.name);
            itemtex = itemmat.mainTexture;
        }
        else
        {
            itemtex = (UnityEngine.Texture)itemobj;
            itemmat = new UnityEngine.Material(Shader.Find("Standard"));
        }

        Common.SwitchHightLight(false);//copy时显示会影响
        this.decorateplan.room.mceiling.SetMaterial(itemmat);
        this.decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
        InitMaterial();
        Common.SwitchHightLight(true);
        itemmat = this.decorateplan.room.mceiling.mceiling.GetComponent<UnityEngine.Renderer>().material;
    }

    public override void DeleteItem()
    {
        // Also skips the Remove call when itemgameobj is null or already destroyed.
        if (itemgameobj && itemgameobj.GetComponent<BaseItemComponent>() && !decorateplan.AKeyDecorate && !decorateplan.room.isdelete)//批量撤销将要销毁时无法执行，直接最后销毁
        {
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
        }
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        this.decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
    }

    /// <summary>
    /// Same copy steps as the floor tile, applied to the ceiling mesh.
    /// </summary>
    public override void CopyItem()
    {
        if (!GameobjectManager.CopyProcess.IsCopyModel)
        {
            return;
        }

        DecorateItem source = GameobjectManager.furniture.decitem;
        itemmat.CopyPropertiesFromMaterial(source.itemmat);
        itemscale = source.itemscale;
        decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
        itempos = source.itempos;//漂移
        Common.Coroutine(itemgameobj.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(itempos.x, itempos.y)));
    }
}
