using UnityEngine;
using WELDAREX.Extand;


/// <summary>
/// 有包围盒的区域类
/// </summary>
public interface IBoundsArea
{
    /// <summary>
    /// 包围盒区域
    /// </summary>
    Area area { get; set; }

    /// <summary>
    /// 初始化指定位置
    /// </summary>
    void InitBounds(Vector3 pos);
}
