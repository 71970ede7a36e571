using UnityEngine;

/// <summary>
/// 选择操作
/// </summary>
public interface ISelect
{
    /// <summary>
    /// 取消选择
    /// </summary>
    void UnSelect();


    /// <summary>
    /// 选择
    /// </summary>
    void Select();
}
