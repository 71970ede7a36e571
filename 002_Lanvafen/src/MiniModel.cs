/*
 * Backs the mini-map menu: static helpers work out where the plan and camera views should centre,
 * and instance methods answer each menu button. Calcule bounds the plan's vertices and, when
 * GlobalValue.JZ is set, asks GetRoomCenter for a spot in the chosen room that is clear of tall
 * floor goods. GetRoomCenter measures those goods' renderers, and GetPositionR scores cells of the
 * room's rectangle to pick that spot. The button handlers check the camera view or draw state,
 * then open UI, capture images, upload a panorama or raise events. Copy and paste share the
 * copyPlan and copyRoomId fields, so CopyDecorate must run before PasteDecorate does anything.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.VR;
using Object = UnityEngine.Object;

/// <summary>
/// 小地图模型
/// </summary>
public class MiniModel
{
    public static float navCameraOffset = 1f;

    /// <summary>
    /// 计算相机参数: the layout centre and size cover every plan vertex; the roaming view stands on
    /// a free point of the selected room (else the first room) and looks at that room's middle.
    /// </summary>
    public static void Calcule(ref Vector3 layoutCenter, ref Vector3 wanderCenter, ref Vector3 roomCenter, ref Vector2 layoutSize)
    {
        HousePlan plan = HousePlanHelper.Plan;
        if (plan.Vertexs == null || plan.Vertexs.Count == 0) return;
        // Returns early with the ref arguments untouched when the plan has no vertices; the bounds
        // start from the first vertex, so no sentinel values are needed.
        Vector2 min = plan.Vertexs[0].Data, max = min;
        foreach (Vertex v in plan.Vertexs)
        {
            min = new Vector2(Mathf.Min(min.x, v.Data.X), Mathf.Min(min.y, v.Data.Y));
            max = new Vector2(Mathf.Max(max.x, v.Data.X), Mathf.Max(max.y, v.Data.Y));
        }
        // Example: vertices at (0,0), (6,0) and (6,4) give min (0,0) and max (6,4), so layoutSize
        // is (6,4) and layoutCenter is (3,0,2); plan Y becomes world Z.
        layoutSize = max - min;
        layoutCenter = new Vector3((min.x + max.x) / 2, 0, (min.y + max.y) / 2);
        // Both room values default to the layout centre, so they are still set when no room is
        // found below.
        roomCenter = wanderCenter = layoutCenter;

        Lanvafen.MelvoVio.Models.Room room = plan.Rooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId);
        // With nothing selected or an id that matches no room, the first room stands in; a plan
        // with no rooms keeps the layout centre.
        if (room == null && plan.Rooms.Count > 0) room = plan.Rooms[0];
        if (room == null) return;
        roomCenter = room.MidVert.ToV3();
        // GetRoomCenter answers initVec2 when the room holds no obstacle or is not built in 3D yet.
        Vector2 free = GlobalValue.JZ ? GetRoomCenter(room.Id) : GlobalValue.initVec2;
        // initVec2 serves as the no-result marker, so any spot equal to it falls back to the
        // room's middle.
        wanderCenter = free == GlobalValue.initVec2 ? roomCenter : new Vector3(free.x, 0, free.y);
    }

    #region 获得房间内可摆放的矩型

    /// <summary>
    /// Last free cell chosen by GetPositionR and every obstacle-free cell found in that pass; both
    /// are overwritten on each search that finds free cells.
    /// </summary>
    public static Rectangle positionR;
    public static Rectangle[] debugboundG;

    /// <summary>
    /// Returns the centre of a free cell in the room's plan rectangle, or initVec2 whenever the
    /// scene objects it needs are missing or no qualifying goods exist.
    /// </summary>
    public static Vector2 GetRoomCenter(string roomId)
    {
        Transform roomT = null;
        // Looks up Rooms/roomId under GlobalValue.JZ; Calcule checks that JZ is set before
        // calling.
        var roomsT = GlobalValue.JZ.Find("Rooms");
        if (roomsT)
        {
            roomT = roomsT.Find(roomId);
        }
        if (!roomT)
        {
            Debug.Log("error");
            return GlobalValue.initVec2;
        }
        List<Renderer> renders = new List<Renderer>();
        List<Goods> goodsList = roomId.DecorateList();
        foreach (Goods good in goodsList)
        {
            // Only goods with Layer 10, ResType 11 and Size.Z above 1 count as obstacles; the rest
            // are ignored.
            if (good.Layer == 10 && good.ResType == 11 && good.Size.Z > 1)
            {
                var goodT = roomT.Find(good.Id);
                // A single qualifying good with no scene object or no renderer aborts the whole
                // search rather than skipping that good.
                if (goodT == null)
                {
                    return GlobalValue.initVec2;
                }

                var goodR = goodT.GetComponent<Renderer>();
                if (goodR == null)
                {
                    return GlobalValue.initVec2;
                }
                renders.Add(goodR);
            }
        }
        Renderer[] rs = renders.ToArray();
        // With no obstacles at all the method also gives up, and Calcule uses the room's middle
        // instead.
        if (rs == null || rs.Length == 0) return GlobalValue.initVec2;

        List<Rectangle> list = new List<Rectangle>();
        for (int i = 0; i < rs.Length; i++)
        {
            Bounds b = rs[i].bounds;
            // Bounds extents are half sizes, so doubling them gives the full footprint; world X
            // and Z map onto the plan's X and Y.
            Rectangle r = new Rectangle(b.extents.x * 2, b.extents.z * 2, new Vector2(b.center.x, b.center.z));
            list.Add(r);
        }

        Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find(m => m.Id == roomId);
        // The search area is the room's rectangle from its size and mid vertex; the polygon built
        // next trims cells that fall outside an irregular room.
        Rectangle src = new Rectangle(room.Size.X, room.Size.Y, room.MidVert);
        Vector2[] polygon = new Vector2[room.VertexIds.Count];
        for (int i = 0; i < polygon.Length; i++)
        {
            polygon[i] = HousePlanHelper.Plan.GetVertexData(room.VertexIds[i]);
        }

        // Splits with a count of 10; the chosen rectangle is kept in positionR.
        positionR = GetPositionR(polygon, list, src, 10);
        return positionR.center;
    }

    /// <summary>
    /// Among cells of src that sit inside the polygon and touch no obstacle, picks the one with the
    /// most free diagonal neighbours; if no cell qualifies it returns a zero-size rectangle centred
    /// on initVec2.
    /// </summary>
    private static Rectangle GetPositionR(Vector2[] polygon, List<Rectangle> rectangle, Rectangle src,int spiltNum)
    {
        Rectangle res = new Rectangle(0, 0, GlobalValue.initVec2);
        Rectangle[] rects = Rectangle.Spilt(src, spiltNum);
        List<Rectangle> goodRs = new List<Rectangle>();
        for (int i = 0; i < rects.Length; i++)
        {
            // A cell counts as inside when its centre is in the polygon, so a cell may still
            // overhang a wall.
            if (!MyMathf.PointInPolygon(rects[i].center, polygon)) continue;

            int count = 0;
            // One overlapping obstacle is enough to reject the cell, hence the break after the
            // first hit.
            for (int j = 0; j < rectangle.Count; j++)
            {
                if (rects[i].intersection(rectangle[j]))
                {
                    count++;
                    break;
                }
            }
            if (count == 0)
            {
                goodRs.Add(rects[i]);
            }
        }

        if (goodRs.Count > 0)
        {
            debugboundG = goodRs.ToArray();
            int result = 0;
            int qua = 0;
            for (int i = 0; i < goodRs.Count; i++)
            {
                Rectangle pr = goodRs[i];
                // The four points are offset diagonally by the cell's width and height; each is
                // matched below against the centre of another free cell.
                Vector2[] bound =
                {
                    new Vector2(pr.center.x - pr.width, pr.center.y + pr.height),
                    new Vector2(pr.center.x + pr.width, pr.center.y + pr.height),
                    new Vector2(pr.center.x - pr.width, pr.center.y - pr.height),
                    new Vector2(pr.center.x + pr.width, pr.center.y - pr.height)
                };
                int qualificationCount = 0;
                for (int j = 0; j < bound.Length; j++)
                {
                    // Vector2 equality in Unity is approximate, so small float error in cell
                    // centres still matches.
                    var rp = goodRs.Find(r => r.center == bound[j]);
                    if (rp != null)
                    {
                        qualificationCount++;
                    }
                }

                // The strict comparison keeps the earliest cell on ties; if no cell has any free
                // neighbour, qua stays 0 and the first free cell is used.
                if (qua < qualificationCount)
                {
                    qua = qualificationCount;
                    result = i;
                }

                //确定4个辅助点都在房间内,优先取该区间
                if (qua == 4)
                {
                    break;
                }
            }
            res = goodRs[result];
        }
        return res;
    }

    #endregion


    #region 小地图中按钮事件


    /// <summary>
    /// 小地图 -> 进入VR
    /// </summary>
    public void EnterVR()
    {
        // An empty loaded device name means Unity has no VR device active, so the VR view is not
        // opened.
        if (string.IsNullOrEmpty(VRSettings.loadedDeviceName))
        {
            HTTPEvents.ErrorHandle(-1, "没有检测到VR设备！");
            return;
        }

        // VR is only offered from the decorating views; the goods and layout views are refused
        // with a message.
        if (CameraControl.Instance.CurrentView == CameraView.GoodsView || CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            HTTPEvents.ErrorHandle(-1, "请先进入装修视图！");
            return;
        }
        GUIManager.Load("UI/Prefabs/Control/CameraControl", CameraView.VRView);
        // runInBackground lets the application keep updating while its window is not focused.
        Application.runInBackground = true;
    }

    /// <summary>
    /// 小地图 -> 筛选
    /// </summary>
    public void OpenFilterDialog()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.FilterView);
    }

    //方案截图 
    public void CaptureCamera()
    {
        // Ignored while a line is being drawn.
        if (LineDraw.State != DrawState.none) return;
        string roomId = string.Empty;
        // The top-view name and empty room id are kept unless the roaming camera is found inside a
        // room.
        string roomName = "俯视图";
        //漫游模式下截图, 要获取当前房间
        if (CameraControl.Instance.CurrentView == CameraView.RoamingView)
        {
            Vector3 camPos = Camera.main.transform.position;
            List<RoomController> controllers = new List<RoomController>();
            foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                controllers.Add(item.Value);
            }

            // The first room whose outline contains the camera's XZ position wins.
            for (int i = 0; i < controllers.Count; i++)
            {
                if (controllers[i].PointInRoom(new Vector2(camPos.x, camPos.z)))
                {
                    roomId = controllers[i].Model.Id;
                    roomName = controllers[i].RoomName;
                    break;
                }
            }
        }
        EffectPicture picture = new EffectPicture() { RoomId = roomId, Name = roomName };
        HighlightingEffect highLight = Camera.main.GetComponent<HighlightingEffect>();
        // The highlight effect's prior state is saved and the effect switched off for the shot,
        // then restored after it if the component exists.
        bool highEnable = false;
        if (highLight)
        {
            highEnable = highLight.enabled;
            highLight.enabled = false;
        }
        // The grid is hidden before rendering; the private CaptureCamera overload turns it back on
        // after reading the pixels.
        GlobalValue.ToggleGrid(false);
        // The capture is always 1920 by 1080, whatever the screen size, and goes to the capture
        // editor together with the picture record.
        Singleton<UIManager>.Instance.ShowUI(UIType.CaptureEditorView, null, CaptureCamera(Camera.main, new Rect(0, 0, 1920, 1080)), picture);
        if (highLight)
        {
            highLight.enabled = highEnable;
        }
    }

    /// <summary>
    /// Renders the camera once into a temporary render texture and copies it into a new RGB24
    /// texture that the caller owns.
    /// </summary>
    private Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
        camera.targetTexture = rt;
        camera.Render();
        // ReadPixels reads from RenderTexture.active, so the render texture must be made active
        // before the read.
        RenderTexture.active = rt;
        Texture2D t = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        t.ReadPixels(rect, 0, 0);
        t.Apply();
        // The camera target and the active texture are both cleared before the render texture is
        // destroyed, so the camera draws to the screen again.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(rt);
        GlobalValue.ToggleGrid(true);

        return t;
    }

    /// <summary>
    /// 全景图生成按钮事件
    /// </summary>
    public void CapturePanorama()
    {
        // Panoramas are taken from the roaming camera position only.
        if (CameraControl.Instance.CurrentView != CameraView.RoamingView)
        {
            HTTPEvents.ErrorHandle(-1, "请先进入漫游模式并选择一合适位置再开始生成！");
            return;
        }

        string roomId = string.Empty;
        string roomName = string.Empty;
        Vector3 camPos = Camera.main.transform.position;
        List<RoomController> controllers = new List<RoomController>();
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            controllers.Add(item.Value);
        }

        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i].PointInRoom(new Vector2(camPos.x, camPos.z)))
            {
                roomId = controllers[i].Model.Id;
                roomName = controllers[i].RoomName;
                break;
            }
        }

        // Each cube face is 1024 pixels square.
        int size = 1024;
        Dictionary<string, string> faceMapping = new Dictionary<string, string>();
        // CubemapFace names are mapped to face labels; the enum runs PositiveX, NegativeX,
        // PositiveY, NegativeY, PositiveZ, NegativeZ, so texture i gets the label for face i, e.g.
        // texture 0 is named left.
        faceMapping["NegativeX"] = "right";
        faceMapping["PositiveX"] = "left";
        faceMapping["NegativeY"] = "up";
        faceMapping["PositiveY"] = "down";
        faceMapping["NegativeZ"] = "front";
        faceMapping["PositiveZ"] = "back";
        Texture2D[] textures = new Texture2D[6];
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i] = new Texture2D(size, size, TextureFormat.RGB24, false);
            textures[i].name = faceMapping[((CubemapFace)i).ToString()];
        }

        PostProcessingProfile profile = Resources.Load<PostProcessingProfile>("PostProcessingProfile");
        HighlightingEffect camHighLight = Camera.main.GetComponent<HighlightingEffect>();
        bool highEnable = false;
        // The profile's flags are saved so the cubemap render runs with screen-space reflection on
        // and ambient occlusion off; they are restored right after RenderToCubemap.
        bool ambientOcclusion = profile.ambientOcclusion.enabled;
        bool screenSpaceReflection = profile.screenSpaceReflection.enabled;
        if (!screenSpaceReflection)
        {
            profile.screenSpaceReflection.enabled = true;
        }
        if (ambientOcclusion)
        {
            profile.ambientOcclusion.enabled = false;
        }
        if (camHighLight)
        {
            highEnable = camHighLight.enabled;
            camHighLight.enabled = false;
        }

        // RenderToCubemap renders all six faces from the main camera's position.
        Cubemap cubemap = new Cubemap(size, TextureFormat.RGB24, false);
        Camera.main.RenderToCubemap(cubemap);
        profile.ambientOcclusion.enabled = ambientOcclusion;
        profile.screenSpaceReflection.enabled = screenSpaceReflection;
        byte[][] data = new byte[6][];
        for (int i = 0; i < 6; i++)
        {
            textures[i].SetPixels(cubemap.GetPixels((CubemapFace)i));
            // Each face is encoded to JPG and its texture then destroyed; data keeps the enum
            // order, so the upload receives the faces PositiveX through NegativeZ.
            data[i] = textures[i].EncodeToJPG();
            UnityEngine.Object.Destroy(textures[i]);
        }

        Object.Destroy(cubemap);
        APIHelper.DoWaiting();

        // Besides the six faces, the request carries the plan and room ids, the camera position
        // and rotation as strings, and a 1920 by 1080 JPG at quality 90 captured while
        // highlighting is still off.
        APIHelper.UploadPanoramaPicture(data[0], data[1], data[2], data[3], data[4], data[5], HousePlanHelper.Plan.Id, roomId, roomName, string.Empty, Camera.main.transform.position.ToString(), Camera.main.transform.eulerAngles.ToString(), CaptureCamera(Camera.main, new Rect(0, 0, 1920, 1080)).EncodeToJPG(90),
        delegate (PanoramaPicture result, HTTPStatus status)
        {
            // Only a successful upload opens the tips view; other statuses show nothing here.
            if (status == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.PanoramaTipsView, null, result);
            }
        });
        // Highlighting is restored as soon as the request is issued, not when the callback runs.
        if (camHighLight)
        {
            camHighLight.enabled = highEnable;
        }
    }

    /// <summary>
    /// 小地图 -> 环境
    /// </summary>
    public void Environment()
    {
        GUIManager.Load("UI/Prefabs/Control/EffectsControl");
    }


    /// <summary>
    /// 打开灯管理开关
    /// </summary>
    public void OpenLightingWindow()
    {
        // With no rooms the lighting window is not opened and an error message is shown.
        if (HousePlanHelper.Plan.Rooms.Count == 0) { HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_OpenLightWindow); return; }
        GUIManager.Load("UI/Prefabs/Control/LightingShowView");
    }

    /// <summary>
    /// 小地图 -> 退出
    /// </summary>
    public void Quit()
    {
        GlobalFunc.QuitApplication(false);
    }

    /// <summary>
    /// 小地图 -> 清单
    /// </summary>
    public void DecorateList()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorationListView, null, HousePlanHelper.PlanInfo);
    }

    /// <summary>
    /// Clipboard for copy and paste: copyPlan and copyRoomId come from CopyDecorate, and the target
    /// pair from the selection at paste time; an empty copyRoomId means the whole plan was copied.
    /// </summary>
    private HousePlan targetPlan;
    private string targetRoomId;
    private HousePlan copyPlan;
    private string copyRoomId;

    /// <summary>
    /// 小地图 -> 粘贴
    /// </summary>
    public void PasteDecorate()
    {
        // Nothing can be pasted until CopyDecorate has run.
        if (copyPlan == null) { HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CopyDecorate); return; }

        //记录被操作的户型
        targetPlan = HousePlanHelper.Plan;
        targetRoomId = DecorateMenuModel.curSelectRoomId;

        if (!string.IsNullOrEmpty(targetRoomId))//目标房间不为空
        {
            if (!string.IsNullOrEmpty(copyRoomId))
            {
                // Pasting a room onto itself returns at once and keeps the clipboard.
                if (targetRoomId == copyRoomId)
                {
                    return;
                }
                Lanvafen.MelvoVio.Models.Room copyR = copyPlan.Rooms.Find(m => m.Id == copyRoomId);
                if (copyR != null)//存在目标房间ID
                {
                    //复制房间操作
                    HousePlanHelper.CopyRoomDecorate(targetRoomId, copyRoomId, copyPlan);
                }
                else
                {
                    // The copied room id matches no room in the copied plan; the clipboard is
                    // still cleared below.
                    HTTPEvents.ErrorHandle(-1, InfoStr.Decorate_Source_Missing);
                }
            }
            else
            {
                // With a whole plan copied and one room selected, the source is the room in
                // copyPlan whose name matches the target room's; with no match nothing is pasted.
                string targetRoomName = targetPlan.Rooms.Find(m => m.Id == targetRoomId).Name;
                Lanvafen.MelvoVio.Models.Room copyR = copyPlan.Rooms.Find(m => m.Name == targetRoomName);
                if (copyR != null)//按照名称一致复制
                {
                    HousePlanHelper.CopyRoomDecorate(targetRoomId, copyR.Id, copyPlan);
                }
            }
        }
        else if (!string.IsNullOrEmpty(copyRoomId))
        {
            // A copied room with no selected target still goes to CopyRoomDecorate, passing the
            // empty target id.
            Lanvafen.MelvoVio.Models.Room copyR = copyPlan.Rooms.Find(m => m.Id == copyRoomId);
            if (copyR != null)//存在目标房间ID
            {
                //复制房间操作
                HousePlanHelper.CopyRoomDecorate(targetRoomId, copyRoomId, copyPlan);
            }
        }
        else//目标房间为空
        {
            // Pasting a whole plan onto itself is skipped and keeps the clipboard.
            if (targetPlan.Id == copyPlan.Id)
            {
                return;
            }
            //整套复制操作
            HousePlanHelper.CopyPlanDecorate(copyPlan);
        }
        // Every path that reaches here clears the clipboard, so each copy can be pasted once.
        targetPlan = copyPlan = null;
        targetRoomId = copyRoomId = string.Empty;
    }

    /// <summary>
    /// 小地图 -> 复制
    /// </summary>
    public void CopyDecorate()
    {
        // Stores the current plan and the selected room; an empty room id marks the whole plan for
        // PasteDecorate.
        copyPlan = HousePlanHelper.Plan;
        copyRoomId = DecorateMenuModel.curSelectRoomId;
    }

    /// <summary>
    /// 小地图 -> 一键装修
    /// </summary>
    public void OneKeyDecorate()
    {
        // MiniModel is a plain class, so the coroutine runs on the MiniMonoBehaviour singleton.
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldOneKeyDecorate());
    }

    IEnumerator YieldOneKeyDecorate()
    {
        // An open goods view is destroyed first, with a 0.3 second wait before the decorate menu
        // at index 0 is opened.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateGoodsView))
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.DecorateGoodsView);
            yield return new WaitForSeconds(0.3f);
        }
       ((Singleton<UIManager>.Instance.GetController(UIType.MainView)) as MainController).GetDecorateMenu(0);
    }

    /// <summary>
    /// 小地图 -> 方案另存
    /// </summary>
    public void PlanSaveAs()
    {
        // Runs on the dialog's save button; the typed name is read from the dialog input both here
        // and again inside SaveAs.
        UnityEngine.Events.UnityAction action = delegate ()
         {
             string plan_name = MessageBoxView.Instance.input.TextContent;
             if (string.IsNullOrEmpty(plan_name)) { HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PlanName); return; }
             SaveAs();

             //保存菜单跳转
             MenuBar view =GUIManager.Get("UI/Prefabs/Control/MenuBar") as MenuBar;
             view.PlanBehaviourHandle(PlanBehaviour.Save, 1);
         };
        // The default name is the current plan name followed by a copy suffix.
        MessageBoxView.DisplayWithInput("方案另存", HousePlanHelper.PlanInfo.Name + "副本", "保存", "取消", string.Empty, action, null);
    }

    /// <summary>
    /// Gives the loaded plan a new id and name: clones plan and info under a fresh GUID, loads the
    /// clones, and puts them into MainModel's lists in the old plan's slot.
    /// </summary>
    void SaveAs()
    {
        string new_plan_id = Guid.NewGuid().ToString();
        string old_panId = HousePlanHelper.PlanInfo.Id;
        // ManagerHelper is given the old and new ids before the clones are loaded.
        ManagerHelper.PlanSaveAs(old_panId, new_plan_id);

        HousePlan boardHousePlan = Helper.Clone(HousePlanHelper.Plan);
        boardHousePlan.Id = new_plan_id;
        HousePlanInfo planinfo = Helper.Clone(HousePlanHelper.PlanInfo);
        planinfo.Modified = true;
        planinfo.Id = new_plan_id;
        planinfo.Name = MessageBoxView.Instance.input.TextContent;

        //加载新方案
        HousePlanHelper.Load(planinfo, boardHousePlan);
        // index stays 0 when the old id is not found, so the first slot is the one replaced in
        // that case.
        int index = 0;
        for (int i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++)
        {
            if (Singleton<MainModel>.Instance.planInfos[i].Id == old_panId)
            {
                index = i;
                break;
            }
        }
        //断开与旧方案关系
        Singleton<MainModel>.Instance.planInfos[index] = planinfo;
        Singleton<MainModel>.Instance.plans[index] = boardHousePlan;
     (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(index);

        (GlobalValue.PlanRoot.Find(old_panId)).name = new_plan_id;
        // The scene root named after the old id has just been renamed to the new id, and CurPlanId
        // follows it.
        Singleton<DataController>.Instance.CurPlanId = new_plan_id;

        //方案另存事件
        EventDispatcher.TriggerEvent(MyEventType.PlanSaveAs, old_panId, new_plan_id);
    }

    /// <summary>
    /// 小地图 -> 旋转
    /// </summary>
    public void RotateDecorate()
    {
        EventDispatcher.TriggerEvent(MyEventType.RotateDecorate);
    }

    /// <summary>
    /// 小地图 -> 信息
    /// </summary>
    public void PlanInfo()
    {
        // The info button toggles day and night.
        SwitchDayNight();
    }

    /// <summary>
    /// 切换白天/夜晚外景
    /// </summary>
    public void SwitchDayNight()
    {
        // Toggles between hour 9 and hour 20; any other time becomes 9, and listeners receive the
        // new hour.
        if (HousePlanHelper.SunLight.Time == 9)
        {
            HousePlanHelper.SunLight.Time = 20;
        }
        else
        {
            HousePlanHelper.SunLight.Time = 9;
        }

        EventDispatcher.TriggerEvent<int>(MyEventType.SwitchDayNight, HousePlanHelper.SunLight.Time);
    }

    /// <summary>
    /// 小地图 -> 清除
    /// </summary>
    public void ClearDecorate()
    {
        string msg;

        // An empty selection means the whole plan is cleared, otherwise only the selected room.
        if (string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
        {
            msg = "是否清除整个户型的装修内容？";
        }
        else
        {
            msg = "是否清除选中房间的装修内容？";
        }

        // The confirm handler reads curSelectRoomId when it is clicked, not when the dialog
        // opened, so a selection changed in between changes what is cleared.
        MessageBoxView.DisplayWithContent("提示", msg, "清除", null, "取消",
            delegate { EventDispatcher.TriggerEvent<string>(MyEventType.ClearDecorate, DecorateMenuModel.curSelectRoomId); },
            null, null);
    }
    #endregion
}
