/// <summary>
/// 操作对象
/// </summary>
public enum BehaviourTarget
{
    /// <summary>
    /// None is 0; Decerate is last with value 7, so members added before it renumber it.
    /// </summary>
    None,
    /// <summary>
    /// 家具，摆件
    /// </summary>
    Object,
    /// <summary>
    /// 门窗
    /// </summary>
    DoorWindow,
    /// <summary>
    /// 家具，平铺，吊顶，装饰物
    /// </summary>
    Texture,
    /// <summary>
    /// 光源
    /// </summary>
    Light,
    /// <summary>
    /// 踢脚线
    /// </summary>
    Skirting,
    /// <summary>
    /// 户型图
    /// </summary>
    DrawHouse,
    //装饰物
    Decerate
}
