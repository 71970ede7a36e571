using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LitJson;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The open plan (switched by Load) and its work with the server and the local copy "houseplan"+id.
/// </summary>
public static class HousePlanHelper
{
    const string CurrentVersion = "2.0";

    static Dictionary<string, UndoRedo> undoRedos = new Dictionary<string, UndoRedo>();

    public static HousePlan Plan { get; private set; }

    public static HousePlanInfo PlanInfo { get; private set; }

    public static SunLight SunLight { get { return Plan.SunLight; } }

    /// <summary>
    /// Plans saved before versions were kept read as 1.
    /// </summary>
    public static float Version { get { return ParseVersion(Plan.Version); } }

    public static float FloorHeight { get { return Plan.FloorHeight; } set { Plan.FloorHeight = value; } }

    public static bool OldWall { get { return Plan.OldWall; } }

    /// <summary>
    /// The open plan's root under GlobalValue.PlanRoot (made by DataController.CheckInit).
    /// </summary>
    public static Transform PlanRoot { get { return GlobalValue.PlanRoot.Find(PlanInfo.Id); } }

    /// <summary>
    /// The 2D edit history of the open plan; each plan keeps its own.
    /// </summary>
    public static UndoRedo UndoRedo
    {
        get
        {
            UndoRedo undoRedo;
            if (!undoRedos.TryGetValue(PlanInfo.Id, out undoRedo))
            {
                undoRedo = new UndoRedo();
                undoRedos[PlanInfo.Id] = undoRedo;
            }
            return undoRedo;
        }
    }

    #region 方案

    public static void Create()
    {
        string id = Guid.NewGuid().ToString();
        HousePlanInfo info = new HousePlanInfo { Id = id, Name = "未命名", CreateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss") };
        Create(info, new HousePlan { Id = id, Version = CurrentVersion, FloorHeight = GlobalValue.wallHeight });
    }

    /// <summary>
    /// Ties info and plan to one id (the info's, else the plan's, else a new one) and opens them with a
    /// fresh history.
    /// </summary>
    public static void Create(HousePlanInfo info, HousePlan plan)
    {
        if (string.IsNullOrEmpty(info.Id))
        {
            info.Id = string.IsNullOrEmpty(plan.Id) ? Guid.NewGuid().ToString() : plan.Id;
        }
        plan.Id = info.Id;
        Load(info, plan);
        UndoRedo.Clear();
    }

    /// <summary>
    /// The sample room opens as a new plan of its own.
    /// </summary>
    public static void CreateSampleRoom(HousePlan plan)
    {
        plan.Id = Guid.NewGuid().ToString();
        Create(new HousePlanInfo { Name = "样板间" }, plan);
    }

    public static void Load(HousePlanInfo info, HousePlan plan)
    {
        if (plan.Vertexs == null) plan.Vertexs = new List<Vertex>();
        if (plan.Walls == null) plan.Walls = new List<Wall>();
        if (plan.Rooms == null) plan.Rooms = new List<Lanvafen.MelvoVio.Models.Room>();
        if (plan.Doorways == null) plan.Doorways = new List<Doorway>();
        if (plan.DecorateList == null) plan.DecorateList = new List<Goods>();
        if (plan.Lights == null) plan.Lights = new List<Lighting>();
        if (plan.SunLight == null) plan.SunLight = new SunLight { Time = 9, Position = new IVector2(1, 0) };
        PlanInfo = info;
        Plan = plan;
    }

    public static void Load2DData()
    {
        Singleton<DataController>.Instance.Load2D();
    }

    public static void UpdateVersion()
    {
        Plan.Version = CurrentVersion;
    }

    /// <summary>
    /// Opens the plan of info: the local copy unless the server holds a newer one (it answers null
    /// while the local flag is current).
    /// </summary>
    public static void Sync(HousePlanInfo info, Action done)
    {
        HousePlan local = StorageHelper.Read<HousePlan>("houseplan" + info.Id);
        APIHelper.DoWaiting();
        APIHelper.GetHousePlan(info.Id, local.Flag, 1, (plan, status) =>
        {
            if (status != HTTPStatus.OK)
            {
                return;
            }
            if (plan != null)
            {
                local = plan;
                StorageHelper.Save(local, "houseplan" + info.Id);
            }
            Create(info, local);
            done();
        });
    }

    /// <summary>
    /// Uploads the plan under a new flag, then its info; done(true) once both are stored.
    /// </summary>
    public static void Submit(Action<bool> done)
    {
        HousePlan plan = Plan;
        HousePlanInfo info = PlanInfo;
        int[] layout = GetHouseLayout();
        plan.Flag = Guid.NewGuid().ToString("N");
        APIHelper.DoWaiting();
        APIHelper.SubmitHousePlan(plan.Id, plan.Flag, ToBytes(plan), (r, s) =>
        {
            if (s != HTTPStatus.OK)
            {
                done(false);
                return;
            }
            StorageHelper.Save(plan, "houseplan" + plan.Id);
            APIHelper.ModifyHousePlan(info.Id, info.CityId, info.Name, info.EstateId, info.EstateName, info.HouseLayoutId, info.HouseLayoutName,
                info.InnerArea.ToString(CultureInfo.InvariantCulture), info.StyleId, info.Picture, info.Scale.ToString(CultureInfo.InvariantCulture),
                info.Description, layout[0], layout[1], layout[2], layout[3], info.AccessLevel, info.Cost, null, info.Tag, (e, status) =>
                {
                    if (status == HTTPStatus.OK)
                    {
                        plan.Changed = false;
                    }
                    done(status == HTTPStatus.OK);
                });
        });
    }

    /// <summary>
    /// Stores the drawing as the user's own house layout of the plan's estate.
    /// </summary>
    public static void ModifyPersonalHouseLayout()
    {
        HousePlanInfo info = PlanInfo;
        int[] layout = GetHouseLayout();
        APIHelper.DoWaiting();
        APIHelper.ModifyPersonalHouseLayout(info.HouseLayoutId, info.EstateId, info.HouseLayoutName, info.Picture, null, null, info.UnitPlan, null, null,
            InnerArea().ToString(CultureInfo.InvariantCulture), layout[0], layout[1], layout[2], layout[3], info.Scale.ToString(CultureInfo.InvariantCulture),
            ToBytes(Plan), (e, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    HTTPEvents.InfoTipsHandle("保存成功！");
                }
            });
    }

