using UnityEngine;

/// <summary>
/// 视图操作形式
/// </summary>
public interface IControlView
{
    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="args">参数</param>
    void Open(params object[] args);

    /// <summary>
    /// 关闭界面
    /// </summary>
    void Close();

    /// <summary>
    /// 刷新
    /// </summary>
    void Refresh();
}
