/// <summary>
/// 界面传值
/// </summary>
public interface IGUIControl
{
    /// <summary>
    /// 传值
    /// </summary>
    /// <param name="args">数据</param>
    void PassValue(params object[] args);
}