    #endregion

    #region 户型

    /// <summary>
    /// The summed floor area of the rooms, to two decimals.
    /// </summary>
    public static float InnerArea()
    {
        float area = 0;
        foreach (Lanvafen.MelvoVio.Models.Room room in Plan.Rooms)
        {
            float twice = 0;
            for (int i = 0, count = room.VertexIds.Count; i < count; i++)
            {
                Vector2 a = Plan.GetVertexData(room.VertexIds[i]);
                Vector2 b = Plan.GetVertexData(room.VertexIds[(i + 1) % count]);
                twice += a.x * b.y - b.x * a.y;
            }
            area += Mathf.Abs(twice) / 2;
        }
        return Mathf.Round(area * 100) / 100;
    }

    /// <summary>
    /// Counts {rooms, halls, bathrooms, kitchens} by room name.
    /// </summary>
    public static int[] GetHouseLayout()
    {
        int[] layout = new int[4];
        foreach (Lanvafen.MelvoVio.Models.Room room in Plan.Rooms)
        {
            string name = room.Name ?? string.Empty;
            if (name.Contains("厨")) layout[3]++;
            else if (name.Contains("卫")) layout[2]++;
            else if (name.Contains("厅")) layout[1]++;
            else if (name.Contains("卧") || name.Contains("房")) layout[0]++;
        }
        return layout;
    }

    /// <summary>
    /// Every room's wall faces, each once (a wall between two rooms is in both).
    /// </summary>
    public static List<Wall> AllWallSurfaces()
    {
        List<Wall> walls = new List<Wall>();
        foreach (Lanvafen.MelvoVio.Models.Room room in Plan.Rooms)
        {
            foreach (Wall wall in room.WallSurfaces)
            {
                if (!walls.Exists(w => w.Id == wall.Id)) walls.Add(wall);
            }
        }
        return walls;
    }

