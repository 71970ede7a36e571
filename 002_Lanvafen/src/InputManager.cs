/*
 * Turns mouse and VR input into object selection and camera control. Each Update, unless PreUpdate
 * blocks it, polls click, hold, right-click and button-release sources in a fixed order. Every
 * source that fires sets inputstate and is dispatched through InputActions, which raycasts through
 * PickerManager and then runs the matching handler. Press handlers decide whether the camera may
 * move, while release handlers select or clear the picked object by moving the GameobjectManager
 * component onto it. A hold sets a flag that makes the next selection attempt do nothing, so
 * releasing after a hold leaves the selection as it was.
 */
using System.ComponentModel.Design.Serialization;
using WELDAREX.Extand;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    #region Property
    /// <summary>
    /// This is set in Start, so it stays null until this component's first frame has started.
    /// </summary>
    public static InputManager Instance;
    public GameObject curobj;

    private InputState inputstate = InputState.None;



    internal InputState Inputstate
    {
        get { return inputstate; }
        set { inputstate = value; }
    }

    List<InputAct> InputActions;

    private InputBehavice clickbhv;
    private InputBehavice click2bhv;
    RaycastHit hitInfo;
    Transform dragob;
    bool drag;
    bool hold;
    float curtime;
    #endregion

    #region API
    void Start()
    {
        Instance = this;

        // Replacing the callback with an empty lambda lets callers invoke it without a null check.
        CallBackEvent.InputClickEvent = ()=> { };

        click2bhv = new InputClick2Behavice();
        clickbhv = new InputClickBehavice();
        
		InputActionInit ();
    }

    void Update()
    {
        // PreUpdate returns true to skip all input for this frame.
        if (PreUpdate())
        {
            return;
        }

		// 鼠标进入某个相机位置区域
        if (InputPag.Instance.InputStation(0))
        {
            // Station is recorded in inputstate but never dispatched.
            inputstate = InputState.Station;
        }
        // Several sources can fire in one frame; each dispatches its own handler in this order,
        // and inputstate keeps the last one.
        if (clickbhv.ExecuteBehavious<bool>())
        {
            inputstate = InputState.Click;
            SwitchInputState(inputstate);
        }
        // No InputAct exists for Click2 or DoubleClick, so these dispatches find no action and do
        // nothing.
        if (click2bhv.ExecuteBehavious<bool>())
        {
            inputstate = InputState.Click2;
            SwitchInputState(inputstate);
        }
		if (InputPag.Instance.InputDoubleClick())
		{
			inputstate = InputState.DoubleClick;
			SwitchInputState(inputstate);
		}
        if (InputPag.Instance.InputHold(0) || InputPag.Instance.InputHold(1))
        {
            inputstate = InputState.Hold;
            SwitchInputState(inputstate);
        }

		if (Input.GetMouseButtonDown (1))
		{
			inputstate = InputState.RightClick;
			SwitchInputState(inputstate);
		}         
        

        if (InputPag.Instance.InputClickUp(0))
        {
            inputstate = InputState.ClickUpLeft;
            SwitchInputState(inputstate);
        } 
        if (InputPag.Instance.InputClickUp(1))
        {
            inputstate = InputState.ClickUpRight;
            SwitchInputState(inputstate);
        }
    }

    private void LateUpdate()
    {
        // Pressing o casts a ray from a fixed point above the origin through
        // PickerManager.DrawRay.
        if (Input.GetKeyDown("o"))
        {   
            Vector3 p1 = new Vector3(0, 100, 0);
            Vector3 angle = new Vector3(-3.5f, -90.5f, 5.3f);
            PickerManager.Instance.DrawRay(p1, angle);
        }
    }

    bool PreUpdate()
    {
        if (CameraControl.Instance == null)
        {
            Debug.Log("cameracontrol is null");
            return true;
        }
        // Input is ignored in these views, in VR view and while a copy is in progress; the UI hit
        // flag is checked last.
        if (Main.CurState == ViewState.VLayoutView
            || Main.CurState == ViewState.VFirInterface
            || Main.CurState== ViewState.VCloseUpView
            || CameraControl.Instance.CurrentView==CameraView.VRView
            || GameobjectManager.CopyProcess.IsCopyModel)
        {
            return true;
        }
        if (IsOverUI())
        {
            return true;
        }
        return false;
    }

    #endregion

    #region Assemble
    void InputActionInit()
    {
        // Each state maps to one handler. Left and right presses share HitInfo_Click, and both
        // releases share HitInfo_Up.
        InputActions = new List<InputAct>() { 
			new InputAct(InputState.Click,HitInfo_Click),
			new InputAct(InputState.RightClick,HitInfo_Click),
			new InputAct(InputState.Hold,HitInfo_Hold),
			new InputAct(InputState.ClickUpLeft,HitInfo_Up),
			new InputAct(InputState.ClickUpRight,HitInfo_Up),
		};
    }

    public static List<Rect> GuiRange = new List<Rect>();

    /// <summary>
    ///  判断是否在UI上触发
    /// </summary>
    /// <returns></returns>
    bool OverUI()
    {
        // 1 Unity 针对场景UI点击后不会触发场景射线，因为交互处理区域不同
        UnityEngine.EventSystems.PointerEventData tmp = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        tmp.position = Input.mousePosition;
        List<UnityEngine.EventSystems.RaycastResult> l = new List<UnityEngine.EventSystems.RaycastResult>();
        // True when the EventSystem raycast at the mouse position hits any UI element.
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(tmp, l);
        return l.Count > 0;
    }


    /// <summary>
    /// 根据状态机切换 方法
    /// </summary>
    /// <param name="state"></param>
    void SwitchInputState(InputState state)
    {
        // List.Find returns a default InputAct, whose action is null, when no entry matches; that
        // makes the dispatch a no-op.
        InputProgress(InputActions.Find((item) => { return item.state == state; }).action);
    }


    /// <summary>
    /// 处理射线ray
    /// </summary>
    /// <param name="Action">可执行方法</param>
    void InputProgress(Action Action)
    {
        if (Action!=null)
        {
            // The raycast runs before the handler, so PickerManager.HitObj reflects this frame's
            // pointer.
            PickerManager.LayerInit();
            PickerManager.RayHit();
            Action.Invoke();
        }
    }


    public static bool isplaying = true;
    /// <summary>
    /// 处理射线ray  检测点击事件
    /// </summary>
    void HitInfo_Click()
    {
        curtime = Time.time;
        // Pressing on the already selected object turns camera control off and clears forbit, if
        // its layer is below 10, above 14, or 14 without ceiling_ in its name. Any other press,
        // such as on an unselected object or a selected layer-12 object, turns the camera on and
        // sets forbit.
        if (PickerManager.HitObj && (curobj == PickerManager.HitObj)  &&  (PickerManager.HitObj.layer < 10 || PickerManager.HitObj.layer > 14 || (PickerManager.HitObj.layer == 14 && !PickerManager.HitObj.name.Contains("ceiling_"))))
        {
            EnableCameraControl(false);
            GameobjectManager.forbit = false;
        }
        else
        {
            EnableCameraControl(true);
            GameobjectManager.forbit = true;
        }

    }

    void HitInfo_Click2()
    {
        // Selection runs only when the hit is null or on layer 8 or 10 to 14, and no XYZ axis
        // handle is selected.
        if (IsItem() && !CoordinateXYZ.XYZIsselected)
        {
            PickedObjProgress();
        }
    }

    void HitInfo_Hold()
    {
        hold = true;
    }


    void HitInfo_Up()
    {
        // A release first tries selection, then always restores camera control and clears forbit.
        HitInfo_Click2();
        GameobjectManager.forbit = false;
        EnableCameraControl(true);
    }
    

    /// <summary>
    /// 处理射线ray  检测被选中的object    只检测hitobj  未用于棋盘格和墙面
    /// </summary>
    void PickedObjProgress()
    {
        // A hold since the last selection attempt uses up this attempt without changing the
        // selection.
        if (hold)
        {
            hold = false;
            return;
        }
        GameobjectManager.forbit = false;
        // 处理射线检测到的对象 hitobject
        if (PickerManager.HitObj != null && curobj != PickerManager.HitObj && PickerManager.HitObj.name != "floor")
        {
            if (curobj != null && curobj.GetComponent<GameobjectManager>() != null)
            {
                Destroy(curobj.GetComponent<GameobjectManager>());
            }
            curobj = PickerManager.HitObj;
            curobj.AddComponent<GameobjectManager>();
        }
        else if (curobj == PickerManager.HitObj || PickerManager.HitObj == null || PickerManager.HitObj.name == "floor")
        {
            PickObjectClear();
        }
    }

    void _PickedObjProgress()
    {
        if (PickerManager.HitObj == null)
        {
            return;
        }
        PickObjectClear();
    }

    void EnableCameraControl(bool enable)
    {
        CameraControl.Instance.EnableBehaviour = enable;
    }

    public void PickObjectClear()
    {
        if (curobj != null)
        {
            if (curobj.GetComponent<GameobjectManager>() != null)
            {
                Destroy(curobj.GetComponent<GameobjectManager>());
            }
            curobj = null;
        }
        // EnableCamera turns camera control on and sets forbit whatever its argument.
        EnableCamera(false);

    }


    /// <summary>
    /// Selects from code: the given object replaces the raycast hit and goes through the same hold
    /// check and selection rules.
    /// </summary>
    public void PickObject(GameObject hitob)
    {
        PickerManager.HitObj = hitob;
        PickedObjProgress();
    }

    public void VRHitPicked(int clickstate)
    {
        // 1 is a press, 2 a release and 3 a hold; other values are ignored.
        if (clickstate == 1)
        {
            HitInfo_Click();
        }
        else if (clickstate == 2)
        {
            HitInfo_Up();
        }
        else if (clickstate == 3)
        {
            HitInfo_Hold();
        }
    }

    System.Collections.IEnumerator HitProgress()
    {
        // Waits until the frame has rendered, then dispatches the current state.
        yield return new WaitForEndOfFrame();
        SwitchInputState(inputstate);
    }

    public void EnableCamera(bool forbit)
    {
        EnableCameraControl(true);
        GameobjectManager.forbit = true;
    }

    public bool IsOverUI()
    {
        return MJInput.AlreadyHitUI;
    }
    #endregion

    bool IsItem()
    {
        // A null hit counts as an item, which lets a release over empty space clear the selection.
        if (PickerManager.HitObj == null)
        {
            return true;
        }
        if (PickerManager.HitObj.layer == 8 || PickerManager.HitObj.layer == 10 || PickerManager.HitObj.layer == 11 || PickerManager.HitObj.layer == 12 || PickerManager.HitObj.layer == 13 || PickerManager.HitObj.layer == 14)
        {
            return true;
        }
        return false;
    }




    /// <summary>
    /// Pairs an input state with the handler that SwitchInputState runs for it.
    /// </summary>
    private struct InputAct
    {
        public InputState state;
        public Action action;
        public InputAct(InputState state, Action action)
        {
            this.state = state;
            this.action = action;
        }
    }

	void InputTest()
	{
		// Logs the current view state and the hit object's name on a left press.
		if (Input.GetMouseButtonDown(0))
		{
			if (PickerManager.HitObj)
			{
				Debug.Log(Main.CurState+",,,,"+PickerManager.HitObj.name);
			}
		}
	}



   
}
