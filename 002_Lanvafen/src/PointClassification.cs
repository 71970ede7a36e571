/// <summary>
/// 点相对线的位置分类
/// </summary>
public enum PointClassification
{
    /// <summary>
    /// 在线上
    /// </summary>
    ON_LINE,
    /// <summary>
    /// 在左侧
    /// </summary>
    LEFT_SIDE,
    /// <summary>
    /// 在右侧
    /// </summary>
    RIGHT_SIDE
}
