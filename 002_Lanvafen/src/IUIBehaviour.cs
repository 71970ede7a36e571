using System;

/// <summary>
/// Ui的行为，点击是弹出
/// </summary>
public interface IUIBehaviour
{
    /// <summary>
    /// 弹出界面
    /// </summary>
    /// <param name="callback">回调</param>
    void Show(Action callback=null);

    /// <summary>
    /// 动画方式浮出界面
    /// </summary>
    /// <param name="callback">回调</param>
    void Animation(Action callback = null);

    /// <summary>
    /// 隐藏界面
    /// </summary>
    void Hide(Action callback=null);

    /// <summary>
    /// 激活状态
    /// </summary>
    void Active(bool active);
}
