/// <summary>
/// 网格列表数据填充
/// </summary>
public enum GridEnum
{
    /// <summary>
    /// 文件夹
    /// </summary>
    AddressbookGrid = 1,

    /// <summary>
    /// 产品
    /// </summary>
    GroupGrid = 2
}
