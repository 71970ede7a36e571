/*
 * Keeps one controller per screen type and moves screens between loaded, shown, hidden and
 * destroyed. DoInit must run first, finding the layer roots and filling the registry. ShowUI loads
 * a view under its layer root on first use and records the screen that was current as preUI, so
 * HideUI and BackUI can return to it; currentUI follows these calls. EnableAllLoadUI remembers the
 * views it turns off so the matching call turns back on just those.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Opens the screens: each UIType has one controller, made in Register, whose view is the prefab
/// UI/Prefabs/&lt;UIType&gt; put under the root of the controller's layer.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// A controller stays here while its view is loaded and destroyed again.
    /// </summary>
    private Dictionary<UIType, UIController> controllers = new Dictionary<UIType, UIController>();
    /// <summary>
    /// Filled by EnableAllLoadUI(false), emptied by EnableAllLoadUI(true).
    /// </summary>
    private List<GameObject> disabledViews = new List<GameObject>();

    public RectTransform uiRoot;
    public Transform uiBack;
    public Transform uiMiddle;
    public Transform uiForward;
    public Camera uiCamera;
    public string picturePath;

    public EventSystem eventSystem
    {
        get { return EventSystem.current; }
    }

    /// <summary>
    /// The screen shown last; hiding or closing it makes its preUI current again.
    /// </summary>
    public UIType currentUI { get; internal set; }

    public void DoInit()
    {
        // The scene must hold an active object named UIRoot with a Canvas and children UIBack,
        // UIMiddle and UIForward.
        uiRoot = GameObject.Find("UIRoot").transform as RectTransform;
        uiBack = uiRoot.Find("UIBack");
        uiMiddle = uiRoot.Find("UIMiddle");
        uiForward = uiRoot.Find("UIForward");
        uiCamera = uiRoot.GetComponent<Canvas>().worldCamera;
        // With None current, the first screen shown records None as its preUI, so BackUI from it
        // only closes it.
        currentUI = UIType.None;
        Register();
    }

    /// <summary>
    /// The one registry of the screens. A screen's controller names its type, layer and depth.
    /// </summary>
    private void Register()
    {
        // Lets DoInit run again; old controllers are dropped without closing their views.
        controllers.Clear();
        UIController[] list = {
            new BgController(), new PhotoEditorController(), new CaptureEidtorController(),
            new HomeLoginController(), new NormalLoginController(), new HomeRegisterController(), new NormalRegisterController(),
            new MainController(), new DrawController(), new MiniController(),
            new MyDesignController(), new MyInfoController(), new SetAvatarController(), new SetNameController(),
            new SetPhoneController(), new SetPasswordController(), new AuthenticationController(), new ChatController(),
            new PictureGallerysController(), new PictureGallerysItemController(), new GoodsController(), new MoneyController(),
            new SettingController(), new FindDesignController(), new SetSunController(), new SetFloorHeightController(),
            new BrandController(), new BrandApplyController(), new CreateBrandController(), new PanoramaTipsController(),
            new RoomDecoDetailController(), new EditPlanController(), new NewMyDesignController(), new NewRecycleBinController(),
            new FilterController(), new EditModelController(), new CropToolController(),
            new DecorateSortController(), new DecorateGoodsController(), new PlottingScaleController(), new UploadModelController(), new GuideController(),
            new FileBrowserController(), new PurePersonalController(), new RichHomeController(), new SearchController(), new DesignInfoController(),
            new DesignEditorContoller(), new ServerContentController(), new InfoHandleController(), new DecorationListController(), new PersonalHomeController(),
        };
        foreach (UIController controller in list)
        {
            // The indexer overwrites, so if two controllers share a UIType the later one in the
            // list wins.
            controllers[controller.uiType] = controller;
        }
    }

    public UIController GetController(UIType type)
    {
        UIController controller;
        controllers.TryGetValue(type, out controller);
        return controller;
    }

    public ViewPresenter GetUI(UIType type)
    {
        UIController controller = GetController(type);
        // Null both for an unregistered type and for a screen whose view is not loaded.
        return controller != null ? controller.View : null;
    }

    /// <summary>
    /// Loads the view if needed (SetView), then PassValue with args on every call, then Show; the
    /// callback runs when the view has finished showing.
    /// </summary>
    public void ShowUI(UIType type, Action callback = null, params object[] args)
    {
        UIController controller = GetController(type);
        if (controller == null)
        {
            Debug.LogError("UIManager: no controller for " + type);
            return;
        }
        // A loaded view, even a hidden one, is reused rather than loaded again.
        bool load = controller.View == null;
        // preUI is set only on a fresh load from a different screen. Example: Main current,
        // ShowUI(Search) gives Search.preUI = Main; showing Search again while loaded keeps it.
        if (load && type != currentUI)
        {
            controller.preUI = currentUI;
        }
        currentUI = type;
        if (load)
        {
            // LoadView runs SetView, so listeners are wired once per load, before PassValue.
            controller.LoadView(LayerRoot(controller.uiLayer));
        }
        else
        {
            // A reused view is moved back to its depth, so Forward puts it in front of views
            // opened since.
            controller.SetDepth(controller.uiDepth);
        }
        // Null args become an empty array, so PassValue can read args.Length safely.
        controller.PassValue(args ?? new object[0]);
        controller.ShowView(callback);
    }

    public void HideUI(UIType type, Action callback = null)
    {
        UIController controller = GetController(type);
        if (controller == null || controller.View == null)
        {
            return;
        }
        // Only the current screen hands currentUI back; hiding another leaves currentUI alone.
        if (type == currentUI)
        {
            currentUI = controller.preUI;
        }
        // The view stays loaded, so the next ShowUI reuses it and keeps its preUI.
        controller.HideView(callback);
    }

    public void DestroyUI(UIType type, Action callback = null)
    {
        UIController controller = GetController(type);
        if (controller != null)
        {
            // DestroyView restores preUI if this screen is current, and only hides a resident
            // screen.
            controller.DestroyView(callback);
        }
    }

    /// <summary>
    /// Closes the current screen and shows again the one it was opened from.
    /// </summary>
    public void BackUI()
    {
        // With currentUI None or unregistered, nothing happens.
        UIController controller = GetController(currentUI);
        if (controller == null)
        {
            return;
        }
        UIType pre = controller.preUI;
        controller.DestroyView();
        // With None the screen just closes; DestroyView has already made None current.
        if (pre != UIType.None)
        {
            currentUI = pre;
            // Because pre is already current, a fresh load here keeps pre's own preUI instead of
            // pointing it at itself.
            ShowUI(pre);
        }
    }

    /// <summary>
    /// Loaded and not hidden.
    /// </summary>
    public bool LoadedUI(UIType type)
    {
        UIController controller = GetController(type);
        // A hidden screen counts as not loaded here; IsHideUI covers that case.
        return controller != null && controller.View != null && !controller.hidden;
    }

    public bool IsHideUI(UIType type)
    {
        UIController controller = GetController(type);
        return controller != null && controller.View != null && controller.hidden;
    }

    public void Refresh(UIType type)
    {
        // Needs a registered type; an unknown one makes GetController return null.
        GetController(type).Refresh();
    }

    public void SetUIDepth(UIType type, UIDepth depth)
    {
        GetController(type).SetDepth(depth);
    }

    /// <summary>
    /// false turns off every shown view at once; true turns those back on.
    /// </summary>
    public void EnableAllLoadUI(bool enable)
    {
        // Only views whose own object is active are taken, so views already off stay off when
        // enabling again.
        if (!enable)
        {
            foreach (UIController controller in controllers.Values)
            {
                if (controller.View != null && controller.View.gameObject.activeSelf)
                {
                    controller.View.gameObject.SetActive(false);
                    disabledViews.Add(controller.View.gameObject);
                }
            }
            return;
        }
        foreach (GameObject view in disabledViews)
        {
            // A view destroyed meanwhile compares equal to null and is skipped.
            if (view != null)
            {
                view.SetActive(true);
            }
        }
        disabledViews.Clear();
    }

    /// <summary>
    /// Back to the plan being worked on: closes the pages opened over it and makes the drawing
    /// view (2D) or the mini view (3D) current.
    /// </summary>
    public void DrawOrDecorate()
    {
        // DrawView wins only when loaded and not hidden; otherwise MiniView becomes current,
        // loaded or not.
        UIType work = LoadedUI(UIType.DrawView) ? UIType.DrawView : UIType.MiniView;
        foreach (UIController controller in new List<UIController>(controllers.Values))
        {
            // Closes loaded, non-resident Forward-layer screens, keeping PurePersonalView open.
            if (controller.View != null && controller.uiLayer == UILayer.Forward && !controller.resident
                && controller.uiType != UIType.PurePersonalView)
            {
                controller.DestroyView();
            }
        }
        // Set after the loop because each DestroyView may have moved currentUI to that screen's
        // preUI.
        currentUI = work;
    }

    public void VRUIMask(bool show)
    {
        // Searched on each call; without a VRMask child under the root nothing happens.
        Transform mask = uiRoot.Find("VRMask");
        if (mask != null)
        {
            mask.gameObject.SetActive(show);
        }
    }

    public Sprite GetSprite(string name)
    {
        // Loads from a Resources folder; a missing sprite gives null.
        return Resources.Load<Sprite>("UI/Sprites/" + name);
    }

    public void Release()
    {
        // Drops controllers without closing their views; DoInit must run again before ShowUI finds
        // any screen.
        controllers.Clear();
        disabledViews.Clear();
        currentUI = UIType.None;
    }

    private Transform LayerRoot(UILayer layer)
    {
        switch (layer)
        {
            case UILayer.Back:
                return uiBack;
            case UILayer.Middle:
                return uiMiddle;
            // Any layer other than Back or Middle goes under the front root.
            default:
                return uiForward;
        }
    }
}
