/// <summary>
/// 绘制状态
/// </summary>
public enum DrawState
{
    /// <summary>
    /// none is 0, the default, meaning no drawing or dragging is active.
    /// </summary>
    none,
    drawline,
    drawrect,
    dragpoint,
    dragline,
    dragwidget,
    dragRect
  }
