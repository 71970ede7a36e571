/*
 * Shared UI navigation and app-level actions: closing a page, opening or creating house plans in
 * 2D or 3D, opening the goods list to replace an item, quitting with a prompt about unsaved plans,
 * and rebuilding the UI after logout. All of it works through UIManager and the model singletons.
 * NewPlan and CreateSampleRoom follow the same order: create the plan, initialise its data, raise
 * CreatePlan, load the 2D data where there is some, then switch the views.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class GlobalFunc {
    /// <summary>
    /// Set to true just before Application.Quit when a quit goes ahead.
    /// </summary>
    public static bool allowQuitting;

    public void UIPageCloseClick(GameObject go) {
        // With no current plan or no open plans, closing goes home. From another page it hides
        // that page, shows RichHomeView and simulates a click on its Home button; on RichHomeView
        // itself it shows the search page. Otherwise it returns to the plan view and hides the
        // personal page.
        if (HousePlanHelper.PlanInfo == null || Singleton<MainModel>.Instance.planInfos.Count == 0) {
            if (UIManager.Instance.currentUI != UIType.RichHomeView) {
                UIManager.Instance.HideUI(UIManager.Instance.currentUI);
                UIManager.Instance.ShowUI(UIType.RichHomeView);
                GameObject homeobj = UIManager.Instance.uiForward.GetComponentInChildren<PurePersonalView>().transform.Find("Home").gameObject;
                UIClickListener.Get(homeobj).OnClick();
            }
            else {
                UIManager.Instance.ShowUI(UIType.SearchView);
            }
        }
        else {
            UIManager.Instance.DrawOrDecorate();
            UIManager.Instance.HideUI(UIType.PurePersonalView);
        }
    }

    public static void DrawOrDecorate(bool is3DView) {
        UIManager.Instance.ShowUI(UIType.MainView);
        UIManager.Instance.ShowUI(UIType.MiniView, null, is3DView);
        UIManager.Instance.HideUI(UIType.PurePersonalView);

        // Line drawing is enabled only in 2D, and only 2D also shows DrawView.
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = !is3DView;
        if (!is3DView) {
            UIManager.Instance.ShowUI(UIType.DrawView);
        }
        (UIManager.Instance.GetController(UIType.MainView) as MainController).AddPlan(HousePlanHelper.PlanInfo);
    }

    /// <summary>
    /// 根据传入的ID打开单品分类管理页面
    /// </summary>
    /// <param name="goodsid"></param>
    public void ReplaceList(string goodsid) {
        (UIManager.Instance.GetController(UIType.DecorateGoodsView) as DecorateGoodsController).ReplaceGoodId = int.Parse(goodsid);
        
        // If the sort page is loaded, it is hidden first and the goods page opens in the hide
        // callback. Otherwise the goods page opens directly. In both cases the goods page opens
        // only if it is not already loaded.
        if (UIManager.Instance.LoadedUI(UIType.DecorateSortView)) {
            (UIManager.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).SetShowHide(true);
            UIManager.Instance.HideUI(UIType.DecorateSortView, () => {
                    if (!UIManager.Instance.LoadedUI(UIType.DecorateGoodsView)) {
                        UIManager.Instance.ShowUI(UIType.DecorateGoodsView, null, "-1", "-1", "-1", null,
                            int.Parse(goodsid), string.Empty);
                    }
                });
        }
        else if (!UIManager.Instance.LoadedUI(UIType.DecorateGoodsView)) {
            UIManager.Instance.ShowUI(UIType.DecorateGoodsView, null, "-1", "-1", "-1", null, int.Parse(goodsid), string.Empty);
        }
    }

    // A blank plan opens in 2D to be drawn; a given one opens in 3D, where PlansManager.OnCreatePlan
    // has its saved decoration read.
    public static void NewPlan() {
        NewPlan(null, null, false);
    }

    public static void NewPlan(HousePlanInfo info, HousePlan plan = null, bool go3d = true) {
        bool playDraw = false;
        // There are three cases. A plan object creates from info and plan. Neither argument
        // creates a blank plan and takes its info. Info alone creates nothing and reuses that
        // info. info must be non-null past this point, because info.Id is read next.
        if (plan != null) {
            HousePlanHelper.Create(info, plan);
        } else {
            playDraw = info == null && plan == null;
            if (playDraw) {
                HousePlanHelper.Create();
                info = HousePlanHelper.PlanInfo;
            }
        }
        Singleton<DataController>.Instance.CheckInit(info.Id);
        EventDispatcher.TriggerEvent(MyEventType.CreatePlan, info.Id);
        // A blank plan has no saved 2D data to load.
        if (!playDraw) {
            HousePlanHelper.Load2DData();
        }
        DrawOrDecorate(go3d);
        UIManager.Instance.DrawOrDecorate();
    }

    public static void CreateSampleRoom() {
        // The sample room is read from the Line/SampleRoom text asset and always opens in 3D.
        HousePlan sampleRoom = JsonMapper.ToObject<HousePlan>(Resources.Load<TextAsset>("Line/SampleRoom").text);
        HousePlanHelper.CreateSampleRoom(sampleRoom);
        Singleton<DataController>.Instance.CheckInit(sampleRoom.Id);
        EventDispatcher.TriggerEvent(MyEventType.CreatePlan, sampleRoom.Id);
        HousePlanHelper.Load2DData();
        DrawOrDecorate(true);
        UIManager.Instance.DrawOrDecorate();
    }

    public static void QuitApplication(bool forceQuit = false) {
        UnityAction callback = () => {
            allowQuitting = true;
            Application.Quit();
        };
        if (forceQuit) {
            callback();
        }
        else {
            // Collects the indexes of changed plans, reading plans by the same index that runs
            // over planInfos.
            List<int> unsaveds = new List<int>();
            for (int i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++) {
                if (Singleton<MainModel>.Instance.plans[i].Changed) {
                    unsaveds.Add(i);
                }
            }
            // Both branches hand callback to the message box; only the wording differs, depending
            // on whether any plan is unsaved.
            if (unsaveds.Count > 0) {
                MessageBoxView.DisplayWithContent("提示", "有方案尚未保存，是否先保存？", "直接退出", "先去保存", string.Empty, callback);
            }
            else {
                MessageBoxView.DisplayWithContent("提示", "确定要退出？", "退出", "取消", string.Empty, callback);
            }
        }
    }

    public static void LoginOutCallback() {
        Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
        Singleton<PersonalModel>.Instance.designList.Clear();
        Singleton<PersonalModel>.Instance.UpdateAvatar();
        // Clears with a solid colour while pages are destroyed and rebuilt, then returns to
        // depth-only clearing at the end.
        UIManager.Instance.uiCamera.clearFlags = CameraClearFlags.SolidColor;

        // The login page is left alone here because it is shown again below.
        if (UIManager.Instance.currentUI != UIType.HomeLoginView) {
            UIManager.Instance.DestroyUI(UIManager.Instance.currentUI);
        }
        UIManager.Instance.DestroyUI(UIType.PurePersonalView);
        UIManager.Instance.DestroyUI(UIType.RichHomeView);
        UIManager.Instance.ShowUI(UIType.BgView);
        UIManager.Instance.ShowUI(UIType.HomeLoginView);

        UIManager.Instance.uiCamera.clearFlags = CameraClearFlags.Depth;
    }
}
