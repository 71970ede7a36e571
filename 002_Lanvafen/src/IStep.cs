/// <summary>
/// 向后退
/// </summary>
public interface IStep
{
    /// <summary>
    /// 关键帧的操作
    /// </summary>
    /// <returns></returns>
    bool Keyframe();

    /// <summary>
    /// 可回退
    /// </summary>
    void Rollback();

    /// <summary>
    /// 可向前
    /// </summary>
    void Forward();
}
