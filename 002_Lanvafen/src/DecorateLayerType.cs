/// <summary>
/// 装饰物所在的层（Unity 层号，与 LayerMask.NameToLayer 的结果比较）
/// </summary>
public enum DecorateLayerType
{
    /// <summary> 地砖 DM </summary>
    it_floortile = 10,
    /// <summary> 门 MD </summary>
    it_door = 11,
    /// <summary> 墙面 QM </summary>
    it_wallpaper = 12,
    /// <summary> 窗 CK </summary>
    it_window = 13,
    /// <summary> 天花板 DD </summary>
    it_ceiling = 14,
    /// <summary> 踢脚线 TJ </summary>
    it_tjskirting = 16,
    /// <summary> 顶角线 DJ </summary>
    it_djskirting = 17,
}
