/*
 * Holds the application-wide view state in the static CurState and Is2DView, which HotKeyManager
 * and PickerManager read. Awake sets the start state. Start registers the ambient-brightness
 * listener and the camera-switch callback. Update recomputes Is2DView from the current UI before
 * polling hotkeys. Each finished camera switch is mapped to a ViewState whose handler resets the
 * picker layer mask, Is2DView or the plan's render state. OnReturn removes the registrations Start
 * made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class Main : MonoBehaviour
{
    [Header("测试:")] public bool Independent;

    private ViewState LastState;

    public static ViewState CurState = ViewState.None;

    public static bool Is2DView;

    private void Awake()
    {
        Main.CurState = ViewState.VFirInterface;
        Main.Is2DView = true;
        // Disables Unity logging, so the Debug.Log calls elsewhere produce no output.
        Debug.logger.logEnabled = false;
    }

	// Use this for initialization
	void Start () {
        UIInit();
    }

    void OnGUI()
    {

    }
	
	// Update is called once per frame
	void Update () {
        // Only the three listed UIs count as 3D. Because this runs every frame, any Is2DView value
        // set by the view handlers is overwritten in the next Update.
        if(Singleton<UIManager>.Instance.currentUI == UIType.MiniView
            || Singleton<UIManager>.Instance.currentUI == UIType.DecorateSortView
            || Singleton<UIManager>.Instance.currentUI == UIType.DecorateGoodsView)
        {
            Is2DView = false;
        }else
        {
            Is2DView = true;
        }
        // Runs after the update so the hotkeys see this frame's Is2DView.
        HotKeyManager.HotKey();
    }

    void UIInit()
    {
        if (GameObject.Find("UIRoot"))
        {
            GameObject.Find("UIRoot").transform.position = new Vector3(0f, 0f, 100f);
        }
        EventDispatcher.AddListener<float>(MyEventType.ChangeAmbientBrightness, LightManager.SetAmbient);
        
        CameraControl.OnSwitchCameraDone += SwitchViewState;

        ISingleton<PlansManager>.Instance.UIInit();
    }

    void OnReturn()
    {
        EventDispatcher.RemoveListener<float>(MyEventType.ChangeAmbientBrightness, LightManager.SetAmbient);

        CameraControl.OnSwitchCameraDone -= SwitchViewState;
        ISingleton<PlansManager>.Instance.OnReturn();
    }

    IEnumerator SwitchRenderState(bool isin)
    {
        // ~(1 << 9) sets every bit except bit 9, so picking hits every layer except 9.
        PickerManager.LayerMask =  ~ (1 << 9);

        if (GameobjectManager.Instance != null && CurState != ViewState.VLayoutView)
        {
            GameobjectManager.Instance.SetCoordinateCamera(0);
        }

        // Waits frame by frame until PlansManager has a current plan, then switches the plan's
        // render state.
        while (ISingleton<PlansManager>.Instance.curplan == null)
        {
            yield return null;
        }
        Common.CurPlan.SwitchRenderState(CurState);
    }

    void BrowView()
    {
        if (Is2DView)
            Is2DView = false;
        StartCoroutine(SwitchRenderState(false));
    }

    void FirstView()
    {
        StartCoroutine(SwitchRenderState(true));
    }

    void SwitchTopView()
    {
        StartCoroutine(SwitchRenderState(false));
        Is2DView = true;
        PickerManager.LayerMask = ~ (1 << 9);
    }

    void SwitchBottom()
    {
        Is2DView = true;
        // Only layer 14 is pickable from below.
        PickerManager.LayerMask = 1 << 14;
    }

    void SwitchCloseUp(bool enable)
    {
        if (enable)
        {
            PickerManager.LayerMask = Camera.main.cullingMask;
            InputManager.Instance.PickObjectClear();
            ISingleton<LightManager>.Instance.SetSunColor(CurState);
        }
        else
        {
            PickerManager.LayerMask =  ~ (1 << 9);
            // Requires a picked object that carries a GameobjectManager; otherwise this throws.
            GameobjectManager.curpickedobj.GetComponent<GameobjectManager>().enabled = true;
            ISingleton<LightManager>.Instance.SetSunColor(CurState);
        }
    }

    void Switch2DView()
    {
        Is2DView = true;
        StartCoroutine(SwitchRenderState(true));
    }

    void SwitchVrView()
    {
        InputManager.Instance.PickObjectClear();
    }
    //第一视角、鸟瞰视角、俯视
    void FirstState()
    {
        CurState = Main.Is2DView ? ViewState.VLayoutView : ViewState.VFspView;
    }
    /// <summary>
    /// 切换视角状态
    /// </summary>
    /// <param name="lastView"></param>
    /// <param name="currentView"></param>
    private void SwitchViewState(CameraView lastView,CameraView currentView)
    {
        // Once in mobile view, camera switches no longer change the state.
        if (CurState == ViewState.VMobileView)
            return;
        // The casts map camera views to view states by underlying enum value, not by name.
        CurState = (ViewState)currentView;
        LastState = (ViewState)lastView;
        SwitchViewState(Main.CurState);
    }

    void SwitchViewState(ViewState _VState)
    {
        Debug.Log(_VState);
        // None and unlisted states do nothing.
        switch (_VState)
        {
            case ViewState.VOverlook:
                BrowView();
                break;
            case ViewState.VFspView:
                FirstView();
                break;
            case ViewState.VTopView:
                SwitchTopView();
                break;
            case ViewState.VBottomView:
                SwitchBottom();
                break;
            case ViewState.VCloseUpView:
                SwitchCloseUp(true);
                break;
            case ViewState.VLayoutView:


                Switch2DView();

                break;
            case ViewState.VVrView:
                SwitchVrView();
                break;
            case ViewState.None:
                break;
            default:
                break;
        }
    }
}
