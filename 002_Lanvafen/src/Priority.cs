/// <summary>
/// 事件依赖优先顺序
/// </summary>
public enum Priority
{
    /// <summary>
    /// Explicit values 0 to 2; Normal is also the value of an unset field.
    /// </summary>
    Normal = 0,
    High = 1,
    Aborted = 2
}
