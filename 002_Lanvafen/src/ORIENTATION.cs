/// <summary>
/// 方向
/// </summary>
public enum ORIENTATION
{
    /// <summary>
    /// x轴
    /// </summary>
    HORIZONTAL,
    /// <summary>
    /// z轴
    /// </summary>
    VERTICAL
}
