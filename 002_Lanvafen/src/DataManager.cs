/*
 * Static access point between decoration code and the house plan data held by HousePlanHelper.
 * GetData dispatches on a string key to the properties and lookups below. Other members read
 * walls, rooms, doorways, lights and decorated goods, write changes back, load assets and copy
 * decoration from a sample plan fetched over HTTP. SortSides reorders a wall loop in place, and
 * GetMaxAreaCenter feeds a room's walls to a shared PolygonWithRect singleton. Most members
 * forward to HousePlanHelper and return whatever state it currently holds.
 */
using House.Wall;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using System;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using static TalreZa.Help;

public class DataManager
{
    /// <summary>
    /// Id of the sample plan to copy from; UpdateSamplePlan acts only when it parses as an int.
    /// </summary>
    public static string cursamplename = null;
    static HousePlan houseplan;

    /// <summary>
    /// objs supplies the single argument for keyed lookups and is cast directly, so a missing or
    /// wrongly typed argument throws. UpdateWallData runs and then returns null, as unknown keys
    /// do.
    /// </summary>
    public static object GetData(string type, params object[] objs) { 
        switch (type)
        {
            case "CurPlan": return CurPlan;
            case "PlanInfo": return PlanInfo;
            case "Sunlight": return Sunlight;
            case "Version": return Version;
            case "GetRemoteWallData": return GetRemoteWallData((int)objs[0]);
            case "GetWallCount": return GetWallCount();
            case "GetRoomId": return GetRoomId((Vector3)objs[0]);
            case "FindRoom":return FindRoom((string)objs[0]);
            case "GetVector":return GetVector((string)objs[0]);
            case "GetRoomItems":return GetRoomItems((string)objs[0]);
            case "UpdateWallData":UpdateWallData();break;
                default: break;
        }
        return null;
    }

    public static HousePlan CurPlan
    {
        get
        {
            return HousePlanHelper.Plan;
        }
    }

    /// <summary> 当前房间的规划信息 </summary>
    public static HousePlanInfo PlanInfo
    {
        get
        {
            return HousePlanHelper.PlanInfo;
        }
    }

    /// <summary> 光 </summary> 
    public static SunLight Sunlight
    {
        get
        {
            return HousePlanHelper.SunLight;
        }
    }

    /// <summary> 户型树版本 </summary> 
    public static float Version
    {
        get
        {
            return HousePlanHelper.Version;
        }
    }

    public static WallParameter GetRemoteWallData(int i)
    {
        // i indexes the list from AllWallSurfaces and must be below GetWallCount. Each doorway's
        // WallId is mapped through GetWallfaceId and compared with this wall's Id, and a wall with
        // no match gets an empty list.
        List<Wall> walls = HousePlanHelper.AllWallSurfaces();
        WallParameter info = new WallParameter();
        info.id = walls[i].Id;
        info.type = (WallType)walls[i].Type;
        info.angle = walls[i].Angle;
        info.position = ExWall.GetPos(walls[i]);
        info.length = ExWall.GetLength(walls[i]);
        info.width = walls[i].Width;
        info.height = walls[i].Height;
        info.doorways = new List<DoorFrame>();
        foreach (var item in HousePlanHelper.Plan.Doorways)
        {
            if (GetWallfaceId(item.WallId) == info.id)
            {
                info.doorways.Add(Doorway2Frame(item));
            }
        }
        return info;
    }

    public static float GetHouseHeight() {
        return HousePlanHelper.FloorHeight;
    }

    public static DoorFrame Doorway2Frame(Doorway item)
    {
        // doorangle keeps AngleRotate modulo 2, e.g. 3 becomes 1; C# keeps the sign, so a negative
        // value gives 0 or -1.
        return new DoorFrame()
        {
            id=item.Id,
            doorpos=ExIVector2.ToV3(item.Position),
            doorwidth=item.Size.X,
            doorheight=item.Size.Y,
            sillheight=item.Distance,
            doortype=item.Type,
            doorangle=item.AngleRotate%2,
            doormirror=item.Mirror
        };
    }

    public static int GetWallCount()
    {
        int count = HousePlanHelper.AllWallSurfaces().Count;
        return count;
    }

