/// <summary>
/// 相机视图运行的脚本状态
/// </summary>
public enum CameraView
{
    /// <summary>
    /// 什么也不作
    /// </summary>
    None,
    /// <summary>
    /// 户型图视图
    /// </summary>
    LayoutView,
    /// <summary>
    /// 户鸟视图
    /// </summary>
    BirdView,
    /// <summary>
    /// 漫游视图
    /// </summary>
    RoamingView,
    /// <summary>
    /// Values are implicit; inserting a member above shifts every later number.
    /// </summary>
    TopView,
    BottomView,
    FrontView,
    BackView,
    LeftView,
    RightView,
    GoodsView,
    VRView
}
