/// <summary>
/// 货品信息枚举
/// </summary>
public enum ItemType
{
    /// <summary>
    /// 地砖
    /// </summary>
    it_floortile,
    /// <summary>
    /// 吊顶
    /// </summary>
    it_hungceiling,
    /// <summary>
    /// 墙纸
    /// </summary>
    it_wallpaper,
    /// <summary>
    /// 家具
    /// </summary>
    im_jiaju,
    /// <summary>
    /// 门
    /// </summary>
    im_door,
    /// <summary>
    /// 窗
    /// </summary>
    im_window,
    /// <summary>
    /// 天花
    /// </summary>
    im_ceiling,
    /// <summary>
    /// 墙饰
    /// </summary>
    im_walldecor,
    /// <summary>
    /// 踢脚线
    /// </summary>
    im_skirting,
    /// <summary>
    /// 遮光帘子
    /// </summary>
    im_shadehorn,
    /// <summary>
    /// 平铺地板
    /// </summary>
    it_pinghua
}
