/*
 * Runs as a component added to the picked object and drives editing of the selected item. Start
 * registers this instance as Instance and curpickedobj, and resolves the static furniture
 * component. It also creates the move gizmo, then a coroutine selects the owning room, loads the
 * decorate control menu and subscribes to its events. Menu, gizmo and key events become an
 * ObjBehaviour. Editing behaviours go through furniture.SetParam and are recorded as commands,
 * which are pushed on mouse release. Other behaviours open views, replacement lists or copy mode.
 * OnDisable undoes the subscriptions and the camera setup, and OnDestroy removes the gizmo and
 * closes the menu; the static fields carry the selection across instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Assets.Script;
using Lanvafen.MelvoVio.Models;
using House;
using House.Wall;

using UnityEngine;

using WELDAREX.Extand;

public class GameobjectManager : MonoBehaviour
{
    /// <summary>
    /// Per-frame behaviours run by Update while hlenble is set; Start adds the highlight behaviour.
    /// </summary>
    private List<IBehavious> ObjBehavices = new List<IBehavious>();

    public static GameobjectManager Instance;


    public bool hlenble = true;

    /// <summary>
    /// Static so that CopyProcess and other items' copy code can read the selected item; set by
    /// GetFurniture in Start.
    /// </summary>
    public static BaseItemComponent furniture;

    public static bool ispicking = false;
    public static GameObject curpickedobj;

    /// <summary>
    /// While true, Update skips behaviours, command execution, release saving and the move check,
    /// but the Delete, Comma, copy and P keys still work.
    /// </summary>
    public static bool forbit = false;

    /// <summary>
    /// Current behaviour from the menu, keys or gizmo; PushCommand resets it to None.
    /// </summary>
    private ObjBehaviour objbehaviour;

    /// <summary>
    /// Last command stored by AddCommand, pushed and cleared by PushCommand.
    /// </summary>
    private ICommand curcommand;

    /// <summary>
    /// True from the first BehaviourRespond until PushCommand, so only the first response in a
    /// sequence sets furniture.isnewcommand.
    /// </summary>
    public static bool newcommanded = false;

    private bool enable720 = false;

    string ctrlname;//交换中心的名字

    private GameObject xyz;//坐标轴

    GameobjectHighLightBehavious objhighlight;

    string DecorateControlPath = "UI/Prefabs/Control/DecorateControl";

    private DecorateControlView MenuControler;

    GameObject cam;

    #region VR操作相关
    public static bool IsVR = false;
    public static Vector3 vrpos = Vector3.zero;
    #endregion

    /// <summary>
    /// Destroying the component on the picked object runs its OnDisable and OnDestroy, which
    /// release the menu, gizmo and event handlers.
    /// </summary>
    public static void Hide()
    {
        if (curpickedobj != null && curpickedobj.GetComponent<GameobjectManager>() != null)
        {
            Destroy(curpickedobj.GetComponent<GameobjectManager>());
        }
    }
    /// <summary>
    /// GetFurniture must run before InitCoordinate, which reads furniture; OnSelect starts last and
    /// waits a frame before it uses the menu.
    /// </summary>
    void Start()
    {
        Instance = this;
        objhighlight = new GameobjectHighLightBehavious(transform);
        ObjBehavices.Add(objhighlight);
        curpickedobj = this.gameObject;
        ispicking = true;
        GetFurniture();
        InitCoordinate();
        StartCoroutine(OnSelect());

    }
    void Update()
    {
        if (!forbit)
        {
            foreach (var behavice in ObjBehavices)
            {
                if (hlenble)
                {
                    behavice.ExecuteBehavious();
                }
            }
            this.ExecuteCommand();

            // On left release with an item selected, its parameters are saved unless the behaviour
            // is Remove. The command begun by the first BehaviourRespond is then pushed as one
            // step.
            if (InputPag.Instance.InputClickUp(0) && furniture && furniture.decitem != null)
            {
                if (objbehaviour != ObjBehaviour.Remove)
                {
                    furniture.SaveParam();
                }
                if (newcommanded)
                {
                    PushCommand();
                }
            }
            //功能快捷键
            if (InputPag.Instance.InputStation(0) && !CopyProcess.IsCopyModel)
            {
                TransBehaviour();
            }
        }
        // The Delete key applies Remove and pushes it at once, without waiting for a mouse
        // release.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            objbehaviour = ObjBehaviour.Remove;
            SwitchBehaviour(ObjBehaviour.Remove.ToString());
            PushCommand();
        }
        // GetKey is checked, so DeleteAItem runs on each frame both keys stay held; on the first
        // frame the plain Delete branch above also runs.
        if (Input.GetKey(KeyCode.RightControl) && Input.GetKey(KeyCode.Delete))
        {
            Debug.Log("delete right");
            DataManager.DeleteAItem(furniture.decitem.itemid);
        }
        if (Input.GetKeyDown(KeyCode.Comma))
        {
            // Comma rotates only frame and wall items.
            if (furniture is FrameItem || furniture is WallItem)
            {
                objbehaviour = ObjBehaviour.Rotate;
                SwitchBehaviour(ObjBehaviour.Rotate.ToString());
            }
        }
        // Copy keys and clicks are polled every frame, whatever forbit is.
        CopyProcess.CopyItem();
        if (Input.GetKeyDown(KeyCode.P))
        {
            furniture.decitem.decorateplan.room.Printfwallid();
        }
    }

    void OnDestroy()
    {
        if(objhighlight != null)objhighlight.Destroy();
        if (xyz != null)
        {
            Destroy(xyz);
        }
        GUIManager.Close(DecorateControlPath);
    }
    /// <summary>
    /// Removes every handler that OnSelect added and puts CoordsCam back under "Main", disabled. It
    /// then ends copy mode, so a new selection starts without it.
    /// </summary>
    public void OnDisable()
    {
        OwnRoomSelected(false);
        
        CoordinateXYZ.OnTransBehaviour -= OnTransBehaviour;

        if (MenuControler)
        {
            MenuControler.OnObjectBehaviour -= OnSwitchBehaviour;
            MenuControler.OnScaleBehaviour -= OnSwitchBehaviour;
            MenuControler.OnTransBehaviour -= OnSwitchBehaviour;
            MenuControler.OnLightingBehaviour -= OnSwitchBehaviour;
        }
        if (cam)
        {
            cam.GetComponent<Camera>().enabled = false;
            cam.transform.parent = GameObject.Find("Main").transform;
        }
        furniture.OnDisable();
        CopyProcess.DisableCopy();
    }
    /// <summary>
    /// Static copy mode. Ctrl+C or the Copy menu calls PreCopy, which turns the mode on and swaps
    /// the cursor. While it is on, each left click places a copy of the selected item at the mouse
    /// ray. A right click, or an "error" result from placement, turns it off.
    /// </summary>
    internal class CopyProcess
    {
        public static void CopyItem()
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.C))
                {
                    PreCopy();
                }
            }
            if (Input.GetMouseButtonDown(0) && IsCopyModel)
            {
                int gooid = int.Parse(GameobjectManager.furniture.decitem.itemgoodsid);
                // The GoodsItem is rebuilt from the selected item: itemgoodsid must parse as an
                // int, and itemlayer is turned into a two-letter code by GetLayer.
                GoodsItem gi = new GoodsItem()
                {
                    Id = int.Parse(GameobjectManager.furniture.decitem.itemgoodsid),
                    Layer = GetLayer(GameobjectManager.furniture.decitem.itemlayer),
                    ResType = GameobjectManager.furniture.decitem.itemobjtype,
                    Bundle = GameobjectManager.furniture.decitem.itempath,
                    Size = GameobjectManager.furniture.decitem.itemsize,
                };
                string str = string.Empty;
                if (gi != null)
                {
                    str = CopyItem(gi);
                }
                // Placement reports failure as the string "error", which ends copy mode.
                if (gi == null || str == "error")
                {
                    GameobjectManager.CopyProcess.DisableCopy();
                }
            }
            if (Input.GetMouseButtonDown(1) && IsCopyModel)
            {
                DisableCopy();
            }
        }


        public static void PreCopy()
        {
            IsCopyModel = true;
            Cursor.SetCursor(Resources.Load<Texture2D>("Textures/cursor_copy"), new Vector2(0, 128), CursorMode.Auto);
        }
        /// <summary>
        /// Turns numeric item layers into the same two-letter codes DefaultDecorateData stores as
        /// Goods Id; for example 12, 20 and 102 all give "QM", and 110 or any unlisted value gives
        /// an empty string.
        /// </summary>
        static string GetLayer(int layer)
        {
            string str = string.Empty;
            switch (layer)
            {
                case 10:
                case 100:
                    str = "DM";
                    break;
                case 11:
                    str = "MD";
                    break;
                case 20:
                case 12:
                case 102:
                    str = "QM";//墙面
                    break;
                case 13:
                    str = "CK";
                    break;
                case 14:
                    str = "DD";
                    break;
                case 16:
                    str = "TJ";
                    break;
                case 17:
                    str = "DJ";
                    break;
                case 21:
                    str = "YT";//洋台
                    break;
                case 22:
                    str = "CT";//橱柜
                    break;
                case 110://软装
                    str = string.Empty;
                    break;
            }
            return str;
        }

        /// <summary>
        /// With Shift held in copy mode, the hit point is locked to one axis through the picked
        /// object. For the object at (0,0,0) and a hit at (3,0,1), |dx| = 3 ≥ |dz| = 1, so z is set
        /// to 0, giving (3,0,0); ties keep x.
        /// </summary>
        internal static void ShiftCopy()
        {
            if (IsCopyModel)
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    Vector3 dis = Common.CurPlan.decoratemanager.curhitpoint - curpickedobj.transform.position;
                    dis = dis.Abs();
                    if (dis.x >= dis.z)
                    {
                        Common.CurPlan.decoratemanager.curhitpoint.z = curpickedobj.transform.position.z;
                    }
                    else if (dis.x < dis.z)
                    {
                        Common.CurPlan.decoratemanager.curhitpoint.x = curpickedobj.transform.position.x;
                    }
                }
            }
        }

        private static string CopyItem(GoodsItem goods)
        {
            string error = string.Empty;
            // The ray goes from the main camera through the current input screen position.
            var ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
            error = Common.CurPlan.decoratemanager.UIGragToDecorate1(goods, ray);
            return error;
        }


        public static void DisableCopy()
        {
            IsCopyModel = false;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

       [DllImport("user32.dll")]
       public static extern int SetCursorPos(int x, int y);  
        public static bool IsCopyModel = false;
    }

    /// <summary>
    /// The plan's command manager only runs while a furniture component is set.
    /// </summary>
    public void ExecuteCommand()
    {
        if (furniture)
        {
            Common.CurPlan.commandmanager.ExeBehavious();
        }
    }

    public void UpdataObj()
    {
        UpdataCoordinate();
    }
    /// <summary>
    /// Waits one frame before selecting the room; handlers are added only when the item has a
    /// decitem, and OnDisable removes them.
    /// </summary>
    IEnumerator OnSelect()
    {
        yield return null;
        OwnRoomSelected(true);
        if (furniture!=null&&furniture.decitem != null)
        {
            furniture.ItemInit();
            MenuControler = GetControler();
            while (MenuControler == null)
            {
                yield return new WaitForEndOfFrame();
            }
            CoordinateXYZ.OnTransBehaviour += OnTransBehaviour;
            MenuControler.OnObjectBehaviour += OnSwitchBehaviour;
            MenuControler.OnTransBehaviour += OnSwitchBehaviour;
            MenuControler.OnScaleBehaviour += OnSwitchBehaviour;
            MenuControler.OnLightingBehaviour += OnSwitchBehaviour;
        }
    }
    /// <summary>
    /// Turns the single-bit Behaviour value into an ObjBehaviour index: 0 stays 0, otherwise log2 +
    /// 1, so 1 gives 1 and 8 gives 4.
    /// </summary>
    private void OnSwitchBehaviour<T>(Behaviour behaviour,T param)
    {
        int be = (int)behaviour;
        objbehaviour = (ObjBehaviour)(int)(be == 0 ? 0 : Mathf.Log(be, 2) + 1);
        SwitchBehaviour(param);
    }

    /// <summary>
    /// Editing behaviours go through BehaviourRespond and become commands. Light and More set
    /// parameters with no command, and the rest open menu actions through MouseDownMenu.
    /// </summary>
    private void SwitchBehaviour<T>(T param)
    {
        switch (objbehaviour)
        {
            case ObjBehaviour.Remove:
            case ObjBehaviour.Rotate:
            case ObjBehaviour.Face:
            case ObjBehaviour.Mirror:
            case ObjBehaviour.Switch:
            case ObjBehaviour.Scale:
            case ObjBehaviour.Trans:
                BehaviourRespond(param);
                break;
            case ObjBehaviour.Light:
                furniture.SetParam<T>(objbehaviour, param);
                break;
            case ObjBehaviour.More:
                furniture.SetParam<T>(objbehaviour, param);
                break;
            case ObjBehaviour.Closeup:
                MouseDownMenu(2);
                break;
            case ObjBehaviour.Buy:
                MouseDownMenu(3);
                break;
            case ObjBehaviour.Replace:
                MouseDownMenu(4);
                break;
            case ObjBehaviour.Copy:
                MouseDownMenu(5);
                break;
            case ObjBehaviour.None:
                break;
        }
    }
    /// <summary>
    /// Slot 2 opens the goods view for this wall object or for the furniture's object, 4 raises the
    /// replace list for the item's goods id, and 5 enters copy mode; slot 3 does nothing.
    /// </summary>
    public void MouseDownMenu(int fun)
    {
        switch (fun)
        {
            case 1:
                furniture.Remove();
                break;
            case 2:
                if (furniture.decitem != null)
                {
                    MaterialControl.EnterGoodsView
                        (gameObject.layer == (int)GLayer.GL_WALL ? gameObject : furniture.gameObject, furniture.decitem.itemid);
                }
                break;
            case 3:
                break;
            case 4:
                EventDispatcher.TriggerEvent(MyEventType.ReplaceList, furniture.goodid);
                break;
            case 5:
                CopyProcess.PreCopy();
                break;
        }
    }

    /// <summary>
    /// Only the first response before a push marks the furniture as a new command; later ones add
    /// to the same sequence until PushCommand.
    /// </summary>
    private void BehaviourRespond<T>(T param)
    {
        if (!newcommanded)
        {
            furniture.isnewcommand = true;
        }
        furniture.SetParam<T> (objbehaviour, param);
        AddCommand(furniture.GetCommand(objbehaviour));
        newcommanded = true;
    }
    /// <summary>
    /// A null command leaves curcommand unchanged.
    /// </summary>
    private void AddCommand(ICommand command)
    {
        if (command != null)
        {
            curcommand = command;
            ISingleton<PlansManager>.Instance.curplan.commandmanager.AddCommand(command);
        }
    }
    /// <summary>
    /// Only Command instances are pushed, but the pending state is cleared in every case.
    /// </summary>
    private void PushCommand()
    {
        if (curcommand != null && curcommand is Command)
        {
            Common.CurPlan.commandmanager.OnPush(curcommand as Command);
        }
        curcommand = null;
        newcommanded = false;
        objbehaviour = ObjBehaviour.None;
    }
//通用方法：获取模型脚本
    private void GetFurniture()
    {
        // Wall-hung and plinth objects take their component from a child named "door"; without
        // one, a placeholder component is used.
        if (gameObject.layer == (int)GLayer.GL_WALLHANG ||
            gameObject.layer == (int)GLayer.GL_PLINTH)
        {
            if (transform.Find("door"))
            {
                GetFurniture(transform.Find("door").gameObject);
            }
            else
            {
                GetFurniture(null);
            }
        }
        else
        {
            GetFurniture(gameObject);
        }
    }

    private void GetFurniture(GameObject go)
    {
        if (go)
        {
            // This path assumes the wall object's parent name matches a child under
            // HouseType.House + "/Walls/".
            if (go.layer == (int)GLayer.GL_WALL)//对于墙直接挂的物体其 furniture为 墙上的所有组件
            {
                furniture = GameObject.Find(HouseType.House + "/Walls/" + go.transform.parent.name)
                    .GetComponent<WallItem>();
            }
            else
            {
                furniture = go.GetComponent<BaseItemComponent>();
            }
        }
        else
        {
            // With no object, furniture becomes a BaseItemComponent that is attached to no
            // GameObject.
            furniture = new BaseItemComponent();
        }
    }

    /// <summary>
    /// 开启关闭物体高亮
    /// </summary>
    /// <param name="enable"></param>
    public void SwitchHightLight(bool enable)
    {
        if (enable)
        {
            objhighlight.EnableHightLight();

        }
        else
        {
            objhighlight.UnableHightLight();
        }
    }
    /// <summary>
    /// 切换中心的事件中心
    /// </summary>
    /// <param name="param"></param>
    private void OnTransBehaviour(string param)
    {
        // Also subscribed to CoordinateXYZ.OnTransBehaviour, so gizmo drags and the move input
        // share this path.
        objbehaviour = ObjBehaviour.Trans;
        SwitchBehaviour( param);
    }

    /// <summary>
    /// Returns early without a decitem; otherwise it selects the room by plan name, then by the
    /// item's room name.
    /// </summary>
    private void OwnRoomSelected(bool selected)
    {
        if (furniture.decitem == null)
        {
            return;
        }
        string planname = furniture.decitem.decorateplan.planname;
        if (furniture.decitem != null && RoomManager.Instance.rooms.ContainsKey(planname))
        {
            RoomManager.Instance.rooms[planname][furniture.decitem.itemroomname].Select(selected);
        }
    }
    /// <summary>
    /// The menu opens reversed only after a right-click release. It is anchored by layer: a closet
    /// uses the room centre, a wall uses the face centre raised by half the house height, and a
    /// ceiling object named "ceiling" uses the room centre at full height. Anything else is
    /// anchored to this object.
    /// </summary>
    private DecorateControlView GetControler()
    {
        if (furniture.decitem == null)
        {
            return null;
        }
        bool reverse = false;
        if (InputManager.Instance.Inputstate == InputState.ClickUpLeft)
        {
            reverse = false;
        }
        else if (InputManager.Instance.Inputstate == InputState.ClickUpRight)
        {
            reverse = true;
        }
        object pos = new object();
        switch (gameObject.layer)
        {
            case (int)GLayer.GL_CLOSET:
                pos = furniture.decitem.decorateplan.room.center;
                break;
            case (int)GLayer.GL_WALL:
                if (furniture.decitem != null)
                {
                    pos = furniture.decitem.decorateplan.room.FindFace(transform.parent.name).facecenter
                        + new Vector3(0, HouseType.Height * 0.5f, 0);
                }
                else
                {
                    pos = new Vector3(0, -100, 0);
                }
                break;
            case (int)GLayer.GL_CEILINGUP:
                if (transform.name.Contains("ceiling"))
                {
                    pos = furniture.decitem.decorateplan.room.center + new Vector3(0, HouseType.Height, 0);
                }
                else
                {
                    pos = gameObject;
                }
                break;
            default:
                pos = gameObject;
                break;
        }

        return GUIManager.Load(DecorateControlPath, pos, reverse, furniture.Obparam) as DecorateControlView;
    }

    /// <summary>
    /// Moves are ignored over UI, without a picked hit object, or while the gizmo itself is
    /// selected, and are allowed only for im_jiaju, im_ceiling and im_walldecor items.
    /// </summary>
    private void TransBehaviour()
    {
        if (InputManager.Instance.IsOverUI())
        {
            return;
        }
        if (PickerManager.HitObj != null && !CoordinateXYZ.XYZIsselected)
        {
            if (furniture.decitem != null)
            {
                if (furniture.decitem.itemtype == ItemType.im_jiaju || furniture.decitem.itemtype == ItemType.im_ceiling || furniture.decitem.itemtype == ItemType.im_walldecor)
                {
                    OnTransBehaviour("trans");
                    if (xyz != null)
                    {
                        UpdataCoordinate();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 初始化中心
    /// </summary>
    private void InitCoordinate()
    {
        // Only a FurnitureItem whose decitem is ITransable gets the gizmo and the coordinate
        // camera.
        if (!(furniture is FurnitureItem) || furniture.decitem == null || !(furniture.decitem is ITransable))
        {
            return;
        }

        SetCoordinateCamera(0);

        xyz = Instantiate(Resources.Load<GameObject>("Perfab/XYZ2"));
        xyz.transform.parent = GameObject.Find("Main").transform;
        UpdataCoordinate();

    }
    /// <summary>
    /// 更新中心位置
    /// </summary>
    public void UpdataCoordinate()
    {
        // The gizmo sits half the collider height below the pivot for ceiling items and half above
        // for im_jiaju items; a 0.8 high collider gives −0.4 or +0.4. Wall decor uses the pivot.
        if (xyz)
        {
            Vector3 offset = Vector3.zero;
            if (furniture.decitem.itemtype == ItemType.im_walldecor)
            {
                offset = Vector3.zero;
            }
            else if (furniture.decitem.itemtype == ItemType.im_ceiling)
            {
                offset = new Vector3(0, -gameObject.GetComponent<Collider>().bounds.size.y * 0.5f, 0);
            }
            else if (furniture.decitem.itemtype == ItemType.im_jiaju)
            {
                offset = new Vector3(0, gameObject.GetComponent<Collider>().bounds.size.y * 0.5f, 0);
            }
            xyz.transform.position = transform.position + offset;
        }
        
    }
    #region 坐标轴相机操作
    /// <summary>
    /// Parents CoordsCam to the main camera at zero local offset so it follows the view. In top and
    /// bottom views it turns orthographic and copies the main camera's orthographic size.
    /// </summary>
    public void SetCoordinateCamera(int state)
    {
        if(!cam)cam = GameObject.Find("Main/CoordsCam");
        cam.GetComponent<Camera>().orthographic = false;
        cam.GetComponent<Camera>().enabled = true;
        cam.transform.parent = Camera.main.transform;

        cam.transform.localPosition = Vector3.zero;
        cam.transform.localEulerAngles = Vector3.zero;
        if (Main.CurState == ViewState.VTopView || Main.CurState == ViewState.VBottomView)
        {
            cam.GetComponent<Camera>().orthographic = true;
            cam.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
        }
    }
    #endregion
    #region VR操作
    /// <summary>
    /// Sets the static VR flag and position before the move check; nothing here resets IsVR.
    /// </summary>
    public void VRBehaviour(Vector3 pos)
    {
        IsVR = true;
        vrpos = pos;
        TransBehaviour();
    }
    #endregion
}
