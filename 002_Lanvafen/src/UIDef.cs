using UnityEngine;

public enum UIAnchor
{
    /// <summary>
    /// Members use implicit numbering from 0, so inserting or reordering one changes the value of
    /// every later anchor.
    /// </summary>
    Top_Left,
    Top_Up,
    Top_Right,
    Mid_Lef,
    Mid_Mid,
    Mid_Right,
    Buttom_Left,
    Button_Mid,
    Button_Right,
    Stretch_Left,
    Streach_Verticel,
    Streach_Right,
    Streach_Top,
    Streach_Honrizontal,
    Streach_Button,
    Streach,
}
/// <summary>
/// LastDepth stays last, so any new depth belongs before it to keep the existing values.
/// </summary>
public enum UIDepth
{
    None,
    Back,
    Middle,
    Forward,
    Insert,
    LastDepth,
}
/// <summary>
/// Implicit values 0 to 2 run from back to front; reordering changes how stored layers read.
/// </summary>
public enum UILayer
{
    Back,
    Middle,
    Forward,
}
/// <summary>
/// Values are implicit and count up from None as 0, so a view added mid-list shifts every later
/// number; append new views at the end if these numbers are saved or sent anywhere.
/// </summary>
public enum UIType
{
    None,
    BgView,

    //文件浏览器页面
    FileBrowserView,

    //2D线编辑
    PhotoEditorView,

    //3D编辑器
    CaptureEditorView,

    //首页
    HomeView,

    //图文攻略详情页面
    RichHomeView,

    //登陆功能页面
    HomeLoginView,
    //账号登陆页
    NormalLoginView,

    //注册功能页面
    HomeRegisterView,
    //账号注册页
    NormalRegisterView,

    //查找功能页面
    SearchView,

    //主功能页面
    MainView,

    //涂鸦页面
    DrawView,

    //装修排序功能页面
    DecorateSortView,
    //装修商品页面
    DecorateGoodsView,
    //缩小页面
    MiniView,

    //个人页面（未登录）
    PurePersonalView,
    //方案库页面（登陆后展示个人页面）
    MyDesignView,
    //查找方案（登陆后展示个人页面）
    DesignEditorView,

    //修改个人信息页面
    MyInfoView,
    //修改头像
    SetAvatarView,
    //修改昵称
    SetNameView,
    //修改手机号
    SetPhoneView,
    //修改密码
    SetPasswordView,
    //认证
    AuthenticationView,

    //对话框界面
    ChatView,
    //图文攻略几个标签的界面
    PictureGallerysView,
    /// <summary>
    /// These views carry no comment of their own but still take up sequential numbers.
    /// </summary>
    PictureGallerysItemView,
    MyGoodView,
    MoneyView,
    SettingView,

    //反馈意见界面
    FeedbackView,

    //找户型界面
    FindDesignView,

    //设置户型规划界面
    PlottingScaleView,
    //户型介绍界面
    DesignInfoView,

    //智能审图界面
    ServerContentView,

    //找户型小区界面
    EstatesView,

    //新增设置阳光朝向界面
    SetSunView,
    SetFloorHeightView,
    //引导页面
    GuideView,

    //红名片主页
    BrandManagerView,
    //红名片入驻页
    BrandApplyView,
    //认证建造者页面
    CreateBrandView,

    //全景图列表页面
    PanoramaTipsView,

    //将户型图显示3D界面的类型
    ThreeDHouseTypeImage,
    //图片图组标签管理页面
    InfoHandleView,
    //图片图组标签选择页面
    TagManagerView,

    //主材详情页面
    DecorationListView,
    //主材场景详情页
    RoomDecoDetailView,
    //设计方案编辑页
    EditPlanView,
    //个人主页
    PersonalHomeView,
    //重构的【我的设计】界面
    NewMyDesignView,
    //重构的【回收站】界面
    NewRecycleBinView,
    //过滤界面
    FilterView,
    //批量缩小界面
    ThumbSortingView,
    //上传模型界面
    UploadModelView,
    //编辑模型界面
    EditModelView,
    //裁剪界面
    CropToolView,
}
