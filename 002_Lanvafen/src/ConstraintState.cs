/// <summary>
/// 限制状态
/// </summary>
public enum ConstraintState
{
    /// <summary>
    /// 未确认
    /// </summary>
    UnCheck,
    /// <summary>
    /// 正确
    /// </summary>
    Check,
    /// <summary>
    /// 未完成
    /// </summary>
    NotAll
}
