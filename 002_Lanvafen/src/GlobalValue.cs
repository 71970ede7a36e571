/*
 * Holds the shared settings: -1000 initial values, 2D camera size, layer heights, default wall,
 * door and window sizes, layer indices, colours and object names. Scene transforms are found by
 * name on first access and cached in static fields. Clear closes views, deletes the current plan's
 * data and handler entries, resets drawing state and hides the background image.
 */
using UnityEngine;

public class GlobalValue//所有统一变量在这里设置
{
    //--------------初始变量设定
    public static Vector2 initVec2 = new Vector2(-1000f, -1000f);//初始设定为-1000
    public static Vector3 initVec3 = new Vector3(-1000f, -1000f, -1000f);//初始设定为-1000
    public const float initFloat = -1000f;//初始设定为-1000

    //------------------2D相机初始大小
    public const float _2DCamera_Size = 6.5f;

    //--------------户型位置的y值
    public const float houseYValue = -0.001f;
    /// <summary>
    /// Widgets at 6.1 sit 0.05 above points at 6.05, and the house plane sits just below 0.
    /// </summary>
    public const float pointYValue = 6.05f;
    public const float widgetYValue = 6.1f;

    //--------------墙设定
    public const float wallWidth = 0.24f;//墙宽设置为0.24
    public const float wallHeight = 2.9f;//墙高设置为2.9

    public const float doorHeight = 2.2f;//门的高度
    public const float doorWidth = 0.9f;//门的宽度
    public const float doubleDoorWidth = 1.2f;//双开门宽度
    public const float moveDoorWidth = 1.6f;//推拉门宽度

    public const float windowHeight = 1.5f;//平窗高度
    public const float bayWindowHeight = 1.8f;//飘窗高度
    public const float frenchWindowHeight = 2.4f;//落地窗高度
    public const float windowWidth = 1.8f;//窗的宽度
    public const float window2floor = 0.9f;//窗距离地面的高度
    public const float bayWindow2floor = 0.6f;//飘窗距离地面的高度
    /// <summary>
    /// Sill height plus window height gives the same top for all three: 0.9+1.5, 0.6+1.8 and
    /// 0.0+2.4 are each 2.4, above the 2.2 door and below the 2.9 wall.
    /// </summary>
    public const float frenchWindow2floor = 0.0f;//落地窗距离地面的高度

    //--------------------------Layer层
    public const int layerTo2D = 15;//15层

    /// <summary>
    /// These are Unity layer indices, so each must stay within 0 to 31.
    /// </summary>
    public const int layerToName = 19;
    public const int layerToUI = 5;//5是UI层
    public const int layerToDM = 10; 
    public const int layerToQM = 12;

    //--------------颜色设定
    public static Color main2DWallColor = Color.black;
    public static Color low2DWallColor = Color.white;
    public static Color selectWallColor = new Color32(2, 98, 255, 255);
    /// <summary>
    /// Color32 channels run from 0 to 255 and become 0 to 1, so alpha 200 is about 0.78 opacity.
    /// </summary>
    public static Color normal2DWallColor = new Color32(89, 103, 137, 200);
    public static Color normal3DWallColor = new Color32(200, 200, 200, 255);

    public static Color roomNameColor = new Color32(218, 228, 187, 255);
    public static Color chicunColor = new Color32(0, 211, 255, 255);
    /// <summary>
    /// Same hue as chicunColor at alpha 120, about 0.47 opacity.
    /// </summary>
    public static Color chicunColorInput = new Color32(0, 211, 255, 120);

    public static bool copySetting = false;

    //-----------------------名字设定
    public const string LF = "lf";
    public const string BK = "bk";
    public const string RT = "rt";
    public const string FR = "fr";

    public const string vertexsParent = "Vertexs";
    public const string wallsParent = "Walls";
    public const string wallsSurfacesParent = "WallsSurfaces";
    public const string roomsParent = "Rooms";
    public const string doorwaysParent = "Doorways";
    public const string doorwayBoxsParent = "DoorwayBoxs";
    public const string roomName = "RoomName";
    public const string chicun = "ChiCun";

    /// <summary>
    /// Caches behind the properties below; each is filled on first access.
    /// </summary>
    static Transform planRoot;
    static Transform parent;
    static Transform bgPlane;
    static Transform grid;
    static Transform jiazhuang;
    //-----------------------清空所有ViewPart的东西
    public static void Clear(bool clearAll)
    {
        ViewHelper.Close();//全部ViewPart
        Singleton<DataGenerator>.Instance.ExecuteDelete(HousePlanHelper.Plan);
        // Indexes by the current plan's Id, so PlanInfo must be set before Clear is called.
        Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Clear();

        (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
        LineDraw.State = DrawState.none;
        //---隐藏背景图片
        Renderer render = _2DParent.Find("BgPlane").GetComponent<MeshRenderer>();
        if (render && render.enabled)
        {
            render.enabled = false;
        }
    }
    //--获取规划PlanInfo的父级,所有家装都存在这边，如墙 顶点 房间等等
    public static Transform PlanRoot
    {
        get
        {
            // Unity's null check also treats a destroyed object as null, so a new PlanRoot is
            // created in that case.
            if (planRoot == null)
            {
                planRoot = new GameObject("PlanRoot").transform;
            }
            return planRoot;
        }
    }
    //-------------- 2D的所有根节点父级
    public static Transform _2DParent
    {
        get
        {
            if (parent == null)
            {
                // GameObject.Find returns null when no active object named 2D exists, and reading
                // .transform then throws.
                parent = GameObject.Find("2D").transform;
            }
            return parent;
        }
    }
    //--------------2D场景的地面，后续指定文件夹用于渲染2D的地面
    public static Transform BgPlane
    {
        get
        {
            if (bgPlane == null)
            {
                // Transform.Find without a slash searches only the direct children of the 2D root.
                bgPlane = _2DParent.Find("BgPlane").transform;
            }
            return bgPlane;
        }
    }
    //------------Grid，户型图的网格
    public static void ToggleGrid(bool isOn)
    {
        if (grid == null)
        {
            // Found once; the cached reference remains valid after SetActive(false).
            grid = _2DParent.Find("ToolGrid").transform;
        }
        grid.gameObject.SetActive(isOn);
    }
    //--------------3D的根节点
    public static Transform JZ
    {
        get
        {
            if (jiazhuang == null)
            {
                GameObject tempGo = GameObject.Find(HouseType.House);
                // If the object is missing, the cache stays null and null is returned, so the next
                // access searches again.
                if (tempGo)
                {
                    jiazhuang = tempGo.transform;
                }
            }
            return jiazhuang;
        }
        // Lets callers replace or clear the cached 3D root.
        set { jiazhuang = value; }
    }
}
