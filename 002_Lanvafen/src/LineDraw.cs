/*
 * Handles mouse and keyboard input on a 2D floor-plan view. While the static State is drawline or
 * drawrect, Update sends each frame to DrawLine or DrawRectUpdate, which place helper points,
 * preview lines and length labels and pass finished segments to DataGenerator.AddWall and then
 * Generate. In any other state, a left press raycasts plan vertices, walls, doorways and rooms
 * into showInfoObj. DragFunc turns a large enough drag into one of the drag states, and the button
 * release commits the move through DataController and returns State to none. Snapping uses the
 * shared align vector and the displayAlignX/Y flags, which the align checks set and OnGUI paints
 * as full-screen guide lines. Ctrl+Z and Ctrl+Y call undo and redo, and every write to State also
 * toggles the system cursor and UI raycast blocking.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Lanvafen.Http;
using System;
using HousePlanTool;
using Lanvafen.MelvoVio.Models;

public partial class LineDraw : MonoBehaviour
{
    /// <summary>
    /// Grows by 1.5 per second in UpdateLinePos. While it is above 1 the typed length shows with a
    /// trailing bar, and above 2 it wraps to 0, so the bar blinks roughly every two thirds of a
    /// second.
    /// </summary>
    public static float cursorTime = 0;
    /// <summary>
    /// Value that DataController.alignRange gets back when left Control is released; pressing
    /// Control sets that range to 0.
    /// </summary>
    public const float alignRange = 0.5f;

    /// <summary>
    /// Lower bound for the click safety distance in DrawLine, which is max(0.05 × orthographicSize,
    /// 0.3): at size 4 the zoom term is 0.2 so 0.3 applies, at size 10 it is 0.5.
    /// </summary>
    private static float boxcolliderSafeDistance = 0.3f;

    /// <summary>
    /// Backing field is public and is read directly in several places; assigning it directly skips
    /// the cursor and raycast side effects of the State setter below.
    /// </summary>
    public static DrawState state = DrawState.none;
    public static DrawState State
    {
        get { return state; }
        set
        {
            state = value;
            // Both drawing modes hide the system cursor; OnGUI then draws myCursor at the pointer
            // instead.
            if (state == DrawState.drawline || state == DrawState.drawrect)
            {
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = true;
            }
            // Any state other than none, including the drag states, stops the main and mini views
            // from blocking raycasts so clicks reach the plan. Going back to none restores both,
            // but only once MainView has been loaded.
            if (state != DrawState.none)
            {
                Singleton<UIManager>.Instance.GetController(UIType.MainView).View.ViewGroup.blocksRaycasts = false;
                Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.ViewGroup.blocksRaycasts = false;
            }
            else
            {
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
                {
                    Singleton<UIManager>.Instance.GetController(UIType.MainView).View.ViewGroup.blocksRaycasts = true;
                    Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.ViewGroup.blocksRaycasts = true;
                }
            }
        }
    }

    /// <summary>
    /// When set, UpdateLinePos places the preview end with AlignCrossPoint relative to startPos
    /// instead of AlignPoint.
    /// </summary>
    public static bool isCrossDraw;
    /// <summary>
    /// Name of the vertex being dragged. DragFunc sets it from the press raycast, every left
    /// release clears it, and an empty value makes DragFunc skip the vertex move.
    /// </summary>
    public static string curVertexId;

    private Transform drawVertexParent;
    private Transform drawLineParent;
    private Material helplineMat;
    private Texture alignX;
    private Texture alignY;
    private Camera m_Camera;
    private GameObject pointPrefab;
    private GameObject currentPoint;
    /// <summary>
    /// Start and end of the segment being drawn, in plan coordinates. GlobalValue.initVec2 means
    /// unset, so endPos != initVec2 is the test for "at least one point is already placed".
    /// </summary>
    public Vector2 startPos;
    public Vector2 endPos;
    private float lastClickTime; //连续点击间隔时间
    /// <summary>
    /// Preview renderer of the current segment; each CreateHelperLine replaces it with a new one.
    /// </summary>
    private LineRenderer line;
    /// <summary>
    /// Label for the line being drawn. It is the same object as rectchicun[0], so line drawing and
    /// the first rectangle edge share one label.
    /// </summary>
    private ChiCunController chicun;
    /// <summary>
    /// Corners written by DrawRecting in the order pos1, (pos2.x, pos1.y), pos2, (pos1.x, pos2.y);
    /// rectline[i] and rectchicun[i] show the edge from corner i to corner (i + 1) % 4.
    /// </summary>
    private Vector2[] rectVert;
    private LineRenderer[] rectline;
    private ChiCunController[] rectchicun;
    private bool displayAlignX;
    private bool displayAlignY;
    /// <summary>
    /// Snap target: x is only meaningful while displayAlignX is true, and y only while
    /// displayAlignY is true.
    /// </summary>
    private Vector2 align;
    /// <summary>
    /// Object under the last left press. GetPrefabHouse also sets it to a newly placed item so that
    /// item follows the mouse at once.
    /// </summary>
    public GameObject showInfoObj;
    /// <summary>
    /// Shared raycast result: DragFunc reads the vertex id from its collider name and OneDrawDone
    /// takes its position, so both depend on the most recent raycast in Update or DrawLine.
    /// </summary>
    private RaycastHit hit;

    /*初始化场景*/
    private void Awake()
    {
        // Preview markers and lines are parented here so ResetHelperLine can clear them by
        // destroying every child.
        drawLineParent = GlobalValue._2DParent.Find("drawLineParent");
        drawVertexParent = GlobalValue._2DParent.Find("drawVertexParent");

        pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
        helplineMat = Resources.Load<Material>("Line/Materials/helpline");
        alignX = Resources.Load<Texture>("Line/Textures/alignX");
        alignY = Resources.Load<Texture>("Line/Textures/alignY");

        myCursor = Resources.Load<Texture2D>("Line/Textures/cursor");
        // Cached so OnGUI can size the software cursor without querying the texture each frame.
        cursorWidth = myCursor.width;
        cursorHeight = myCursor.height;

        // Goes through the property so the cursor and view raycast state start consistent; with
        // State none the setter touches the views only if MainView is loaded.
        State = DrawState.none;
        Singleton<DataGenerator>.Instance.Clear();
    }

    //初始环境检测
    private void Start()
    {
        // First camera, inactive ones included, under Views/LayoutView. It is used for most
        // screen/world conversions and raycasts here, while zoom thresholds read
        // Camera.main.orthographicSize.
        m_Camera = GameObject.Find("Views").transform.Find("LayoutView").GetComponentsInChildren<Camera>(true)[0];

        isCrossDraw = false;
        curVertexId = string.Empty;
        lastMousePos = startPos = endPos = GlobalValue.initVec2;
        displayAlignX = displayAlignY = false;
        align = new Vector2(GlobalValue.initVec2.x, GlobalValue.initVec2.y);

        rectVert = new Vector2[4];
        rectline = new LineRenderer[4];
        rectchicun = new ChiCunController[4];
        Transform rectList = GlobalValue._2DParent.Find("HelpObj");
        // HelpObj must have at least four children, each with a LineRenderer and a "chicun" child
        // carrying a ChiCunController.
        for (int i = 0; i < 4; i++)
        {
            Transform rect = rectList.GetChild(i);
            rectline[i] = rect.GetComponent<LineRenderer>();
            rectchicun[i] = rect.transform.Find("chicun").GetComponent<ChiCunController>();
        }
        chicun = rectchicun[0];

        showInfoObj = null;

        VertexMoves = new List<Vertex>();
        rightKeyPos = new Vector2();
        inputString = string.Empty;
        control = false;
    }

    private void OnEnable()
    {
        // The Clear event runs both GlobalValue.Clear and ResetHelperLine. OnDisable and OnDestroy
        // remove the same three handlers.
        EventDispatcher.AddListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, GlobalValue.Clear);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, ResetHelperLine);
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, GlobalValue.Clear);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, ResetHelperLine);
    }

    private void GetInput()
    {

        // Shortcuts and label visibility only apply while the layout camera is enabled.
        if (m_Camera.enabled)
        {
            // Room name labels are hidden once the view is zoomed out past orthographicSize 12.
            if (Camera.main.orthographicSize > 12f)
            {
                Singleton<DataController>.Instance.NameParent.gameObject.SetActive(false);
            }
            else
            {
                Singleton<DataController>.Instance.NameParent.gameObject.SetActive(true);
            }

            // control tracks whether left Control is held. While it is held,
            // DataController.alignRange is 0; on release it goes back to alignRange (0.5).
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                control = true;
                DataController.alignRange = 0;
            }
            if (Input.GetKeyDown(KeyCode.Z) && control)
            {
                // The rollback flag is raised only for the duration of StepRollback. The undo also
                // closes the open info, wall and vertex views and clears the selected room id.
                HousePlanHelper.UndoRedo.rollback = true;
                HousePlanHelper.UndoRedo.StepRollback();
                ViewHelper.Close();
                DecorateMenuModel.curSelectRoomId = null;
                //如果墙视图开着
                Singleton<WallManager>.Instance.CloseAB();
                //如果顶点视图开着
                Singleton<VertexManager>.Instance.CloseView();
                HousePlanHelper.UndoRedo.rollback = false;
            }
            if (Input.GetKeyDown(KeyCode.Y) && control)
            {
                // Redo closes no views, unlike undo.
                HousePlanHelper.UndoRedo.StepForward();
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                control = false;
                DataController.alignRange = alignRange;
            }
        }
    }

    private void Update()
    {
        // Runs before the UI check below, so undo and redo still work while the pointer is over
        // UI.
        GetInput();

        // A pointer over UI blocks all plan interaction unless GuideController.guide is set.
        if (EventSystem.current.IsPointerOverGameObject() && !GuideController.guide) { return; }

        if (State == DrawState.drawline)
        {
            // While drawing, any selection and info view is dropped every frame.
            showInfoObj = null;
            ViewHelper.Close();
            DrawLine();
        }
        else if (State == DrawState.drawrect)
        {
            showInfoObj = null;
            ViewHelper.Close();
            DrawRectUpdate();
        }
        else
        {
            //平面图有墙体，且数量大于0
            if (Singleton<DataController>.Instance.WallsParent && Singleton<DataController>.Instance.WallsParent.childCount > 0)
            {
                // If showInfoObj is already set, for example by GetPrefabHouse, the press does not
                // raycast again, so the placed item stays the drag target.
                if (Input.GetMouseButtonDown(0))
                {
                    Singleton<VertexManager>.Instance.CloseView();
                    if (showInfoObj) { return; }

                    // The hit is kept in the shared hit field. The press position goes into
                    // lastMousePos as a world point, which is the baseline for the click-or-drag
                    // tests and for total drag offsets.
                    if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20f, 33792))
                    {
                        lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
                        // Only objects whose direct parent is one of the four plan parents become
                        // selection candidates.
                        if (hit.collider.transform.parent == Singleton<DataController>.Instance.VertexsParent ||
                        hit.collider.transform.parent == Singleton<DataController>.Instance.WallsParent ||
                        hit.collider.transform.parent == Singleton<DataController>.Instance.DoorwayParent ||
                        hit.collider.transform.parent == Singleton<DataController>.Instance.RoomsParent)
                        {
                            showInfoObj = hit.collider.gameObject;
                            GlobalValue.selectWallColor = new Color32(2, 98, 255, 1 * 255);
                        }
                        if (GlobalValue.JZ && hit.collider.transform.parent == GlobalValue.JZ.Find("Floor"))
                        {
                            showInfoObj = hit.collider.gameObject;
                            GlobalValue.selectWallColor = new Color32(2, 98, 255, 1 * 255);

                            // A hit on a floor piece is mapped to the room whose name is the floor
                            // name without its first six characters; if no such room exists,
                            // nothing is selected.
                            string name = showInfoObj.name.Remove(0, 6);
                            Transform t = Singleton<DataController>.Instance.RoomsParent.Find(name);
                            if (t != null)
                            {
                                showInfoObj = t.gameObject;
                            }
                            else
                            {
                                showInfoObj = null;
                            }
                        }
                    }
                    else
                    {
                        // Clicking empty space goes through the setter, restoring the cursor and
                        // UI raycasts.
                        State = DrawState.none;
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    // While the button is held, DragFunc decides whether the press has become a
                    // drag and moves things.
                    DragFunc();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    Vector2 currMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
                    if (showInfoObj)
                    {
                        // Counts as a click when the squared world distance from the press is
                        // below 0.01 × orthographicSize. At size 10 that is 0.1, about 0.32 units;
                        // walls also open their AB view unless copySetting is on.
                        if ((currMousePos - lastMousePos).sqrMagnitude < 0.01f * Camera.main.orthographicSize)
                        {
                            ViewHelper.Close();
                            ISelect select = Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name);
                            if (select != null)
                            {
                                WallController wall = select as WallController;
                                if (wall != null)
                                {
                                    if (!GlobalValue.copySetting)
                                    {
                                        wall.ShowAB();
                                    }
                                }
                                select.Select();
                            }
                        }
                    }

                    if (State != DrawState.none)
                    {
                        // Room and wall drags are committed with the total offset since the press,
                        // vertex drags with the moved vertex list, and doorway drags through
                        // MoveEndAction.
                        if (state == DrawState.dragRect)
                        {
                            Singleton<DataController>.Instance.DragRoomAction(VertexMoves, currMousePos - lastMousePos);
                        }
                        else if (state == DrawState.dragpoint)
                        {
                            Singleton<DataController>.Instance.DragVertexAction(VertexMoves);
                        }
                        else if (state == DrawState.dragline)
                        {
                            Singleton<DataController>.Instance.DragWallAction(VertexMoves, currMousePos - lastMousePos);
                        }
                        else if (state == DrawState.dragwidget)
                        {
                            DoorwayController doorway = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name];
                            doorway.MoveEndAction();
                        }

                        if (state != DrawState.dragwidget)
                        {
                            // If EffectiveDrag returns true, a room just placed from a prefab
                            // (dragDraw) is deleted again and any other drag is undone by one
                            // rollback step; if it returns false, MoveUpdate applies the move.
                            if (Singleton<DataController>.Instance.EffectiveDrag())
                            {
                                if (dragDraw)
                                {
                                    draging = false;
                                    // go's name is the room key, as created in GetPrefabHouse.
                                    Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][go.name].Delete();
                                }
                                else
                                {
                                    HousePlanHelper.UndoRedo.StepRollback(1);
                                }
                            }
                            else
                            {
                                Singleton<DataGenerator>.Instance.MoveUpdate();
                            }
                            // These resets and refreshes run for every non-doorway drag, whichever
                            // branch above was taken.
                            draging = false;
                            dragDraw = false;
                            displayAlignX = displayAlignY = false;
                            Singleton<VertexManager>.Instance.DrawDownVertexSet();
                            Singleton<DataGenerator>.Instance.UpdateAllVertexList();
                            Singleton<DataController>.Instance.UpdateMoveRoomArea();
                            Singleton<DataController>.Instance.MoveInfoClear();
                        }
                        else
                        {
                            draging = false;
                            // Doorway drags reset selflength instead of refreshing vertices and
                            // room areas.
                            selflength = 0f;
                        }

                        go = null;

                        // If one of the calls above already put State back to none, only the views
                        // are closed; otherwise State is reset here through the setter.
                        if (State == DrawState.none)
                        {
                            ViewHelper.Close();
                            //如果墙视图开着
                            Singleton<WallManager>.Instance.CloseAB();
                            //如果顶点视图开着
                            Singleton<VertexManager>.Instance.CloseView();
                        }
                        else
                        {
                            State = DrawState.none;
                        }
                    }

                    // Every release, drag or click, clears the vertex id and the selection.
                    curVertexId = string.Empty;
                    showInfoObj = null;
                    if (EventSystem.current.IsPointerOverGameObject() || ViewHelper.View == null)
                    {
                        return;
                    }
                    // With an info view open, a second Camera.main raycast of 1000 units closes it
                    // when nothing is hit, or when the hit is not on layer 15 and not a floor
                    // piece. If GlobalValue.JZ is null, a hit never closes it.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, 33792))
                    {
                        if (hit.collider.gameObject.layer != 15
                            && GlobalValue.JZ
                            && hit.collider.transform.parent != GlobalValue.JZ.Find("Floor"))
                        {
                            ViewHelper.Close();
                        }
                    }
                    else
                    {
                        ViewHelper.Close();
                    }
                }
                else
                {
                    // Also runs with no button pressed, so an item just placed by GetPrefabHouse
                    // follows the pointer before any click.
                    DragFunc();
                }
            }
        }
    }
    //鼠标绘制
    public Texture2D myCursor;
    /// <summary>
    /// Cursor texture size, filled in Awake.
    /// </summary>
    private int cursorWidth;
    private int cursorHeight;
    private void OnGUI()
    {
        if (!Cursor.visible)
        {
            Vector3 cursorPos = Input.mousePosition;
            // GUI coordinates start at the top, so the y value is flipped and raised by the
            // texture height, putting the texture's bottom-left corner on the pointer.
            GUI.DrawTexture(new Rect(cursorPos.x, (Screen.height - cursorPos.y) - cursorHeight, cursorWidth, cursorHeight), myCursor);
        }

        if (displayAlignX)
        {            
            if (State == DrawState.drawline || State == DrawState.dragpoint || state == DrawState.drawrect || state == DrawState.dragline)
            {
                // Vertical guide one pixel wide at the screen x of align.x, drawn only in the
                // drawing and point or line drag states.
                GUI.DrawTexture(new Rect(m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).x, 0, 1, Screen.height), alignX);
            }
        }
        if (displayAlignY)
        {
            if (State == DrawState.drawline || State == DrawState.dragpoint || state == DrawState.drawrect || state == DrawState.dragline)
            {
                // Horizontal guide; Screen.height - 1 - y turns the camera's bottom-up screen y
                // into GUI's top-down y.
                GUI.DrawTexture(new Rect(0, Screen.height - 1 - m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).y, Screen.width, 1), alignY);
            }
        }
    }

    void OnDestroy()
    {
        // Same removals as OnDisable.
        EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, GlobalValue.Clear);
        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, ResetHelperLine);
    }

    /// <summary>
    /// True from placing a room in GetPrefabHouse until the release, so a rejected drag deletes
    /// that new room instead of undoing a step.
    /// </summary>
    private bool dragDraw;
    /// <summary>
    /// Static flag set while any drag is moving something and cleared on release.
    /// </summary>
    public static  bool draging;

    /// <summary>
    /// Mixed units: during selection and drags it is a world plan point; in DrawLine it holds a
    /// screen position, from Input.mousePosition or WorldToScreenPoint; in DrawRectUpdate it is the
    /// first corner in plan coordinates, with initVec2 meaning none.
    /// </summary>
    private Vector2 lastMousePos;
    /// <summary>
    /// Chosen once at the start of a vertex drag and reused by DragPointAlignCheck to exclude the
    /// vertices moving together.
    /// </summary>
    private bool angleMove;


    /// <summary>
    /// Vertices prepared at drag start and passed back to DataController when the drag is
    /// committed.
    /// </summary>
    public List<Vertex> VertexMoves;

    public static float selflength;
    private void DragFunc()
    {
        // A right press while holding the item GetPrefabHouse just placed deletes that doorway or
        // room and ends the placement.
        if (Input.GetMouseButtonDown(1) && showInfoObj && showInfoObj == go)
        {
            if (showInfoObj.transform.parent == Singleton<DataController>.Instance.DoorwayParent)
            {
                Doorway d = HousePlanHelper.Plan.Doorways.Find(r => r.Id == showInfoObj.name);
                Singleton<DoorwayManager>.Instance.DeleteDoorway(d);
            }
            else
            {
                Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Id == showInfoObj.name);
                Singleton<RoomManager>.Instance.DeleteRoom(room);
            }
            dragDraw = false;
            go = null;
            Singleton<DataController>.Instance.MoveInfoClear();
            State = DrawState.none;
            return;
        }

        if (showInfoObj)
        {
            Vector2 currMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
            // lastMousePos is not updated during the drag, so moveOffset is always the total
            // offset since the press, not a per-frame delta.
            Vector2 moveOffset = currMousePos - lastMousePos;
            if (State == DrawState.none)
            {
                // Drag thresholds depend on zoom: vertices start after a squared offset above
                // 0.002 × orthographicSize, walls, rooms and doorways above 0.01 × size. At size
                // 10 that is about 0.14 and 0.32 units.
                if (moveOffset.sqrMagnitude <= 0.002f * Camera.main.orthographicSize) { return; }
                if (showInfoObj.transform.parent == Singleton<DataController>.Instance.VertexsParent)
                {
                    State = DrawState.dragpoint;
                    // The vertex id comes from the press raycast's collider name.
                    curVertexId = hit.collider.gameObject.name;
                    // Either the group returned by PrepareAngleMove or only this vertex moves. An
                    // empty list cancels the drag through the setter.
                    angleMove = Singleton<DataController>.Instance.CheckVertexOrAngleMove(curVertexId);
                    if (angleMove)
                    {
                        VertexMoves = Singleton<DataController>.Instance.PrepareAngleMove();
                    }
                    else
                    {
                        VertexMoves = Singleton<DataController>.Instance.PrepareVertexMoveSelf(curVertexId);
                    }
                    if (VertexMoves.Count == 0)
                    {
                        State = DrawState.none;
                    }
                }

                // A vertex press also reaches this check, but none of the branches below match its
                // parent.
                if (moveOffset.sqrMagnitude <= 0.01f * Camera.main.orthographicSize) { return; }
                if (showInfoObj.transform.parent == Singleton<DataController>.Instance.WallsParent)
                {
                    ViewHelper.Close();
                    GlobalValue.selectWallColor = new Color32(2, 98, 255, 1 * 255);
                    ISelect select = Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name);
                    WallController wall = select as WallController;
                    if (wall != null)
                    {
                        if (!GlobalValue.copySetting)
                        {
                            wall.ShowAB();
                        }
                    }
                    // Selecting the wall also shows its AB view unless copySetting is on.
                    select.Select();
                    State = DrawState.dragline;
                    VertexMoves = Singleton<DataController>.Instance.PrepareEdgeMove(showInfoObj);
                }
                else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.RoomsParent)
                {
                    ViewHelper.Close();
                    GlobalValue.selectWallColor = new Color32(2, 98, 255, 1 * 255);
                    Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
                    State = DrawState.dragRect;
                    // The room prepares its own vertex list for moving.
                    VertexMoves = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][showInfoObj.name].ParpaerMove();

                }
                else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.DoorwayParent)
                {
                    ViewHelper.Close();
                    Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
                    State = DrawState.dragwidget;
                    // The doorway prepares itself; VertexMoves is left unchanged for doorway
                    // drags.
                    Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name].ParpaerMove();
                }
            }

            if (State == DrawState.dragpoint)
            {
                if (showInfoObj)
                {
                    // Fills align and the displayAlign flags, which snap the pointer on each axis
                    // that has a match.
                    DragPointAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition), curVertexId);

                    if (displayAlignX) { currMousePos.x = align.x; }
                    if (displayAlignY) { currMousePos.y = align.y; }

                    if (curVertexId == string.Empty) { return; }

                    if (GlobalValue.copySetting)
                    {
                        // With copySetting on, the vertex keeps its stored y, so only horizontal
                        // movement is applied.
                        currMousePos = new Vector2(currMousePos.x, HousePlanExtension.GetVertexData(HousePlanHelper.Plan, curVertexId).y);
                    }
                    draging = true;

                    if (angleMove)
                    {
                        Singleton<DataController>.Instance.AngleMove(currMousePos);
                    }
                    else
                    {
                        Singleton<DataController>.Instance.VertexMove(curVertexId, currMousePos);
                    }

                    // Runs after either kind of vertex move so attached doorways follow the
                    // changed walls.
                    Singleton<DataController>.Instance.EdgeMoveChangeDoorway();
                }
            }
            else if (State == DrawState.dragline)
            {
                if (showInfoObj)
                {
                    draging = true;
                    // Receives the total offset since the press, as described above.
                    Singleton<DataController>.Instance.EdgeMove(moveOffset);
                }
            }
            else if (State == DrawState.dragRect)
            {
                if (showInfoObj)
                {
                    draging = true;
                    Singleton<DataController>.Instance.HouseMove(moveOffset);
                }
            }
            else if (State == DrawState.dragwidget)
            {
                if (showInfoObj)
                {
                    draging = true;
                    // The doorway reads the pointer position itself.
                    Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name].UpdatePosition();
                }
            }
        }
    }

    /// <summary>
    /// True while a rectangle's first corner is placed and the second is pending.
    /// </summary>
    bool newLine;
    /// <summary>
    /// Screen position of the right press. A release within 5 pixels of it counts as a right click
    /// that ends drawing, so a right drag does not.
    /// </summary>
    private Vector3 rightKeyPos;

    /// <summary>
    /// Length typed during line drawing, at most five characters of digits and one dot.
    /// </summary>
    public string inputString;
    bool control;
    //实例化线段
    private void DrawLine()
    {
        // A right click ends line drawing: the geometry is generated, helpers are cleared, and the
        // label gets its colour back with its fourth child hidden.
        if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5f)
        {
            Singleton<DataGenerator>.Instance.Generate();
            DrawDone();
            chicun.gameObject.GetComponent<TextMesh>().color = GlobalValue.chicunColor;
            chicun.gameObject.transform.GetChild(3).transform.gameObject.SetActive(false);
            return;
        }
        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }

        // Updates the guide flags and align from the pointer before this frame's clicks use them.
        DrawAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition));

        if (Input.GetMouseButtonDown(0))
        {
            //点的安全距离
            float pointSafeDistance = 0.5f * Camera.main.orthographicSize * 0.1f > boxcolliderSafeDistance ? 0.5f * Camera.main.orthographicSize * 0.1f : boxcolliderSafeDistance;
            // lastMousePos holds a screen position here, and both points go through
            // ScreenToWorldPoint, so clicks too close to the previous one are ignored.
            float f = Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition));
            if (f < pointSafeDistance) { return; }

            // After the first point, clicking an existing plan vertex or a helper marker more than
            // 0.5 units from the last click closes the chain: OneDrawDone ends the segment at that
            // marker's position.
            if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20f, 32768))
            {
                if (endPos != GlobalValue.initVec2)
                {
                    if (hit.collider.transform.parent == Singleton<DataController>.Instance.VertexsParent || hit.collider.transform.parent == drawVertexParent)
                    {
                        if (f > 0.5)
                        {
                            OneDrawDone();
                            return;
                        }
                    }
                }
            }

            #region PC端
            // ClickPosCheck may adjust endPos by reference before PCNewLine commits it.
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos);
            PCNewLine();
            // Stores the screen position, which the safety-distance tests above read.
            lastMousePos = Input.mousePosition;
            //清空输入
            inputString = string.Empty;
            #endregion
        }

        if (line)
        {
            // The label's fourth child is shown while a preview line exists.
            chicun.gameObject.transform.GetChild(3).transform.gameObject.SetActive(true);
            UpdateLinePos();
        }

        if (Input.GetMouseButtonUp(0))
        {
            //点的安全距离
            float pointSafeDistance = 0.5f * Camera.main.orthographicSize * 0.1f > boxcolliderSafeDistance ? 0.5f * Camera.main.orthographicSize * 0.1f : boxcolliderSafeDistance;
            // A release at the press position returns here, so only press-drag-release adds a
            // segment on release.
            if (Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition)) < pointSafeDistance) { return; }

            if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20f, 32768))
            {
                if (endPos != GlobalValue.initVec2)
                {
                    if (hit.collider.transform.parent == Singleton<DataController>.Instance.VertexsParent || hit.collider.transform.parent == drawVertexParent)
                    {
                        OneDrawDone();
                        return;
                    }
                }
            }


            #region iOS端
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos);
            // Unlike PCNewLine, this only extends an existing chain and never places a first
            // point.
            iOSNewLine();
            inputString = string.Empty;
            #endregion
        }
    }

    private void OneDrawDone()
    {
        // The closing wall ends at the hit marker's position, not at endPos. Helpers are cleared,
        // but State stays drawline, so a new chain can start.
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, Helper.Vec3ToVec2(hit.transform.position)));
        Singleton<DataGenerator>.Instance.Generate();
        ResetHelperLine(true);
    }

    private void PCNewLine()
    {
        if (endPos != GlobalValue.initVec2)
        {
            // Commits the previous preview segment. Markers are placed at every point AddWall
            // returns, and the line is made opaque to show it was committed.
            List<Vector2> others = Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, endPos));

            foreach (Vector2 v in others)
            {
                CreatePointTip(v);
            }
            line.material.SetColor("_Color", new Color(line.material.color.r, line.material.color.g, line.material.color.b, 1f));
        }

        if (endPos != GlobalValue.initVec2)
        {
            // The chain continues from the committed end. With no end yet, the first point is the
            // snapped pointer position.
            startPos = endPos;
        }
        else
        {
            AlignPoint(out startPos, Input.mousePosition);
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref startPos);
        }
        // Adding the point to AllVertexList lets DrawAlignCheck snap to it in later segments.
        if (!Singleton<DataGenerator>.Instance.AllVertexList.Contains(startPos))
        {
            Singleton<DataGenerator>.Instance.AllVertexList.Add(startPos);
        }

        CreatePointTip(startPos);
        CreateHelperLine();
    }

    private void iOSNewLine()
    {
        if (endPos != GlobalValue.initVec2)
        {
            List<Vector2> others = Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, endPos));
            foreach (Vector2 v in others)
            {
                CreatePointTip(v);
            }
            line.material.SetColor("_Color", new Color(line.material.color.r, line.material.color.g, line.material.color.b, 1f));

            startPos = endPos;
            if (!Singleton<DataGenerator>.Instance.AllVertexList.Contains(startPos))
            {
                Singleton<DataGenerator>.Instance.AllVertexList.Add(startPos);
            }

            CreatePointTip(startPos);
            CreateHelperLine();
        }
    }

    //放置特效点
    private void CreatePointTip(Vector2 position)
    {
        // Marker placed at height 6.05, laid flat and named by its position string. Its collider
        // is enlarged to 3 × 3 so the closing raycasts in DrawLine hit it easily.
        currentPoint = Instantiate(pointPrefab, Helper.Vec2ToVec3(position, 6.05f), Quaternion.Euler(new Vector3(90f, 0f, 0f)));
        currentPoint.layer = 15;
        currentPoint.transform.parent = drawVertexParent;
        currentPoint.name = position.ToString();

        BoxCollider collider = currentPoint.GetComponent<BoxCollider>();
        collider.size = new Vector3(3f, 3, collider.size.z);
    }

    private void CreateHelperLine()
    {
        GameObject line = new GameObject("L");
        line.transform.parent = drawLineParent;
        line.layer = 15;

        // Each segment gets its own material copy, so the alpha change in PCNewLine affects that
        // line only; both ends start at startPos until UpdateLinePos moves the end.
        this.line = line.AddComponent<LineRenderer>();
        this.line.positionCount = 2;
        this.line.startWidth = 0.1f;
        this.line.endWidth = 0.1f;
        this.line.material = new Material(helplineMat);
        this.line.SetPosition(0, Helper.Vec2ToVec3(startPos, HousePlanHelper.FloorHeight));
        this.line.SetPosition(1, Helper.Vec2ToVec3(startPos, HousePlanHelper.FloorHeight));
    }

    //画线时更新
    private void UpdateLinePos()
    {
        cursorTime += 1.5f * Time.deltaTime;

        // Keyboard length entry: characters typed this frame are applied in order.
        foreach (char c in Input.inputString)
        {
            if (c == "\b"[0])
            {
                if (inputString.Length != 0)
                {
                    inputString = inputString.Substring(0, inputString.Length - 1);
                }
            }
            else if (c == "\n"[0] || c == "\r"[0])//"\n" for mac, "\r" for windows
            {
                // Enter with an empty buffer is ignored.
                if (inputString.Length == 0)
                {
                    return;
                }
                // A length is committed only when the segment has a direction. Values above 25 are
                // rejected with an out-of-range error, and MyMathf.SetLength derives the new
                // endPos from the typed value and the current segment.
                if (startPos != endPos)
                {
                    float f = float.Parse(inputString, System.Globalization.CultureInfo.InvariantCulture);
                    if (f > 25)
                    {
                        inputString = string.Empty;
                        HTTPEvents.ErrorHandle(-1, InfoStr.Out_Of_Range);
                        return;
                    }
                    endPos = MyMathf.SetLength(f, startPos, endPos);
                    Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos);
                    line.SetPosition(1, Helper.Vec2ToVec3(endPos, HousePlanHelper.FloorHeight));

                    // After snapping, the typed segment is committed exactly as a click would be.
                    PCNewLine();
                }
                // Converts the new end back to a screen position so the next click's safety
                // distance is measured from it.
                lastMousePos = m_Camera.WorldToScreenPoint(new Vector3(endPos.x, 10, endPos.y));
                inputString = string.Empty;
            }
            else if (inputString.Length < 5)
            {
                // One dot is allowed and never as the first character: "12.5" is accepted, while a
                // leading "." is dropped. Characters past five are ignored.
                if (c == "."[0] && !inputString.Contains(c.ToString()) && inputString.Length > 0)
                {
                    inputString += c;
                }
                else
                {
                    int result;
                    if (Int32.TryParse(c.ToString(), out result))
                    {
                        inputString += c;
                    }
                }
            }
        }

        if (inputString.Length != 0)
        {
            // While a length is being typed, the label shows it and the pointer no longer moves
            // the preview end.
            chicun.gameObject.GetComponent<TextMesh>().color = GlobalValue.chicunColor;

            if (cursorTime - 1f > 0)
            {
                if (inputString.Length < 5)
                {
                    chicun.gameObject.GetComponent<TextMesh>().text = inputString + "|";
                }
                if (cursorTime > 2f)
                {
                    cursorTime = 0;
                }
            }
            else
            {
                chicun.gameObject.GetComponent<TextMesh>().text = inputString;
            }
        }
        else
        {
            // The end stays where it is while the pointer is within 0.05 × orthographicSize of
            // startPos.
            Vector3 screenPos = m_Camera.ScreenToWorldPoint(Input.mousePosition);
            //点的安全距离
            if (Vector2.Distance(new Vector2(screenPos.x, screenPos.z), startPos) < 0.5f * Camera.main.orthographicSize * 0.1f) { return; }

            if (isCrossDraw)
            {
                AlignCrossPoint(out endPos, Input.mousePosition, startPos);
            }
            else
            {
                AlignPoint(out endPos, Input.mousePosition);
            }
            line.SetPosition(1, Helper.Vec2ToVec3(endPos, HousePlanHelper.FloorHeight));

            // The label gets the segment length, its midpoint and its angle from the positive x
            // axis.
            chicun.UpdateInfo(Vector2.Distance(startPos, endPos), new Vector2((startPos.x + endPos.x) * 0.5f, (startPos.y + endPos.y) * 0.5f), MyMathf.GetDegree(startPos, endPos, Vector2.right), ChiCunController.ChiCunType.Mid);
        }
    }

    //画矩形更新
    private void DrawRectUpdate()
    {
        // A right click ends rectangle drawing the same way as line drawing, and also drops a
        // pending first corner.
        if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5f)
        {
            DrawDone();
            newLine = false;
            return;
        }
        if (Input.GetMouseButtonDown(1))
        {
            rightKeyPos = Input.mousePosition;
        }

        DrawAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition));

        if (Input.GetMouseButtonDown(0))
        {
            // Second press: if it is at least 0.1 × orthographicSize from the first corner, the
            // rectangle last previewed by DrawRecting is committed. Resetting lastMousePos leaves
            // newLine false below.
            if (newLine)
            {
                Vector2 v = Vector2.zero;
                AlignPoint(out v, Input.mousePosition);
                if (Vector2.Distance(lastMousePos, v) < 0.5f * Camera.main.orthographicSize * 0.2f) { return; }


                Singleton<DataGenerator>.Instance.ClickPosCheck(ref v);
                DrawRectEnd();
                lastMousePos = GlobalValue.initVec2;
            }
            else
            {
                // First press records the snapped corner, and newLine becomes true.
                AlignPoint(out lastMousePos, Input.mousePosition);
            }

            Singleton<DataGenerator>.Instance.ClickPosCheck(ref lastMousePos);
            // newLine is set while a first corner waits for the second.
            newLine = lastMousePos != GlobalValue.initVec2;
            return;
        }
        else
        {
            // While a first corner exists, the preview rectangle follows the snapped pointer once
            // it is far enough from the corner.
            if (lastMousePos != GlobalValue.initVec2)
            {
                if (lastMousePos == GlobalValue.initVec2)
                {
                    AlignPoint(out lastMousePos, Input.mousePosition);
                    Singleton<DataGenerator>.Instance.ClickPosCheck(ref lastMousePos);
                    return;
                }
                Vector2 v = Vector2.zero;
                AlignPoint(out v, Input.mousePosition);
                Singleton<DataGenerator>.Instance.ClickPosCheck(ref v);
                if (Vector2.Distance(lastMousePos, v) < 0.5f * Camera.main.orthographicSize * 0.2f) { return; }

                DrawRecting(lastMousePos, v);
            }
        }

        // Releasing far from the first corner also commits, so press-drag-release draws a
        // rectangle in one gesture.
        if (Input.GetMouseButtonUp(0) && newLine)
        {
            Vector2 v = Vector2.zero;
            AlignPoint(out v, Input.mousePosition);
            Singleton<DataGenerator>.Instance.ClickPosCheck(ref v);
            if (Vector2.Distance(lastMousePos, v) < 0.5f * Camera.main.orthographicSize * 0.2f) { return; }

            DrawRectEnd();
            newLine = false;
        }
    }

    private void DrawRectEnd()
    {
        for (int i = 0; i < rectVert.Length; i++)
        {
            // The preview edges are collapsed before validating, so they disappear even when the
            // rectangle is rejected.
            rectline[i].SetPosition(0, Vector3.zero);
            rectline[i].SetPosition(1, Vector3.zero);
        }

        // Rectangles with a diagonal shorter than 1 or a second edge shorter than 0.5 are
        // discarded, and their labels are hidden. For example, corners (0,0) and (3,0.4) are
        // rejected.
        if (Vector2.Distance(rectVert[2], rectVert[0]) < 1f || Vector2.Distance(rectVert[1], rectVert[2]) < 0.5f)
        {
            for (int i = 0; i < rectchicun.Length; i++)
            {
                rectchicun[i].UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunController.ChiCunType.Mid);
            }
            return;
        }

        for (int i = 0; i < rectVert.Length; i++)
        {
            // Corners are added without the duplicate check PCNewLine uses.
            Singleton<DataGenerator>.Instance.AllVertexList.Add(rectVert[i]);
        }

        // The four walls run 3→2, 2→1, 1→0 and 0→3, closing the loop.
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[3], rectVert[2]));
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[2], rectVert[1]));
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[1], rectVert[0]));
        Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[0], rectVert[3]));

        Singleton<DataGenerator>.Instance.Generate();
        ResetHelperLine(true);
    }
    public string curId;
    /// <summary>
    /// Item most recently placed by GetPrefabHouse; DragFunc compares it with showInfoObj to allow
    /// right-click deletion.
    /// </summary>
    GameObject go;
    public void GetPrefabHouse(int id, Vector3 mousePosition)
    {
        // Placement is refused while any non-none state is active.
        if (state != DrawState.none)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Drawing_Forbid_Operation);
            return;
        }
        Vector3 v = m_Camera.ScreenToWorldPoint(mousePosition);
        Vector2 pos = new Vector2(v.x, v.z);
        // A new GUID serves as both the model id and the scene object name, which is how the
        // object is found under its parent afterwards.
        string roomId = GUIDUtility.GUID;
        // The drag baseline uses the current pointer position, not the mousePosition argument.
        lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
        // Ids 101 to 199 create a room. 201 and 202 create a DoorwayType.单开门 or DoorwayType.普通窗
        // doorway, and those need at least one wall.
        if (id >= 101 && id < 200)
        {
            dragDraw = true;
            Singleton<RoomManager>.Instance.CreateRoom(roomId, pos, id);
            go = Singleton<DataController>.Instance.RoomsParent.Find(roomId).gameObject;
        }
        else if (id == 201)
        {
            if (HousePlanHelper.Plan.Walls.Count == 0)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
                return;
            }
            Singleton<DoorwayManager>.Instance.CreateDoorway(roomId, DoorwayType.单开门, pos);
            go = Singleton<DataController>.Instance.DoorwayParent.Find(roomId).gameObject;
        }
        else if (id == 202)
        {
            if (HousePlanHelper.Plan.Walls.Count == 0)
            {
                HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
                return;
            }
            Singleton<DoorwayManager>.Instance.CreateDoorway(roomId, DoorwayType.普通窗, pos);
            go = Singleton<DataController>.Instance.DoorwayParent.Find(roomId).gameObject;
        }
        // Any other id leaves go unchanged, so showInfoObj becomes whatever go already held.
        showInfoObj = go;
    }

    private void DrawRecting(Vector2 pos1, Vector2 pos2)
    {
        // For pos1 (0,0) and pos2 (4,3), the corners are (0,0), (4,0), (4,3) and (0,3).
        Vector2 p1 = new Vector2(pos2.x, pos1.y);
        Vector2 p2 = new Vector2(pos1.x, pos2.y);

        rectVert[0] = pos1;
        rectVert[1] = p1;
        rectVert[2] = pos2;
        rectVert[3] = p2;

        for (int i = 0; i < rectVert.Length; i++)
        {
            Vector2 pt1 = rectVert[i];
            Vector2 pt2 = rectVert[(i + 1) % rectVert.Length];
            rectline[i].SetPosition(0, Helper.Vec2ToVec3(pt1, HousePlanHelper.FloorHeight));
            rectline[i].SetPosition(1, Helper.Vec2ToVec3(pt2, HousePlanHelper.FloorHeight));
            // Each edge label gets the edge's length, midpoint and angle.
            rectchicun[i].UpdateInfo(Vector2.Distance(pt1, pt2), new Vector2((pt1.x + pt2.x) * 0.5f, (pt1.y + pt2.y) * 0.5f), MyMathf.GetDegree(pt1, pt2, Vector2.right), ChiCunController.ChiCunType.Mid);
        }
    }

    public void DrawDone()
    {
        // Clears helpers, tells the draw menu to reset, and leaves drawing through the setter so
        // the cursor and UI raycasts come back.
        ResetHelperLine(true);
        (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
        State = DrawState.none;
        displayAlignX = displayAlignY = false;
    }

    //重置辅助线
    public void ResetHelperLine(bool clearAll)
    {
        // Labels are hidden by giving them zero length at initVec2, and rectangle edges are
        // collapsed to the origin.
        for (int i = 0; i < rectchicun.Length; i++)
        {
            rectchicun[i].UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunController.ChiCunType.Mid);
        }
        for (int i = 0; i < rectVert.Length; i++)
        {
            rectline[i].SetPosition(0, Vector3.zero);
            rectline[i].SetPosition(1, Vector3.zero);
        }

        // Rebuilds the snap vertex list, dropping the points that only helper drawing had added.
        Singleton<DataGenerator>.Instance.UpdateAllVertexList();

        foreach (Transform i in drawLineParent)
        {
            Destroy(i.gameObject);
        }

        foreach (Transform i in drawVertexParent)
        {
            Destroy(i.gameObject);
        }

        // initVec2 everywhere means the next click starts a fresh chain or rectangle.
        lastMousePos = startPos = endPos = GlobalValue.initVec2;
        newLine = false;
    }

    #region 对齐操作
    private void DrawAlignCheck(Vector3 point)
    {
        // With copySetting on, the flags and align are left as they were.
        if (GlobalValue.copySetting)
            return;

        Vector2 v;
        // The first vertex within 0.05 × orthographicSize wins; with none, no guide is shown.
        displayAlignX = displayAlignY = false;
        for (int i = 0; i < Singleton<DataGenerator>.Instance.AllVertexList.Count; i++)
        {
            v = Singleton<DataGenerator>.Instance.AllVertexList[i];
            // Plan y maps to world z, so x compares point.x and y compares point.z. The tolerance
            // is 0.05 × orthographicSize, which is 0.5 units at size 10.
            if (Mathf.Abs(point.x - v.x) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignX = true;
                align.x = v.x;
                break;
            }
            else
            {
                displayAlignX = false;
            }
        }

        for (int i = 0; i < Singleton<DataGenerator>.Instance.AllVertexList.Count; i++)
        {
            v = Singleton<DataGenerator>.Instance.AllVertexList[i];
            if (Mathf.Abs(point.z - v.y) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignY = true;
                align.y = v.y;
                break;
            }
            else
            {
                displayAlignY = false;
            }
        }

    }

    private void DragPointAlignCheck(Vector3 point, string vertexid)
    {
        if (GlobalValue.copySetting)
            return;

        List<string> angle = new List<string>();
        // For a group move, the vertices of the first room containing the dragged vertex are
        // excluded so the drag does not snap to points moving with it.
        if (angleMove)
        {
            int roomCount = HousePlanHelper.Plan.Rooms.Count;
            for (int i = 0; i < roomCount; i++)
            {
                if (HousePlanHelper.Plan.Rooms[i].VertexIds.Contains(vertexid))
                {
                    angle = HousePlanHelper.Plan.Rooms[i].VertexIds;
                    break;
                }
            }
        }

        Vertex v;
        int vertexCount = HousePlanHelper.Plan.Vertexs.Count;
        for (int i = 0; i < vertexCount; i++)
        {
            v = HousePlanHelper.Plan.Vertexs[i];
            // The dragged vertex itself is always skipped.
            if (angle.Contains(v.Id) || v.Id == vertexid)
                continue;
            // Same tolerance as DrawAlignCheck, but measured against the model's Vertexs data
            // rather than AllVertexList.
            if (Mathf.Abs(point.x - v.Data.X) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignX = true;
                align.x = v.Data.X;
                break;
            }
            else
            {
                displayAlignX = false;
            }
        }

        for (int i = 0; i < vertexCount; i++)
        {
            v = HousePlanHelper.Plan.Vertexs[i];
            if (angle.Contains(v.Id) || v.Id == vertexid)
                continue;
            if (Mathf.Abs(point.z - v.Data.Y) < 0.5f * Camera.main.orthographicSize * 0.1f)
            {
                displayAlignY = true;
                align.y = v.Data.Y;
                break;
            }
            else
            {
                displayAlignY = false;
            }
        }
    }
    #endregion
}
