/*
 * Keeps the list of open house plans, switches the scene between them and builds the toggle groups
 * of the main panel. MainModel holds two parallel lists, plan infos and plan data, that share
 * indexes, plus the index of the plan on screen, where -1 means none. AddPlan appends to both
 * lists, and DeletePlan removes from both and clears the selection. SelectPlan loads a plan
 * through HousePlanHelper, restores its camera and parks the scene root of every other plan far
 * away and inactive. MainView builds its plan and decoration toggle groups from child
 * ToggleButtons when it wakes.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using Lanvafen.Http;

public class MainModel : Singleton<MainModel>
{
    /// <summary>
    /// Upper limit on open plans; CheckCapacity shows an error once planInfos reaches it.
    /// </summary>
    public const int PlanCount = 3;

    /// <summary>
    /// Parallel to plans: entry i here describes entry i of plans, so both lists must be added to
    /// and removed from together.
    /// </summary>
    public List<HousePlanInfo> planInfos;
    /// <summary>
    /// Index into planInfos of the plan on screen, or -1 when none is selected; Init and DeletePlan
    /// reset it to -1.
    /// </summary>
    public int selectIndex;

    public List<HousePlan> plans;

    protected override void Init()
    {
        selectIndex = -1;
        planInfos = new List<HousePlanInfo>();
        plans = new List<HousePlan>();
    }

    /// <summary>
    /// Returns true while fewer than PlanCount plans exist and shows an error once the limit is
    /// reached. Whatever the result, a selected room of the current plan gets Select() called on
    /// it.
    /// </summary>
    public bool CheckCapacity()
    {
        if (planInfos.Count >= PlanCount)
        {
            HTTPEvents.ErrorHandle(-1, string.Format("已创建{0}个方案", PlanCount));
        }
        if (!String.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
        {
            RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id][DecorateMenuModel.curSelectRoomId].Select();
        }
        return planInfos.Count < PlanCount;
    }

    /// <summary>
    /// Appends the given info and the plan currently held by HousePlanHelper, so that plan must
    /// already be loaded there for the two lists to match.
    /// </summary>
    public void AddPlan(HousePlanInfo plan)
    {
        MainModel.Instance.planInfos.Add(plan);
        plans.Add(HousePlanHelper.Plan);
    }

    /// <summary>
    /// Require make sure index valid.
    /// </summary>
    public void DeletePlan(int index)
    {
        //删除户型
        var id = MainModel.Instance.planInfos[index].Id;
        var key = MainModel.Instance.planInfos[index].Picture;

        //户型底图释放
        var render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        // Destroys the background texture on the plane, then releases the cached copy stored under
        // the plan's picture key.
        UnityEngine.Object.Destroy(render.material.mainTexture);
        render.enabled = false;
        Singleton<RawImageManager>.Instance.DestroyTex(key);

        //标签移除
        EventDispatcher.TriggerEvent<string>(MyEventType.DeletePlan, id);

        ManagerHelper.RemovePlan(id);

        // Both lists drop the same index, so they stay parallel.
        MainModel.Instance.planInfos.RemoveAt(index);
        Singleton<DataController>.Instance.CurPlanId = string.Empty;
        plans.RemoveAt(index);

        // The room selection belongs to the deleted plan only when that plan was selected. The
        // index is cleared either way, so a new SelectPlan call is needed.
        if (index == selectIndex)
        {
            DecorateMenuModel.curSelectRoomId = string.Empty;
        }
        selectIndex = -1;
    }
    /// <summary>
    /// Out-of-range indexes fall back to 0. Before switching, the outgoing plan's camera parameters
    /// are stored under its id so that switching back can restore them.
    /// </summary>
    public void SelectPlan(int index)
    {
        if (index < 0 || index >= planInfos.Count)
        {
            index = 0;
        }

        if (selectIndex != -1)
        {
            if (!String.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
            {
                RoomManager.Instance.rooms[planInfos[selectIndex].Id][DecorateMenuModel.curSelectRoomId].Select();
            }

            ManagerHelper.CameraParameters[planInfos[selectIndex].Id] = CameraControl.Instance.CameraParameters;
        }

        var bndMin = Vector3.zero;
        var bndRange = Vector2.zero;
        var wPos = Vector3.zero;
        var center = Vector3.zero;
        // If the same plan is already in HousePlanHelper, only the bounds are recomputed and the
        // camera fitted. Otherwise the plan is loaded and the camera parameters saved for its id
        // are restored, so ManagerHelper.CameraParameters must already hold that id.
        if (HousePlanHelper.PlanInfo.Id == planInfos[index].Id)
        {
            MiniModel.Calcule(ref bndMin, ref wPos, ref center, ref bndRange);
            CameraControl.Instance.CorrectCamera(bndMin, wPos, center, bndRange);
        }
        else
        {
            HousePlanHelper.Load(planInfos[index], plans[index]);
            CameraControl.Instance.CameraParameters = ManagerHelper.CameraParameters[HousePlanHelper.PlanInfo.Id];

            //如果当前视角不是平面图视角
            if (CameraControl.Instance.CurrentView != CameraView.LayoutView)
            {
                MiniModel.Calcule(ref bndMin, ref wPos, ref center, ref bndRange);
                var p = CameraControl.Instance.GetCameraParameter(CameraView.RoamingView);
                // A roaming camera still at the initial position has not been placed for this
                // plan, so the full camera fit runs; otherwise only the navigation view is fitted
                // to the new bounds.
                if (p.Position == new Vector3(GlobalValue.initVec2.x, 0, GlobalValue.initVec2.y))
                {
                    CameraControl.Instance.CorrectCamera(bndMin, wPos, center, bndRange);
                }
                else
                {
                    CameraControl.Instance.CorrectNavView(bndMin, bndRange);
                }
            }

        }
        selectIndex = index;
        Singleton<DataController>.Instance.CheckInit(HousePlanHelper.Plan.Id);
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();

        // The background plane is hidden and its texture cleared on every switch; PicShowAction
        // loads the picture again for the new plan.
        var render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        render.enabled = false;
        render.material.mainTexture = null;
        RoomManager.Instance.RenderEnable(false);

        for (int i = 0; i < planInfos.Count; i++)
        {
            Transform planRoom = null;
            // Each plan's scene root is the child of PlanRoot named by the plan id; plans without
            // such a child are skipped.
            planRoom = GlobalValue.PlanRoot.Find(planInfos[i].Id);
            if (planRoom)
            {
                if (selectIndex == i)
                {
                    planRoom.position = Vector3.zero;
                    planRoom.gameObject.SetActive(true);
                    EventDispatcher.TriggerEvent<string>(MyEventType.SelectPlan, planInfos[index].Id);
                    // Chooses the tool set by the name of the main camera's parent: drawing tools
                    // with the sun and floor height panels in LayoutView, decoration tools with
                    // those panels hidden otherwise.
                    if (Camera.main.transform.parent.name != "LayoutView")
                    {
                        (UIManager.Instance.GetController(UIType.MiniView) as MiniController).ChangeToDecorate();
                        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display(false);
                        (UIManager.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display(false);
                    }
                    else
                    {
                        (UIManager.Instance.GetController(UIType.MiniView) as MiniController).ChangeToDraw();
                        (UIManager.Instance.GetController(UIType.SetSunView) as SetSunController).Display();
                        (UIManager.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display();
                    }
                }
                else
                {
                    // Hidden plans are spread along x and deactivated; for example index 2 goes to
                    // -20000 + 2 * 1000 = -18000.
                    planRoom.position = new Vector3(-20000 + i * 1000, 0, 0);
                    planRoom.gameObject.SetActive(false);
                }
            }
        }
    }
}

public class MainView : ViewPresenter
{
    public RawImageView logo;
    public ImageView planAdd;
    public MyToggleGroup planGroup;
    public MyToggleGroup decorateGroup;
    public List<GameObject> closes;
    public Transform housePlans;

    protected override void WhenAwake()
    {
        // Toggles are collected including inactive ones. closes[i] is the Close child of
        // planGroup.childrens[i], so both share indexes.
        housePlans = this.m_transform.Find("PlanBg/HousePlans");
        ToggleButton[] onlyChild = housePlans.GetComponentsInChildren<ToggleButton>(true);
        planGroup = new MyToggleGroup(onlyChild);

        closes = new List<GameObject>();
        for (int i = 0; i < planGroup.childrens.Length;i++ )
        {
            closes.Add(planGroup.childrens[i].transform.Find("Close").gameObject);
        }

        Transform decorateMenu= this.m_transform.Find("MenuBg/DecorateMenu");
        onlyChild = decorateMenu.GetComponentsInChildren<ToggleButton>(true);
        decorateGroup = new MyToggleGroup(onlyChild);
        
    }

    private void OnEnable()
    {
        // Decoration menu toggles may be pressed again while already on, except in the VR view;
        // this is set again each time the view is enabled.
        if(CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            for (int i = 0; i < decorateGroup.childrens.Length; ++i)
            {
                decorateGroup.childrens[i].canSamePress = false;
            }
        }
        else
        {
            for (int i = 0; i < decorateGroup.childrens.Length; ++i)
            {
                decorateGroup.childrens[i].canSamePress = true;
            }
        }
        
    }
}