    public static List<Wall> GerWallLIst(string roomId)
    {
        return Plan.Rooms.Find(m => m.Id == roomId).WallSurfaces;
    }

    /// <summary>
    /// A wall's face id; an id that names no wall is already a face id.
    /// </summary>
    public static string GetWallFaceId(string wallId)
    {
        Wall wall = Plan.Walls.Find(w => w.Id == wallId);
        return wall == null || string.IsNullOrEmpty(wall.WallFaceId) ? wallId : wall.WallFaceId;
    }

    /// <summary>
    /// Turns a wall face round by swapping its ends; its wall stays as it is.
    /// </summary>
    public static void ReverseWallFace(string wallId)
    {
        Wall face = Singleton<WallManager>.Instance.wallSurfaces[PlanInfo.Id][wallId].Model;
        string id = face.StartId;
        face.StartId = face.EndId;
        face.EndId = id;
        Vertex vertex = face.StartVertex;
        face.StartVertex = face.EndVertex;
        face.EndVertex = vertex;
        Plan.Changed = true;
    }

    public static void RotateDoorway(string id)
    {
        Doorway doorway = Plan.Doorways.Find(d => d.Id == id);
        doorway.AngleRotate = (doorway.AngleRotate + 1) % 4;
        Plan.Changed = true;
    }

    /// <summary>
    /// The 2D widget follows its doorway.
    /// </summary>
    public static void SetDoorway(string id)
    {
        DoorwayController doorway;
        if (Singleton<DoorwayManager>.Instance.doorways[PlanInfo.Id].TryGetValue(id, out doorway))
        {
            doorway.Refresh();
        }
    }

    #endregion

    #region 装饰

    public static List<Goods> DecorateList(this string roomId)
    {
        return Plan.DecorateList.FindAll(m => m.RoomId == roomId);
    }

    public static void AddDecorateItem(Goods item)
    {
        Plan.DecorateList.Add(item);
        Plan.Changed = true;
    }

    /// <summary>
    /// Replaces the stored item of the same id; material edits stay when the new record has none.
    /// </summary>
    public static void UpdateDecorateItem(Goods item)
    {
        int index = Plan.DecorateList.FindIndex(m => m.Id == item.Id);
        if (index < 0)
        {
            Plan.DecorateList.Add(item);
        }
        else
        {
            if (item.Materials == null) item.Materials = Plan.DecorateList[index].Materials;
            Plan.DecorateList[index] = item;
        }
        Plan.Changed = true;
    }

    public static void DeleteDecorateItem(string id)
    {
        Plan.DecorateList.Remove(GetDecorateItem(id));
        Plan.Changed = true;
    }

    public static Goods GetDecorateItem(string id)
    {
        return Plan.DecorateList.Find(m => m.Id == id);
    }

    /// <summary>
    /// Every room takes the decoration of the room of the same name in src.
    /// </summary>
    public static void CopyPlanDecorate(HousePlan src)
    {
        foreach (Lanvafen.MelvoVio.Models.Room room in Plan.Rooms)
        {
            Lanvafen.MelvoVio.Models.Room srcRoom = src.Rooms.Find(m => m.Name == room.Name);
            if (srcRoom != null)
            {
                CopyRoomDecorate(room.Id, srcRoom.Id, src);
            }
        }
    }

