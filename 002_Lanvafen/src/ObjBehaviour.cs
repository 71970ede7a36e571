/// <summary>
/// 物体操作枚举
/// </summary>
public enum ObjBehaviour
{
    /// <summary>
    /// 无
    /// </summary>
    None,
    ///<summary>
    ///删除
    /// </summary>
    Remove,
    /// <summary>
    /// 旋转
    /// </summary>
    Rotate,
    /// <summary>
    ///面向
    /// </summary>
    Face,
    /// <summary>
    /// 镜像
    /// </summary>
    Mirror,
    /// <summary>
    /// 替换
    /// </summary>
    Replace,
    /// <summary>
    ///复制
    /// </summary>
    Copy,
    /// <summary>
    /// 右上角切换门与窗
    /// </summary>
    Switch,
    /// <summary>
    /// 特写
    /// </summary>
    Closeup,
    /// <summary>
    /// 购买
    /// </summary>
    Buy,
    /// <summary>
    /// 更多
    /// </summary>
    More,
    /// <summary>
    /// 缩放调整
    /// </summary>
    Scale,
    /// <summary>
    /// 灯光调整
    /// </summary>
    Light,
    /// <summary>
    /// 移动
    /// </summary>
    Trans,
    /// <summary>
    /// 创建并初始化装饰物
    /// </summary>
    Create,
}
