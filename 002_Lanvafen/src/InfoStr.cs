/// <summary>
/// Holds the user-facing message texts, in Chinese, that UI code hands to HTTPEvents.ErrorHandle.
/// LoginController uses the two empty-login messages, and MainController uses the room checks made
/// before decorating. Each entry is a public static field, not a const or readonly, so any code can
/// reassign a text and every later read sees the new value. The texts cover empty plan names, open
/// or missing plans, drawing-mode limits, registration form fields, login input, password length,
/// copied decoration, and window spacing and length limits.
/// </summary>
public static class InfoStr {
    public static string Empty_PlanName = "方案名称不为空";
    public static string Empty_Draw = "请先打开或创建新方案";
    public static string Empty_Pic = "没有图片";
    public static string Plan_Has_Open = "该方案已经打开了";
    public static string Plan_Has_Open_To_Delete = "该方案已经打开了,请关闭方案后删除";
    public static string Pic_DownLoad_Succee = "下载成功";
    public static string Scroll_Reach_End = "已经到顶了";
    public static string Drawing_Forbid_Operation = "请右键退出绘制模式再操作";
    public static string NoWall_To_Put_Doorway = "方案中不存在墙，不能放门窗";
    public static string Empty_CompanyName = "公司名称不能为空";
    public static string Empty_Name = "姓名不能为空";
    public static string Empty_Contactphone = "联系人电话不能为空";
    public static string Empty_Companysize = "公司规模不能为空";
    public static string Empty_ServerArea = "服务地区不能为空";
    public static string Empty_Businesslicense = "未上传营业执照";
    public static string Empty_WorkingYears = "工作年限不能为空";
    public static string Empty_GoodatStyle = "擅长风格不能为空";
    public static string Empty_Idnumber = "身份证号码不为空";
    public static string Empty_Idnumber_Pic = "未上传身份证照片";
    public static string UnSetName_To_Decorate = "请先为房间命名再一键装修";
    public static string EmptyRoom_To_Decorate = "确保方案中至少有一个房间再进行装修";
    public static string EmptyRoom_To_RoomInRoom = "存在房间互相包含，请检查";
    public static string EmptyRoom_To_OpenLightWindow = "确保方案中至少有一个房间";
    public static string Empty_PhoneNum_Or_Psw = "手机号或密码不能为空";
    public static string Empty_PhoneNum_Or_Code = "手机号或验证码不能为空";
    public static string Empty_Code = "验证码不能为空";
    public static string Empty_Pwd = "验证码不能为空";
    public static string Psw_Limit = "密码长度为6~16个字符";
    public static string Pwd_Diff = "输入密码不一致";
    public static string GetPlanPic_Failure = "获取图片失败";
    public static string Empty_PlanPic = "获取图片失败";
    public static string Empty_CopyDecorate = "未复制相应装修";
    public static string Decorate_Source_Missing = "复制的房间已删除";
    public static string UnModifyName = "未修改昵称";
    public static string Out_Of_Range = "设置长度超过25m";
    public static string Short_Distance = "窗户间隔太近";
    public static string Both_Sides_Distance = "左右窗户间隔太近";
    public static string EmptyRoom_To_Save = "保存失败，确保方案中至少有一个房间";
}
