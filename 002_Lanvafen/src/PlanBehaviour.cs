using System;

/// <summary>
/// 计划书操作集合枚举,对应菜单按钮操作
/// </summary>
[Flags]
public enum PlanBehaviour
{
    /// <summary>
    /// Each member is one bit, so menu operations combine with | and are tested with &amp;; None is
    /// 0.
    /// </summary>
    None=0,
    /// <summary>
    ///保存
    /// </summary>
    Save = 1 << 0,
    /// <summary>
    ///撤销
    /// </summary>
    Undo = 1 << 1,
    /// <summary>
    ///重做
    /// </summary>
    Redo = 1 << 2,
    /// <summary>
    ///引用
    /// </summary>
    Drawfrom = 1 << 3,
    /// <summary>
    /// 透视
    /// </summary>
    Visible = 1 << 4,
    /// <summary>
    ///清空
    /// </summary>
    Clear = 1 << 5,
    /// <summary>
    /// 全屏
    /// </summary>
    Fullscreen= 1 << 6
}