    /// <summary>
    /// Reorders walls in place. It finds the wall whose position has the largest z (the first one
    /// wins on ties), sets the loop's direction from the sign of a cross product, and then rotates
    /// the list so that wall comes first. The list needs at least one wall.
    /// </summary>
    internal static void SortSides(List<Wall> walls)
    {
        float temp = -1000;
        int no = 0;
        Debug.Log(walls.Count + ",,," + walls[0].Id);
        for (int i = 0; i < walls.Count; i++)
        {
            var pos = ExWall.GetPos(walls[i]);
            // temp starts at -1000, so if every z is at or below it, no stays 0.
            if (pos.z > temp)
            {
                temp = pos.z;
                no = i;
            }
        }
        Vector3 inner = ExWall.GetPos(walls[no]);
        Vector3 outer = ExWall.GetPos(walls[(no + 1) % walls.Count]);
        // The y sign of the cross product of the next wall's position and the top wall's position
        // decides the direction; zero or negative reverses the list.
        Vector3 tempcross = Vector3.Cross(outer, inner);
        if (tempcross.y > 0)
        {
        }
        else
        {
            walls.Reverse();
            // Reversing moves index no to count - no - 1, e.g. 5 walls with the top at 3 put it at
            // 1.
            no = walls.Count - no - 1;
        }
        if (no != 0)
        {
            // Moving the tail from no onward to the front rotates the loop, e.g. [a, T, c, d, e]
            // becomes [T, c, d, e, a].
            List<Wall> temp1 = walls.GetRange(no, walls.Count - no);
            walls.RemoveRange(no, walls.Count - no);
            walls.InsertRange(0, temp1);
        }
    }

    /// <summary>
    /// Same ordering as the single-list overload, without the log line.
    /// </summary>
    internal static void SortSides(List<Wall> walls, List<Wall> wallface)
    {
        float temp = -1000;
        int no = 0;
        for (int i = 0; i < walls.Count; i++)
        {
            var pos = ExWall.GetPos(walls[i]);
            if (pos.z > temp)
            {
                temp = pos.z;
                no = i;
            }
        }
        Vector3 inner = ExWall.GetPos(walls[no]);
        Vector3 outer = ExWall.GetPos(walls[(no + 1) % walls.Count]);
        Vector3 tempcross = Vector3.Cross(outer, inner);
        if (tempcross.y > 0)
        {
        }
        else
        {
            walls.Reverse();
            no = walls.Count - no - 1;
        }
        if (no != 0)
        {
            List<Wall> temp1 = walls.GetRange(no, walls.Count - no);
            walls.RemoveRange(no, walls.Count - no);
            walls.InsertRange(0, temp1);
        }
    }

    /// <summary>
    /// Plan vertices are 2D, so y is moved into z and y is zeroed to put them on the floor plane
    /// before the centre is taken. A room matches when that centre is within 0.1 of center; the
    /// first match wins, and no match gives an empty string.
    /// </summary>
    internal static string GetRoomId(Vector3 center)
    {
        foreach (var item in CurPlan.Rooms)
        {
            Vector3[] verts = new Vector3[item.VertexIds.Count];
            for (int i = 0; i < verts.Length; i++)
            {
                verts[i] = (Vector3)CurPlan.GetVertexData(item.VertexIds[i]);
                verts[i].z = verts[i].y;
                verts[i].y = 0;
            }
            if ((center - Common.GetCenter(verts)).magnitude < 0.1f)
            {
                return item.Id;
            }
        }
        return string.Empty;
    }

    internal static Lanvafen.MelvoVio.Models.Room FindRoom(string name)
    {
        // Linear search by Id; returns null when no room has that Id.
        foreach (var item in CurPlan.Rooms)
        {
            if (item.Id == name)
                return item;
        }
        return null;
    }

    internal static Wall FindRoomWall(string roomid,string wallid)
    {
        // An unknown roomid makes FindRoom return null, and reading WallSurfaces then throws, so
        // roomid must name an existing room.
        foreach (var item in FindRoom(roomid).WallSurfaces)
        {
            if (item.Id == wallid)
                return item;
        }
        return null;
    }

    internal static Vector3 GetVector(string p)
    {
        return (Vector3)CurPlan.GetVertexData(p);
    }

    internal static List<Goods> GetRoomItems(string id)
    {
        return HousePlanHelper.DecorateList(id);
    }

    ////户型数据
    internal static void UpdateWallData()
    {
    }

    ///       <summary>
    /// 写一个灯光消息
    ///       </summary>
    ///       <param name="light"></param>
    internal static void WriteALightItem(Lighting light)
    {
        HousePlanHelper.WriteLighting(light);
    }

    internal static void DeleteALightItem(Lighting light)
    {
        HousePlanHelper.DeleteLighting(light.Id);
    }

    internal static Lighting GetLightData(string id)
    {
        return HousePlanHelper.GetLighting(id);
    }

    internal static string GetRoomidOfDoor(string doorid)
    {
        return DoorwayManager.Instance.DoorwayGetRoomId(doorid);
    }

    internal static void WriteAItem(Goods item)
    {
        HousePlanHelper.AddDecorateItem(item);
    }

    internal static void SaveItem(string id,Vector3 pos)
    {
    }

    internal static void SaveAItem(Goods item)
    {
        HousePlanHelper.UpdateDecorateItem(item);
    }

