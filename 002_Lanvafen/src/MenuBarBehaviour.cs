/*
 * Carries out the menu bar commands and reacts to camera view changes. Action routes a
 * PlanBehaviour together with a float whose meaning depends on the command. For Save, -1 asks for
 * a plan name; for Drawfrom, 0 shows or hides the background picture and 1 starts an upload. Undo,
 * redo and clear act on HousePlanHelper's history in the layout view and otherwise raise events
 * for other views. Saving builds the plan's area and room-count summary, may ask for a name
 * through MessageBoxView, then submits the plan. The two camera callbacks swap UI, input and
 * camera setup on entering or leaving the VR and goods views.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuBarBehaviour
{
    public void Action(PlanBehaviour behaviour, float result)
    {
        switch (behaviour)
        {
            case PlanBehaviour.Undo:
                UnDoAction();
                break;
            case PlanBehaviour.Redo:
                ReDoAction();
                break;
            case PlanBehaviour.Clear:
                CleanAction();
                break;
            case PlanBehaviour.Fullscreen:
                FullScrrenAction();
                break;
            case PlanBehaviour.Save:
                // Holding left Ctrl while saving writes the personal house layout instead of
                // running the normal save.
                if(Input.GetKey(KeyCode.LeftControl))
                {
                    HousePlanHelper.ModifyPersonalHouseLayout();
                }
                else
                {
                    SaveAction(result);
                }
                
                break;
            case PlanBehaviour.Drawfrom:
                UploadAction(result);
                break;
            case PlanBehaviour.Visible:
                VisibleAction(result);
                break;
        }
    }

    private void UnDoAction()
    {
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            // The rollback flag is raised only while the step is rolled back and the selection
            // views are closed, and is lowered at the end.
            HousePlanHelper.UndoRedo.rollback = true;

            HousePlanHelper.UndoRedo.StepRollback();
            ViewHelper.Close();
            DecorateMenuModel.curSelectRoomId = null;
            Singleton<WallManager>.Instance.CloseAB();

            Singleton<VertexManager>.Instance.CloseView();
            HousePlanHelper.UndoRedo.rollback = false;
        }
        else
        {
            // Outside the layout view, undo and redo are left to listeners of the Undo and Redo
            // events.
            EventDispatcher.TriggerEvent(MyEventType.Undo);
        }

    }

    private void ReDoAction()
    {
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            HousePlanHelper.UndoRedo.StepForward();
        }
        else
        {
            EventDispatcher.TriggerEvent(MyEventType.Redo);
        }
    }

    private void CleanAction()
    {
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
        {
            // Clearing asks for confirmation first. The event argument is true in the layout view,
            // where the prompt covers rooms and decoration, and false elsewhere, where it covers
            // decoration only.
            MessageBoxView.DisplayWithContent("提示", "是否删除所有房间及装修内容？", "清除", null, "取消", () =>
            {
                EventDispatcher.TriggerEvent<bool>(MyEventType.Clear, true);
            }, null, null);
        }
        else
        {
            MessageBoxView.DisplayWithContent("提示", "是否清除所有装修内容？", "清除", null, "取消", () =>
            {
                EventDispatcher.TriggerEvent<bool>(MyEventType.Clear, false);
            }, null, null);
        }
    }


    private void FullScrrenAction()
    {
    }

    private void FullScreen(bool isFullScreen)
    {
    }

    public void SaveAction(float result, Action<bool> _success = null)
    {
        // A plan without rooms is not saved; an error message is shown instead.
        if (HousePlanHelper.Plan.Rooms.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Save);
            return;
        }
        HousePlanHelper.PlanInfo.InnerArea = HousePlanHelper.InnerArea();
        int[] layout = HousePlanHelper.GetHouseLayout();
        // The layout summary is rebuilt from four counts and zero counts are left out; for example
        // counts 3, 2, 1, 0 give 3室2厅1卫.
        HousePlanHelper.PlanInfo.HouseLayout = string.Empty;

        if (layout[0] > 0)
        {
            HousePlanHelper.PlanInfo.HouseLayout += layout[0] + "室";
        }
        if (layout[1] > 0)
        {
            HousePlanHelper.PlanInfo.HouseLayout += layout[1] + "厅";
        }
        if (layout[2] > 0)
        {
            HousePlanHelper.PlanInfo.HouseLayout += layout[2] + "卫";
        }
        if (layout[3] > 0)
        {
            HousePlanHelper.PlanInfo.HouseLayout += layout[3] + "厨";
        }

        var info = HousePlanHelper.PlanInfo;

        // Result -1 asks for the name prompt, but the prompt is skipped when the personal design
        // list already has an entry with the same id and name. A null or empty list is refreshed
        // instead, and in that case designinfo stays null.
        bool whetherModifyName = (result == -1);
        HousePlanInfo designinfo = null;
        if (Singleton<PersonalModel>.Instance.designList != null && Singleton<PersonalModel>.Instance.designList.Count > 0)
        {
            designinfo = Singleton<PersonalModel>.Instance.designList.Find(p => (p.Id == info.Id && p.Name == info.Name));
            if (designinfo != null)
            {
                whetherModifyName = false;
            }
        }
        else
        {
            Singleton<PersonalModel>.Instance.UpdateDesignList(null);
        }

        UnityAction action = () =>
        {
            // Only a non-empty text in the message box input renames the plan and stamps its
            // modify time; the matching plan tab in the main view then shows the new name.
            if (!String.IsNullOrEmpty(MessageBoxView.Instance.input.TextContent))
            {
                info.Name = MessageBoxView.Instance.input.TextContent;
                info.ModifyTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss");

                for (int i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++)
                {
                    if (Singleton<MainModel>.Instance.planInfos[i].Id == HousePlanHelper.PlanInfo.Id)
                    {
                        (UIManager.Instance.GetController(UIType.MainView) as MainController).UpdatePlanName(i);
                        break;
                    }
                }
            }



            HousePlanHelper.Submit((bool success) => 
            {
                // A plan that was not in the design list before saving is inserted at its front
                // after a successful submit. The optional callback gets the submit result either
                // way.
                if (success && designinfo == null)
                {
                    Singleton<PersonalModel>.Instance.designList.Insert(0, info);
                }

                if(_success != null)
                {
                    _success(success);
                }

            });
            
        };

        if (whetherModifyName)
        {
            // The action is bound to the confirm button only; the second button just closes the
            // box, and the empty third label hides the cancel button.
            MessageBoxView.DisplayWithInput("方案名称", HousePlanHelper.PlanInfo.Name, "确认", "取消", string.Empty, action, null, null);
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// Shows or hides the plan's background picture. It needs a picture key and a nonzero scale.
    /// The first call fetches the texture asynchronously, and later calls only toggle the renderer.
    /// </summary>
    public static void PicShowAction()
    {
        var render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        if (!String.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture) && (HousePlanHelper.PlanInfo.Scale != 0))
        {
            if (render.material.mainTexture == null)
            {
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.CopyPic, HousePlanHelper.PlanInfo.Picture, (Texture2D tex) =>
                {
                    // Textures no wider than one pixel are ignored, and the plane stays hidden.
                    if (tex.width <= 1) return;
                    
                    render.material.mainTexture = tex;
                    // Height and depth become height / (10 * Scale), and width keeps the picture's
                    // aspect ratio: a 2000 by 1000 picture with Scale 5 gives 1000 / 50 = 20 and a
                    // width of 20 * 2000 / 1000 = 40.
                    render.transform.localScale =
                        new Vector3((tex.height / (10 * HousePlanHelper.PlanInfo.Scale)) * tex.width * 1.0f / tex.height,
                        (tex.height / (10 * HousePlanHelper.PlanInfo.Scale)),
                        (tex.height / (10 * HousePlanHelper.PlanInfo.Scale)));
                    render.enabled = true;
                    RoomManager.Instance.RenderEnable(true);
                }, false, Priority.Normal);
            }
            else
            {
                render.enabled = !render.enabled;
            }
        }
        else
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PlanPic);
        }
    }

    private void UploadAction(float result)
    {
        // Other result values do nothing.
        if (result == 0)
        {
            PicShowAction();
        }
        else if (result == 1)
        {
            TakePic.isNewDesign = false;
            EventDispatcher.TriggerEvent(MyEventType.UploadButton);

        }
    }

    /// <summary>
    /// Runs after a camera switch. Entering the layout view clears the wall faces of the current
    /// plan's surfaces and walls, puts its rooms on the 2D camera and shows the sun and floor
    /// height panels, which every other view hides.
    /// </summary>
    public void CameraControlUI_OnSwitchCameraDone(CameraView lastView, CameraView currentView)
    {
        if(currentView == CameraView.LayoutView)
        {
            foreach (var item in WallManager.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.WallFaceClear();
            }
            foreach (var item in WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.WallFaceClear();
            }
            foreach (var item in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.Set2DCamera();
            }
            DataController.Instance.SelectView(true);


            (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display();
            (UIManager.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display();
        }
        else
        {
            (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(false);
            (UIManager.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display(false);
        }

        if (currentView == CameraView.VRView)
        {
            // In VR, UI input moves from the standalone module to the Vive controller laser. The
            // screen UI camera and the control prefabs are hidden, and the UI root is attached to
            // the right controller.
            UIManager.Instance.eventSystem.GetComponent<StandaloneInputModule>().enabled = false;
            var vivedLaser = UIManager.Instance.eventSystem.GetComponent<ViveControllerInput>();
            vivedLaser.enabled = true;


            UIManager.Instance.uiCamera.enabled = false;
            UIManager.Instance.VRUIMask(false);
            UIManager.Instance.EnableAllLoadUI(false);
            UIManager.Instance.uiBack.Find("RoomName").gameObject.SetActive(false);
            GUIManager.Hide("UI/Prefabs/Control/DecorateControl");
            GUIManager.Hide("UI/Prefabs/Control/MenuBar");
            GUIManager.Hide("UI/Prefabs/Control/CameraControl");
            CameraControl.Instance.NavViewCamera.enabled = false;
            UIRootSetParent(vivedLaser.ControllerManager.right.transform);
        }
        else if(currentView == CameraView.GoodsView)
        {
            // The Return listener is added on entering the goods view and removed on leaving it,
            // so it is attached once per visit.
            UIManager.Instance.uiRoot.Find("Return").GetComponent<Button>().onClick.AddListener(MaterialsPicker.Instance.Return);
        }

        if (lastView == CameraView.VRView)
        {
            LastVRView();
        }
        else if (lastView == CameraView.GoodsView)
        {
            UIManager.Instance.uiRoot.Find("Return").GetComponent<Button>().onClick.RemoveListener( MaterialsPicker.Instance.Return);
        }
    }

    /// <summary>
    /// Reverses the VR setup: it closes an open goods or sort panel, gives input back to the
    /// standalone module, points the canvas at the UI camera again and detaches the UI root from
    /// the controller.
    /// </summary>
    private void LastVRView()
    {
        (UIManager.Instance.GetController(UIType.MainView) as MainController).VRViewSet(false);
        if (UIManager.Instance.LoadedUI(UIType.DecorateGoodsView))
        {
            (UIManager.Instance.GetController(UIType.DecorateGoodsView) as DecorateGoodsController).Close();
        }
        else if (UIManager.Instance.LoadedUI(UIType.DecorateSortView))
        {
            (UIManager.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).Close();
        }
         
        UIManager.Instance.eventSystem.GetComponent<StandaloneInputModule>().enabled = true;
        var vivedLaser = UIManager.Instance.eventSystem.GetComponent<ViveControllerInput>();
        vivedLaser.enabled = false;


        UIManager.Instance.VRUIMask(false);
        UIManager.Instance.uiCamera.enabled = true;
        UIManager.Instance.uiRoot.GetComponent<Canvas>().worldCamera = UIManager.Instance.uiCamera;
        UIManager.Instance.EnableAllLoadUI(true);
        UIManager.Instance.uiBack.Find("RoomName").gameObject.SetActive(true);
        GUIManager.Load("UI/Prefabs/Control/MenuBar", BehaviourTarget.Decerate);
        CameraControl.Instance.NavViewCamera.enabled = true;
        UIRootSetParent(null);
    }

    private void UIRootSetParent(Transform parent)
    {
        // With worldPositionStays false, the root takes the local values below: 12.5 units in
        // front of the parent at 1/100 scale. With a null parent these become world values.
        UIManager.Instance.uiRoot.SetParent(parent, false);
        UIManager.Instance.uiRoot.transform.localPosition = new Vector3(0, 0, 12.5f);
        UIManager.Instance.uiRoot.transform.localRotation = Quaternion.identity;
        UIManager.Instance.uiRoot.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    public void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        // Unless the previous view is the enum's default value, the current plan's rooms drop
        // their camera.
        if(lastView != default(CameraView))
        {
            foreach (var item in RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.SetNullCamera();
            }
        }

        // The goods view hides the navigation object, the loaded UI and the control prefabs and
        // shows only Return; leaving it restores them and calls MaterialsPicker.Return.
        if (currentView == CameraView.GoodsView)
        {
            CameraControl.Instance.navBehaviour.gameObject.SetActive(false);
            UIManager.Instance.uiRoot.Find("Return").gameObject.SetActive(true);
            UIManager.Instance.EnableAllLoadUI(false);
            GUIManager.Hide("UI/Prefabs/Control/DecorateControl");
            GUIManager.Hide("UI/Prefabs/Control/MenuBar");
            GUIManager.Hide("UI/Prefabs/Control/CameraControl");
        }


        if (lastView == CameraView.GoodsView)
        {
            CameraControl.Instance.navBehaviour.gameObject.SetActive(true);
            MaterialsPicker.Instance.Return();
            UIManager.Instance.uiRoot.Find("Return").gameObject.SetActive(false);
            UIManager.Instance.EnableAllLoadUI(true);
            GUIManager.Load("UI/Prefabs/Control/MenuBar", BehaviourTarget.Decerate);
        }
    }

    private void VisibleAction(float result)
    {
        if (result == 0)
        {

        }
        else if (result == 1)
        {

        }
    }

}
