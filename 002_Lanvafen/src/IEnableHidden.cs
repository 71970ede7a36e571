/// <summary>
/// 显示与隐藏接口
/// </summary>
public interface IEnableHidden
{
    /// <summary>
    /// 显示
    /// </summary>
    void Show();

    /// <summary>
    /// 隐藏
    /// </summary>
    void Hide();
}
