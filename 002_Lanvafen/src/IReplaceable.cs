using UnityEngine;

/// <summary>
/// 可替换接口
/// </summary>
public interface IReplaceable
{
    /// <summary>
    /// 在原来的位置上替换
    /// </summary>
    void Replace();

    /// <summary>
    /// 获取替换前的面
    /// </summary>
    /// <returns></returns>
    DecorateItem GetOldItem(DecorateItem dite);
}
