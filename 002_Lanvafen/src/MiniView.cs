/*
 * Drives the mini-map panel: two toggle buttons show or hide the map group and the tool group, an
 * arrow expands the menu, and clicks on the navigation camera's floor objects select or enter
 * rooms. WhenAwake wires these handlers and hides the panels. Update records each mouse press and,
 * on release, uses HitIsValid so that only short, still clicks count as room picks. Entering a
 * room while already roaming calls MiniModel.Calcule to place the camera.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 方案导航视图
/// </summary>
public class MiniView : ViewPresenter
{
    public ImageView display;
    public ImageView tool;
    ToggleButton tb_tool;

    public RectTransform group;
    public CanvasGroup menu;
    public CanvasGroup toolGroup;

    public ImageView godraw;
    public ImageView arraw;

    public ImageView goDecorate;

    #region 按钮组

    public ButtonView list;
    public ButtonView praste;
    public ButtonView copy;
    public ButtonView onekey;

    public ButtonView save;
    public ButtonView rotate;
    public ButtonView info;
    public ButtonView clear;

    public ButtonView vrfunction;
    public ButtonView capture;
    public ButtonView filter;
    public ButtonView panorama;
    public ButtonView share;
    public ButtonView quit;
    public ButtonView lighting;
    #endregion


    //常量
    //小地图展开/收回Y方向浮动值
    private const float normalSizeY = 642;
    private const float expandSizeY = 902;

    //导航视图自定义按键
    private RaycastHit hit;
    /// <summary>
    /// Position and time of the last press while the map is open; HitIsValid and the long-press
    /// check in Update compare against them.
    /// </summary>
    private Vector3 lastMouseDown;
    private float mouseDownTime;

    /// <summary>
    /// Hides the map group and its menu (alpha 0) at start, and keeps rotate disabled until
    /// SelectHouseUIChange(true).
    /// </summary>
    protected override void WhenAwake()
    {
        ToggleButton tb = display.GetComponentInChildren<ToggleButton>();
        tb.ClickAction += DisplayMiniView;

        group = m_transform.Find("Group") as RectTransform;
        group.gameObject.SetActive(false);

        tb_tool = tool.GetComponentInChildren<ToggleButton>();
        tb_tool.ClickAction += DisplayTool;

        toolGroup = m_transform.Find("ToolGroup").GetComponent<CanvasGroup>();

        //小地图
        menu = group.Find("Menu").GetComponent<CanvasGroup>();
        menu.alpha = 0;
        menu.gameObject.SetActive(false);
        arraw.AddClickListener(Expand);
        rotate.Interactable = false;
    }

    void DisplayMiniView(GameObject go)
    {
        // The group's active state is the toggle's state; the button's parent grows from 81 to 93
        // high while the map is open.
        var curActivity = group.gameObject.activeSelf;
        group.gameObject.SetActive(!curActivity);
        (go.transform.parent as RectTransform).sizeDelta = new Vector2(81, curActivity ? 81 : 93);
        CameraControl.Instance.OpenNavView = !curActivity;
        // Closing clears each room's camera and opening gives each room the 3D camera; all rooms
        // of the current plan are visited.
        if (curActivity)
        {
            foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.SetNullCamera();
            }
        }
        else
        {
            foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
            {
                item.Value.Set3DCamera();
            }
        }
    }

    void DisplayTool(GameObject go)
    {
        (go.transform.parent as RectTransform).sizeDelta = new Vector2(81, toolGroup.alpha == 1 ? 81 : 93);
        if (toolGroup.alpha == 0)
        {
            toolGroup.gameObject.SetActive(true);
            toolGroup.DOFade(1, 0.25f).Play();
            CanvasGroup cg = tool.gameObject.GetComponent<CanvasGroup>();
            if (cg == null)
            {
                cg = tool.gameObject.AddComponent<CanvasGroup>();
            }
            // While open, the tool button takes no raycasts, so closing comes from the press check
            // in Update; raycasts return only after the fade-out completes.
            cg.blocksRaycasts = false;
        }
        else
        {
            toolGroup.DOFade(0, 0.25f).OnComplete(() =>
           {
               toolGroup.gameObject.SetActive(false);

               CanvasGroup cg = tool.gameObject.GetComponent<CanvasGroup>();
               if (cg == null)
               {
                   cg = tool.gameObject.AddComponent<CanvasGroup>();
               }
               cg.blocksRaycasts = true;
           }).Play();
        }
    }

    /// <summary>
    /// Grows the group to 520 by 902 and fades the menu in 0.1 s later, or fades the menu out and
    /// shrinks back to 642 after 0.1 s; the arrow icon flips when each animation ends.
    /// </summary>
    void Expand(GameObject go)
    {
        if (menu.alpha == 0)
        {
            (group.transform as RectTransform).DOSizeDelta(new Vector2(520, expandSizeY), 0.25f).OnComplete(() =>
            {
                arraw.MyTransform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }).Play();

            menu.gameObject.SetActive(true);
            menu.DOFade(1, 0.25f).SetDelay(0.1f).Play();
        }
        else
        {
            menu.DOFade(0, 0.25f).OnComplete(() =>
            {
                menu.gameObject.SetActive(false);
                arraw.MyTransform.GetChild(0).localRotation = Quaternion.identity;
            }).Play();

            (group.transform as RectTransform).DOSizeDelta(new Vector2(520, normalSizeY), 0.25f).SetDelay(0.1f).Play();
        }
    }

    public void GoDecorate(bool go)
    {
        // Ignored while drawing; hiding clicks an active map toggle first, so DisplayMiniView runs
        // its close path before the button is hidden.
        if (LineDraw.State != DrawState.none) return;
        if (go)
        {
            display.gameObject.SetActive(true);
            goDecorate.gameObject.SetActive(false);
        }
        else
        {
            ToggleButton tb = display.GetComponentInChildren<ToggleButton>();
            if (tb != null && tb.isActive)
            {
                tb.OnClick();
            }
            display.gameObject.SetActive(false);
            goDecorate.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            if (group.gameObject.activeSelf)
            {
                // Press data is only recorded while the map is open.
                mouseDownTime = Time.time;
                lastMouseDown = Input.mousePosition;
            }

            if (toolGroup.gameObject.activeSelf)
            {
                // Passes a callback that clicks the tool toggle, closing the tool group.
                UIUtility.IsHitUI(toolGroup.transform, null, () =>
                {
                    tb_tool.OnClick();
                });
            }
        }
        if (Input.GetMouseButtonUp(1) && HitIsValid)
        {
            if (GlobalValue.JZ && hit.collider.transform.parent == GlobalValue.JZ.Find("Floor").transform)
            {
                GameObject go = hit.collider.gameObject;
                // The room id is the floor object's name with its first six characters removed,
                // and it is used only if the plan's room table has that key.
                string roomName = go.name.Remove(0, 6);
                if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomName))
                {
                    EnterRoom(roomName);
                }
            }
        }

        if (Input.GetMouseButtonUp(0) && HitIsValid)
        {

            if (GlobalValue.JZ && hit.collider.transform.parent == GlobalValue.JZ.Find("Floor").transform)
            {
                GameObject go = hit.collider.gameObject;
                string roomName = go.name.Remove(0, 6);
                if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomName))
                {
                    // A left release enters the room after a press longer than 0.5 s, or in
                    // roaming view when another room is picked; otherwise the room is only
                    // selected.
                    if (Time.time - mouseDownTime > 0.5f || (CameraControlView.CameraView == CameraView.RoamingView && DecorateMenuModel.curSelectRoomId != roomName))
                    {
                        EnterRoom(roomName);
                    }
                    else
                    {
                        Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomName].Select();
                    }
                }
            }
        }
    }

    /// <summary>
    /// True for a click that moved less than the square root of 5 (about 2.2 pixels) and that hits
    /// layer 10 (mask 1024) within 200 units of the navigation camera and passes the UI check;
    /// because of the &amp;&amp; order, hit is set only when the raycast runs.
    /// </summary>
    bool HitIsValid
    {
        get
        {
            return
            (Input.mousePosition - lastMouseDown).sqrMagnitude < 5 &&
            Physics.Raycast(CameraControl.Instance.NavViewCamera.ScreenPointToRay(Input.mousePosition), out hit, 200f, 1024) &&
            UIUtility.IsHitUI(base.transform, null, null);
        }
    }

    public void EnterRoom(string roomName)
    {
        // Selection runs before Calcule, which picks its room from
        // DecorateMenuModel.curSelectRoomId.
        if (DecorateMenuModel.curSelectRoomId != roomName)
        {
            Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomName].Select();
        }

        if (CameraControlView.CameraView != CameraView.RoamingView)
        {
            GUIManager.Load("UI/Prefabs/Control/CameraControl", CameraView.RoamingView);
        }
        else//处于漫游模式
        {
            Vector3 camPos = Vector3.zero;
            Vector2 camLookAt = Vector2.zero;
            Vector3 look = Vector3.zero;
            Vector3 topLook = Vector3.zero;
            // Calcule fills camPos with the layout centre, look with the free spot and topLook
            // with the room's middle; only look and topLook are used.
            MiniModel.Calcule(ref camPos, ref look, ref topLook, ref camLookAt);

            CameraControl.Instance.GetCameraBehaviour(CameraView.RoamingView).CorrectPosition(look, topLook);
        }
    }

    public override void Show(System.Action callback = null)
    {
        // Only marks the view as shown; the callback is never invoked.
        state = ViewPresenter.UIState.Show;
    }


    public void SelectHouseUIChange(bool select)
    {
        // Rotate is enabled only while a house is selected.
        if (select)
        {
            if (!rotate.Interactable)
            {
                rotate.Interactable = true;
            }
        }
        else
        {
            if (rotate.Interactable)
            {
                rotate.Interactable = false;
            }
        }
    }
}