    internal static void DeleteAItem(string id)
    {
        HousePlanHelper.DeleteDecorateItem(id);
    }

    internal static Goods GetItem(string id)
    {
        return HousePlanHelper.GetDecorateItem( id);
    }

    /// <summary>
    /// 根据地址加载资源
    /// </summary>
    /// <param name="path">资源地址</param>
    internal static void LoadResByPath(string path, string planid, Func<UnityEngine.Object, string, bool> action)
    {
        // A path containing "Re:" loads from Resources after its first three characters are
        // dropped, e.g. "Re:Lamps/Desk" loads "Lamps/Desk", and the action runs at once with the
        // full path. Other paths load from an asset bundle under the configured bundle path
        // through AssetBundleManager's callback.
        if (path.Contains("Re:"))
        {
            action(Resources.Load(path.Substring(3, path.Length - 3)), path);
            return;
        }
        if (path == "local")
        {
            // "local" is replaced by the default path for that key, and the action then receives
            // the replaced path.
            path = DefaultDecorateData.GetDefaultPath("毛胚");
        }
        AssetBundleManager.LoadAsset<UnityEngine.Object>(ConfigHelper.WebConfig.BundlePath + path,
        planid,
        (itemobj) =>
        {
            action(itemobj, path);
        });
    }

    internal static Vector2 GetVertexData(string id)
    {
        return HousePlanHelper.Plan.GetVertexData(id);
    }

    internal static void UpdateVersion()
    {
        HousePlanHelper.UpdateVersion();
    }

    internal static void ErrorInfo(string info)
    {
        HTTPEvents.ErrorHandle(-1, info);
    }

    internal static void UpdateSamplePlan()
    {
        // Fetches the sample plan's info, then the plan itself by info.Id; nothing happens if
        // cursamplename is not an int or either request is not OK. With no room selected, the
        // whole plan's decoration is copied; otherwise decoration comes from the sample room with
        // the same name as the selected room.
        int planid;
        if (int.TryParse(cursamplename, out planid))
        {
            APIHelper.GetDesignWorkPlanInfo(planid, (info, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                    {
                        if (s == HTTPStatus.OK)
                        {
                            if (string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
                            {
                                HousePlanHelper.CopyPlanDecorate(plan);
                            }
                            else
                            {
                                string copyRoomName = HousePlanHelper.Plan.Rooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId).Name;
                                // A selected room named "未命名" reports UnSetName_To_Decorate and
                                // stops before anything is copied.
                                if (copyRoomName == "未命名")
                                {
                                    HTTPEvents.ErrorHandle(-1, InfoStr.UnSetName_To_Decorate);
                                    return;
                                }
                                string copyRoomID = string.Empty;
                                // If the sample plan has no room of that name, copyRoomID stays
                                // empty and is still passed to CopyRoomDecorate.
                                Lanvafen.MelvoVio.Models.Room r = plan.Rooms.Find(rm => rm.Name == copyRoomName);
                                if (r != null)
                                {
                                    copyRoomID = r.Id;
                                }
                                HousePlanHelper.CopyRoomDecorate(DecorateMenuModel.curSelectRoomId, copyRoomID, plan);
                            }
                        }
                    });
                }
            });
        }
    }

    internal static int GetPlanTime()
    {
        return HousePlanHelper.SunLight.Time;
    }

    internal static void RotateDoor(string doorwayid)
    {
        // Rotates the doorway first, then calls SetDoorway with the same id.
        HousePlanHelper.RotateDoorway(doorwayid);
        HousePlanHelper.SetDoorway(doorwayid);
    }

    internal static string GetWallfaceId(string id)
    {
        return HousePlanHelper.GetWallFaceId(id);
    }

    internal static Vector3 GetMaxAreaCenter(string roomid)
    {
        // Each wall becomes a BaseSide holding its endpoints on the floor plane, its length and
        // its angle; SetVec runs only after both vertices are set.
        List<Wall> inwalls = HousePlanHelper.GerWallLIst(roomid);
        List<BaseSide> sides = new List<BaseSide>();
        foreach (var item in inwalls)
        {
            BaseSide b = new BaseSide();
            b.vertex1 = ExIVector2.ToV3(item.StartVertex.Data);
            b.vertex2 = ExIVector2.ToV3(item.EndVertex.Data);
            b.SetVec();
            b.sidelength = ExWall.GetLength(item);
            b.sideangle = item.Angle;
            sides.Add(b);
        }
        // The PolygonWithRect instance is shared, so Init must come before GetMaxRect and the
        // centre is read afterwards; these three steps must stay together and in this order.
        ISingleton<PolygonWithRect>.Instance.Init(sides);
        ISingleton<PolygonWithRect>.Instance.GetMaxRect();
        Vector3 center = ISingleton<PolygonWithRect>.Instance.A._center;
        return center;
    }
}
