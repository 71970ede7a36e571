/// <summary>
/// 输入状态
/// </summary>
enum InputState
{
    /// <summary>
    /// 点击一次
    /// </summary>
    Click,
    /// <summary>
    /// 点击两次
    /// </summary>
    Click2,
    /// <summary>
    /// 右键点击
    /// </summary>
    RightClick,
    /// <summary>
    /// 双击
    /// </summary>
    DoubleClick,
    /// <summary>
    /// 长安
    /// </summary>
    Hold,
    ClickUpLeft,
    ClickUpRight,
    Station,
    /// <summary>
    /// None is last, with value 8, not 0, so an unset field reads as Click.
    /// </summary>
    None
}
