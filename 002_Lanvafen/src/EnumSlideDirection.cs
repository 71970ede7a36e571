/// <summary>
/// 横向滑动枚举
/// </summary>
public enum EnumSlideDirection
{
    /// <summary>
    /// 向左滑动
    /// </summary>
    Left,
    /// <summary>
    /// 向右滑动
    /// </summary>
    Right
}
