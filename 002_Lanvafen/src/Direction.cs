/// <summary>
/// 交互方向
/// </summary>
public enum Direction
{
    /// <summary>
    /// 横交互
    /// </summary>
    Honrizontal,
    /// <summary>
    /// 纵交互
    /// </summary>
    Vertical
}
