/// <summary>
/// 几何分类线分类
/// </summary>
public enum LineClassification
{
    /// <summary>
    /// 共线
    /// </summary>
    COLLINEAR,
    /// <summary>
    /// 线相交
    /// </summary>
    LINES_INTERSECT,
    /// <summary>
    /// 线段相交
    /// </summary>
    SEGMENTS_INTERSECT,
    /// <summary>
    /// 线A在线B二等份
    /// </summary>
    A_BISECTS_B,
    /// <summary>
    /// 线B在线A二等份
    /// </summary>
    B_BISECTS_A,
    /// <summary>
    /// 平行
    /// </summary>
    PARALELL
}
