/// <summary>
/// 滑动显示
/// </summary>
public interface IScrollView
{
    /// <summary>
    /// 获取第一次加载的数量
    /// </summary>
    int GetFirstLoadCount();

    /// <summary>
    /// 获取下滑加载的数量
    /// </summary>
    int GetBottomLoadCount();

    /// <summary>
    /// 获取上滑加载的数量
    /// </summary>
    int GetTopLoadCount();

    /// <summary>
    /// 获取总的显示数量
    /// </summary>
    /// <returns></returns>
    int GetFirstTotalCount();
}
