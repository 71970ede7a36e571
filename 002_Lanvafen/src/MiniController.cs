/*
 * Switches the house editor between a 2D drawing mode and a 3D decorating mode, and binds the mini
 * toolbar's buttons to a MiniModel. SetView creates the model and subscribes the button,
 * room-selection and camera-switch handlers, and DestroyView removes the same ones. GoDraw tears
 * decorate state down through ChangeToDraw and shows the drawing UI. GoDecorate checks the rooms,
 * rebuilds walls, doorways and default decorations in ChangeToDecorate, places the camera from
 * MiniModel.Calcule and raises Load3DData after a short delay. All steps work on the current plan,
 * keyed by HousePlanHelper.PlanInfo.Id, through shared singletons and the static
 * DataController.outWall list.
 */
using DG.Tweening;
using Lanvafen;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MiniController : UIController
{
    /// <summary>
    /// Stays null until SetView runs with a view. DestroyView must remove delegates bound to this
    /// same instance, because RemoveListener only matches the same target and method.
    /// </summary>
    private MiniModel model = null;
    public MiniController()
        : base(UIType.MiniView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }
    public override void PassValue(params object[] args)
    {
        // Without arguments nothing happens. A first argument that is not a boxed bool throws on
        // the cast. GoDraw ignores its GameObject argument, so null is enough there.
        if (args != null && args.Length > 0)
        {
            //如果MiniController进入的时候带有参数，那个参数肯定是一个bool
            bool enterDecorate = (bool)args[0];
            if (enterDecorate)
            {
                // Calls the CameraView overload directly, so the empty-room and room-in-room
                // checks done by GoDecorate(GameObject) are skipped.
                GoDecorate(CameraView.BirdView);
            }
            else
            {
                GoDraw(null);
            }
        }
    }
    protected override void SetView()
    {
        if (view != null)
        {
            // Every button is bound to a method of this model instance, so each session's handlers
            // go to the model created here.
            model = new MiniModel();
            (this.view as MiniView).godraw.AddClickListener(GoDraw);
            (this.view as MiniView).goDecorate.AddClickListener(GoDecorate);

            (this.view as MiniView).list.button.onClick.AddListener(model.DecorateList);
            (this.view as MiniView).praste.button.onClick.AddListener(model.PasteDecorate);
            (this.view as MiniView).copy.button.onClick.AddListener(model.CopyDecorate);
            (this.view as MiniView).onekey.button.onClick.AddListener(model.OneKeyDecorate);
            (this.view as MiniView).save.button.onClick.AddListener(model.PlanSaveAs);
            (this.view as MiniView).rotate.button.onClick.AddListener(model.RotateDecorate);
            (this.view as MiniView).info.button.onClick.AddListener(model.PlanInfo);
            (this.view as MiniView).clear.button.onClick.AddListener(model.ClearDecorate);
            (this.view as MiniView).vrfunction.button.onClick.AddListener(model.EnterVR);
            (this.view as MiniView).filter.button.onClick.AddListener(model.OpenFilterDialog);
            (this.view as MiniView).capture.button.onClick.AddListener(model.CaptureCamera);
            (this.view as MiniView).panorama.button.onClick.AddListener(model.CapturePanorama);
            (this.view as MiniView).share.button.onClick.AddListener(model.Environment);
            (this.view as MiniView).quit.button.onClick.AddListener(model.Quit);
            (this.view as MiniView).lighting.button.onClick.AddListener(model.OpenLightingWindow);

            EventDispatcher.AddListener<string, string>(MyEventType.SelectRoom, this.SelectHouse);
            // A new delegate can be removed later with a separate new delegate, because delegate
            // equality compares the target and the method.
            CameraControlView.OnSwitchCameraView += new SwitchCameraView(OnSwitchCameraView);
        }
    }

    /// <summary>
    /// 过渡动画结束之后，相机视角需要在选择的房间中心
    /// </summary>
    /// <param name="lastView"></param>
    /// <param name="currentView"></param>
    private void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        //如果是漫游视角，需要修正视角位置
        if ((currentView == CameraView.RoamingView && lastView != CameraView.VRView)
            || (currentView == CameraView.VRView && lastView != CameraView.RoamingView))
        {
            var pos = Vector3.zero;
            // Vector3.zero converts implicitly to Vector2 and drops z.
            Vector2 center = Vector3.zero;
            var up = Vector3.zero;
            var target = Vector3.zero;
            //计算漫游视角需要的参数
            MiniModel.Calcule(ref pos, ref up, ref target, ref center);
            // Covers entering roaming from any view except VR, and entering VR from any view
            // except roaming. The view is recomputed from the rooms, and only up and target reach
            // CorrectPosition.
            CameraControl.Instance.GetCameraBehaviour(currentView).CorrectPosition(up, target);
        }
        else if (currentView == CameraView.VRView && lastView == CameraView.RoamingView)
        {
            // Going from roaming to VR copies the roaming camera's parameter, so the viewpoint
            // carries over and is not recomputed.
            CameraParameter position = CameraControl.Instance.GetCameraParameter(CameraView.RoamingView);
            CameraControl.Instance.GetCameraBehaviour(currentView).Parameter = position;
        }
        else if (currentView == CameraView.RoamingView && lastView == CameraView.VRView)
        {
            // The reverse move, VR back to roaming, carries over the VR parameter in the same way.
            CameraParameter position = CameraControl.Instance.GetCameraParameter(CameraView.VRView);
            CameraControl.Instance.GetCameraBehaviour(currentView).Parameter = position;

        }
    }

    public override void DestroyView(Action callback = null)
    {
        // With no view nothing is removed, and the callback never reaches base.DestroyView.
        if (view != null)
        {
            (this.view as MiniView).list.button.onClick.RemoveListener(model.DecorateList);
            (this.view as MiniView).praste.button.onClick.RemoveListener(model.PasteDecorate);
            (this.view as MiniView).copy.button.onClick.RemoveListener(model.CopyDecorate);
            (this.view as MiniView).onekey.button.onClick.RemoveListener(model.OneKeyDecorate);
            (this.view as MiniView).save.button.onClick.RemoveListener(model.PlanSaveAs);
            (this.view as MiniView).rotate.button.onClick.RemoveListener(model.RotateDecorate);
            (this.view as MiniView).info.button.onClick.RemoveListener(model.PlanInfo);
            (this.view as MiniView).clear.button.onClick.RemoveListener(model.ClearDecorate);
            (this.view as MiniView).vrfunction.button.onClick.RemoveListener(model.EnterVR);
            (this.view as MiniView).filter.button.onClick.RemoveListener(model.OpenFilterDialog);
            (this.view as MiniView).capture.button.onClick.RemoveListener(model.CaptureCamera);
            (this.view as MiniView).panorama.button.onClick.RemoveListener(model.CapturePanorama);
            (this.view as MiniView).share.button.onClick.RemoveListener(model.Environment);
            (this.view as MiniView).quit.button.onClick.RemoveListener(model.Quit);
            (this.view as MiniView).lighting.button.onClick.RemoveListener(model.OpenLightingWindow);

            EventDispatcher.RemoveListener<string, string>(MyEventType.SelectRoom, this.SelectHouse);
            CameraControlView.OnSwitchCameraView -= new SwitchCameraView(OnSwitchCameraView);
            // Listeners are removed before the base teardown while the view and model are still
            // referenced.
            base.DestroyView(callback);
        }
    }

    void SelectHouse(string last, string current)
    {
        // The selected room id is stored in a static that the decorate menu reads.
        DecorateMenuModel.curSelectRoomId = current;
        // Only string.Empty counts as no selection. A null id is compared unequal and so yields
        // true.
        var br = current == string.Empty ? false : true;

        (this.view as MiniView).SelectHouseUIChange(br);
    }

    #region 进入绘图界面

    private void GoDraw(GameObject go)
    {
        // Passing false skips SelectView(true) inside ChangeToDraw.
        ChangeToDraw(false);

        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(true);
        (UIManager.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display(true);
        Singleton<UIManager>.Instance.ShowUI(UIType.DrawView, null);
        GUIManager.Load("UI/Prefabs/Control/MenuBar", BehaviourTarget.DrawHouse);
        GUIManager.Load("UI/Prefabs/Control/CameraControl", CameraView.LayoutView);

        RoomController.SelectCheck();

        // Turning LineDraw on lets wall lines be drawn on the 2D layer again. GoDecorate turns it
        // off.
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = true;
        (this.view as MiniView).GoDecorate(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.DecorateGoodsView, null);
        // SetShowHide is called only when the sort view is loaded. The view is hidden afterwards
        // either way.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateSortView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).SetShowHide(false);
        }
        Singleton<UIManager>.Instance.HideUI(UIType.DecorateSortView, null);
    }
    #endregion

    #region 进入装修界面

    public void ChangeToDecorate()
    {
        // Wall surface data is refreshed before the faces are reset below, so each reset works on
        // current data.
        Singleton<DataController>.Instance.UpdateWallSurfacesData();
        Singleton<DataController>.Instance.CheckAloneWall();

        foreach (var item in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.WallFaceReset();
        }

        if (!HousePlanHelper.OldWall)
        {
            foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.WallFaceReset();
            }

            // Checks every unordered pair of outer walls once. With 4 walls, i runs 0 to 2 and k
            // runs from i+1, giving 6 calls.
            for (int i = 0, j = DataController.outWall.Count; i < j - 1; i++)
            {
                for (int k = i + 1; k < j; k++)
                {
                    Singleton<DataController>.Instance.CheckOutWall(i, k);
                }
            }

            foreach (var wallcon in DataController.outWall)
            {
                wallcon.CreateWallFace();
                // Each outer wall gets a fresh four-element array after its face is created.
                wallcon.outWallArray = new Vector3[4];
            }
        }

        #region 创建门洞 废弃门洞 增加门套

        // The loop runs backward, so the indices still to be visited stay valid if a deletion
        // shrinks the Doorways list. A doorway with no WallId is deleted; any other is attached to
        // its wall and built in 3D.
        for (int i = HousePlanHelper.Plan.Doorways.Count - 1; i >= 0; i--)
        {
            var doorway = HousePlanHelper.Plan.Doorways[i];

            if (string.IsNullOrEmpty(doorway.WallId))
            {
                Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
            }
            else
            {
                Singleton<DoorwayManager>.Instance.DoorwayDepend(doorway);
                Singleton<DoorwayManager>.Instance.Instantiate3DDoorway(doorway);
            }
        }
        #endregion

        //房间
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.HideSideFace();
            // Passing true sets the floor shader for decorating; ChangeToDraw passes false.
            item.Value.ChangeFloorShader(true);
        }
        // 跟底层数据依赖关系的刷新
        for (int index = Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].Count - 1; index >= 0; index--)
        {
            // Counts the walls (by WallFaceId), rooms and doorways whose id equals the
            // decoration's AttachId. An item attached to one existing room gets time 1 and is kept
            // if its Path is set. With no match, or an empty Path, it is removed. The backward
            // index keeps RemoveAt from skipping an item.
            Goods item = Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id][index];
            int time = 0;
            for (int i = 0; i < HousePlanHelper.Plan.Walls.Count; i++)
            {
                if (item.AttachId == HousePlanHelper.Plan.Walls[i].WallFaceId)
                {
                    time++;
                }
            }
            for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
            {
                if (item.AttachId == HousePlanHelper.Plan.Rooms[i].Id)
                {
                    time++;
                }
            }
            for (int i = 0; i < HousePlanHelper.Plan.Doorways.Count; i++)
            {
                if (item.AttachId == HousePlanHelper.Plan.Doorways[i].Id)
                {
                    time++;
                }
            }
            if (time == 0 || string.IsNullOrEmpty(item.Path))
            {
                Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].RemoveAt(index);
            }
        }

        Singleton<DataGenerator>.Instance.loadBool = false;

        Singleton<OperationHandler>.Instance.HandleParam();
        // Undo and redo history is cleared when decorating starts, along with the doorway deletion
        // buffer.
        HousePlanHelper.UndoRedo.Clear();
        Singleton<DoorwayManager>.Instance.deleteToCreate.Clear();
        // A fresh empty list replaces the static outWall list, so the walls handled above are not
        // handled again on the next switch.
        DataController.outWall = new List<WallController>();
        Singleton<DataController>.Instance.SelectView(false);
    }
    #endregion

    /// <summary>
    /// shader可以在此处进行控制
    /// </summary>

    public void ChangeToDraw(bool atonce = true)
    {
        // Clears the current plan's default decorations and operation entries. The next
        // ChangeToDecorate rebuilds from what remains in the plan.
        Singleton<DefaultDecorateManager>.Instance.DefalutDecorates[HousePlanHelper.PlanInfo.Id].Clear();
        Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Clear();

        // GoDraw passes false, so only callers that keep the default of true run SelectView(true)
        // here.
        if (atonce)
        {
            Singleton<DataController>.Instance.SelectView(true);
        }
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.ChangeFloorShader(false);
        }

        (UIManager.Instance.GetController(UIType.MainView) as MainController).ForceResetDecorateMenu();
    }


    #region 进入放置界面

    private void GoDecorate(GameObject go)
    {
        // Decorating needs at least one room, and no room lying inside another. Each failure
        // reports code -1 with its message and stops the switch.
        if (HousePlanHelper.Plan.Rooms.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
        }
        else if (Singleton<DataGenerator>.Instance.PolygonInPolygon())
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
        }
        else
        {
            GoDecorate(CameraView.BirdView);
        }
    }
    /// <summary>
    /// ChangeToDecorate runs before the camera is placed, so Calcule sees the rebuilt rooms. The
    /// camera gets all four computed values here. The 2D background plane and room rendering are
    /// turned off for the 3D view.
    /// </summary>
    private void GoDecorate(CameraView cameraView = CameraView.BirdView)
    {
        ViewHelper.Close();
        ChangeToDecorate();

        //隐藏太阳角度
        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(false);
        (UIManager.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display(false);

        Vector3 pos = Vector3.zero;
        Vector2 center = Vector2.zero;
        Vector3 target = Vector3.zero;
        Vector3 up = Vector3.zero;
        MiniModel.Calcule(ref pos, ref up, ref target, ref center);
        CameraControl.Instance.CorrectCamera(pos, up, target, center);
        GUIManager.Load("UI/Prefabs/Control/CameraControl", cameraView);
        GUIManager.Load("UI/Prefabs/Control/MenuBar", BehaviourTarget.Decerate);
        Singleton<UIManager>.Instance.HideUI(UIType.DrawView);
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = false;

        (this.view as MiniView).GoDecorate(true);
        GlobalValue.BgPlane.GetComponent<MeshRenderer>().enabled = false;
        Singleton<RoomManager>.Instance.RenderEnable(false);
        // The coroutine is started on MiniMonoBehaviour.Instance rather than on this controller.
        MiniMonoBehaviour.Instance.StartCoroutine(YieldLoad());
    }
    private IEnumerator YieldLoad()
    {
        // Waits 0.6 seconds of scaled game time, then broadcasts Load3DData so its listeners load
        // the 3D content.
        yield return new WaitForSeconds(0.6f);
        EventDispatcher.TriggerEvent(MyEventType.Load3DData);
    }
    #endregion
}
