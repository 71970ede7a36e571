/*
 * Holds mutable static settings shared across the program: object names for the camera views,
 * Resources paths for control, purchase and decoration UI prefabs and for wall, door and window
 * prefabs, and defaults for decoration angle, highlight colour, wall texture, material, size and
 * texture rotation. None of the fields is readonly, so a change made anywhere at run time is seen
 * by every reader.
 */
using System;
using UnityEngine;
/// <summary>
/// 全局管理类
/// </summary>
public class Global
{
	public static String MainCam="Main View";
	public static String CloseUpCam="Close-up View";
	public static String BottomCam="BottomView";
	public static String TopCam="2D/TopView";
	public static String FirstCam="First Person Controller";
	public static String MobileCam="MobileView";
    /// <summary>
    /// These paths are relative to a Resources folder and have no file extension; GameobjectTrigger
    /// passes DecerateListUIName to Resources.Load.
    /// </summary>
    public static string LuoPanName = "Perfab/LuoPan";
    public static string FsvjoyName = "UI_New/Prefabs/Control/CameraControl";
    public static string ObjCtrlName= "UI_New/Prefabs/Control/ObjectControl";
	public static string DoorCtrlName = "UI_New/Prefabs/Control/DoorWindowControl";
    public static string TexCtrlName = "UI_New/Prefabs/Control/TextureControl";
    public static string BuyUIName = "UI_New/Prefabs/Temp/SoftPurchaseUI";
	public static string DecerateListUIName="UI_New/Prefabs/Temp/DecerateListUI";
    public static string WallDoor= "Door/walldoor";
    public static string WallWin = "Door/wallwin";
	public static string SimpleWall="Door/wall";
    public static string DoorWayPath="Door/doorwinbox";
    public static string FilllightPath = "Perfab/FilllightSFX2";
    public static float DecorateTowardAngle = -90;
    public static Color HighLightColor = Color.yellow;
    public static string defaultwalltex = "201601180509292208";
    public static bool IsBatchWallpaper = false;
    public static string defaultmaterial= "Materials/Default/shuinidefault";
    public static Vector3 defaultsize= new Vector3(120f,120,1);
	public static float TextureRotateAngle = 45f;
}
