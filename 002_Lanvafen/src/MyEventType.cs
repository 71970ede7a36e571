/// <summary>
/// String constants naming events, each value spelled exactly like its field name, so code can
/// refer to an event by the field or by the literal. The fields are static but neither const nor
/// readonly, so any code can reassign one at run time. Code comparing against the original literal
/// would then stop matching that field.
/// </summary>
public static class MyEventType
{
    public static string UploadButton = "UploadButton";
    public static string DownLoadUnitMap = "DownLoadUnitMap";
    public static string InstantiateModel = "InstantiateModel";
    public static string GetPrefabHouse = "GetPrefabHouse";
    public static string LoadDecorate = "LoadDecorate";
    public static string SelectRoom = "SelectRoom";
    public static string CreatePlan = "CreatePlan";
    public static string DeletePlan = "DeletePlan";
    public static string SelectPlan = "SelectPlan";
    public static string ReplaceList = "ReplaceList";
    public static string ReplaceGoodItem = "ReplaceGoodItem";
    public static string Load3DData = "Load3DData";           //接收加载3d相关数据
    public static string UnLoad3DData = "UnLoad3DData";
    public static string Clear = "Clear";
    public static string CreateRoom = "CreateRoom";
    public static string DeleteRoom = "DeleteRoom";
    public static string DooywayMove = "DooywayMove";
    public static string UpdateSun = "UpdateSun";
    public static string UpdateFloorHeight = "UpdateFloorHeight";
    public static string SwitchDayNight = "SwitchDayNight";
    public static string CopyDecorate = "CopyDecorate";
    public static string PasteDecorate = "PasteDecorate";
    public static string DecorateList = "DecorateList";
    public static string ClearDecorate = "ClearDecorate";
    public static string RotateDecorate = "RotateDecorate";
    public static string PlanSaveAs = "PlanSaveAs";
    public static string Undo = "Undo";
    public static string Redo = "Redo";
    public static string ChangeAmbientBrightness = "ChangeAmbientBrightness";

    #region lighting
    /// <summary>
    /// The lighting group follows the same name-equals-value pattern; the region only groups these
    /// fields in the editor.
    /// </summary>
    public static string SwitchLighting = "SwitchLighting";
    public static string CreateLighting = "CreateLighting";
    public static string SelectLighting = "SelectLighting";

    #endregion
}