    /// <summary>
    /// Replaces the target room's decoration by copies of the source room's (none for an unknown
    /// source) and has the 3D room laid out again. With no target, the room named as the source is.
    /// </summary>
    public static void CopyRoomDecorate(string targetRoomId, string srcRoomId, HousePlan src)
    {
        Lanvafen.MelvoVio.Models.Room srcRoom = src.Rooms.Find(m => m.Id == srcRoomId);
        if (string.IsNullOrEmpty(targetRoomId))
        {
            Lanvafen.MelvoVio.Models.Room same = srcRoom == null ? null : Plan.Rooms.Find(m => m.Name == srcRoom.Name);
            if (same == null)
            {
                return;
            }
            targetRoomId = same.Id;
        }
        List<Goods> copies = srcRoom == null ? new List<Goods>() : src.DecorateList.FindAll(m => m.RoomId == srcRoomId);
        Lanvafen.MelvoVio.Models.Room target = Plan.Rooms.Find(m => m.Id == targetRoomId);
        Plan.DecorateList.RemoveAll(m => m.RoomId == targetRoomId);
        foreach (Goods goods in copies)
        {
            Goods copy = Helper.Clone(goods);
            copy.Id = Common.SetID();
            copy.RoomId = targetRoomId;
            // The room's own floor and ceiling ("floor_<room>", "ceiling_<room>") become the target's.
            foreach (string prefix in new[] { string.Empty, "floor_", "ceiling_" })
            {
                if (copy.AttachId == prefix + srcRoomId) copy.AttachId = prefix + targetRoomId;
            }
            // A face of the source room's i-th wall (from its i-th corner) becomes the target room's i-th, round as many
            // as it has; its side in the room is bk when it runs as the room's corners do (WallManager.Sync), else fr.
            int i = (srcRoom.WallSurfaces ?? new List<Wall>()).FindIndex(w => w.Id == copy.AttachId);
            if (i >= 0)
            {
                i %= target.WallSurfaces.Count;
                copy.AttachId = target.WallSurfaces[i].Id;
                if (copy.Param == "FR" || copy.Param == "BK") copy.Param = target.WallSurfaces[i].StartId == target.VertexIds[i] ? "BK" : "FR";
            }
            // A lamp's light, stored under the lamp's id, goes with it.
            Lighting light = src.Lights.Find(l => l.Id == goods.Id);
            if (light != null)
            {
                light = light.Clone();
                light.Id = copy.Id;
                WriteLighting(light);
            }
            Plan.DecorateList.Add(copy);
        }
        Plan.Changed = true;

        float version = ParseVersion(src.Version);
        Vector2 size = srcRoom == null ? Vector2.zero : src.RoomSize(targetRoomId, srcRoomId, version);
        EventDispatcher.TriggerEvent(MyEventType.LoadDecorate, targetRoomId, version, size);
    }

    #endregion

    #region 灯光

    /// <summary>
    /// Adds the light or replaces the stored one of the same id.
    /// </summary>
    public static void WriteLighting(Lighting light)
    {
        int index = Plan.Lights.FindIndex(l => l.Id == light.Id);
        if (index < 0) Plan.Lights.Add(light);
        else Plan.Lights[index] = light;
        Plan.Changed = true;
    }

    public static void DeleteLighting(string id)
    {
        Plan.Lights.RemoveAll(l => l.Id == id);
        Plan.Changed = true;
    }

    public static Lighting GetLighting(string id)
    {
        return Plan.Lights.Find(l => l.Id == id);
    }

    #endregion

    #region 装修清单

    /// <summary>
    /// Saves the plan's bill file into directory.
    /// </summary>
    public static void DownloadDecoList(string planId, string directory)
    {
        APIHelper.DoWaiting();
        APIHelper.DownloadDecoList(planId, (file, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(Download(file, directory));
            }
        });
    }

    static IEnumerator Download(DecoListFile file, string directory)
    {
        WWW www = new WWW(file.Link);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            IOHandle.Save(www.bytes, Path.Combine(directory, IOHandle.GetValidFilename(file.Name)));
            HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
        }
        else
        {
            HTTPEvents.ErrorHandle(-1, www.error);
        }
        www.Dispose();
    }

    public static void SubmitDecoList(string planId, DecoList list, Action<Empty, HTTPStatus> callback)
    {
        APIHelper.DoWaiting();
        APIHelper.SubmitDecoList(planId, ToBytes(list), callback);
    }

    #endregion

    static float ParseVersion(string version)
    {
        float value;
        return float.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 1f;
    }

    static byte[] ToBytes(object obj)
    {
        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(obj));
    }
}
