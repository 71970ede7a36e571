using UnityEngine;

/// <summary>
/// Where a drawn point goes: the mouse on the plan, put onto the guide lines shown at the moment.
/// </summary>
public partial class LineDraw
{
    /// <summary>
    /// The state in which nothing is drawn or dragged.
    /// </summary>
    public static class LineDrawState
    {
        public const DrawState Normal = DrawState.none;
    }

    private void AlignPoint(out Vector2 point, Vector3 mousePosition)
    {
        point = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(mousePosition));
        if (displayAlignX) point.x = align.x;
        if (displayAlignY) point.y = align.y;
    }

    /// <summary>
    /// As AlignPoint, then straight across or straight up from start, whichever is nearer.
    /// </summary>
    private void AlignCrossPoint(out Vector2 point, Vector3 mousePosition, Vector2 start)
    {
        AlignPoint(out point, mousePosition);
        if (Mathf.Abs(point.x - start.x) >= Mathf.Abs(point.y - start.y))
        {
            point.y = start.y;
        }
        else
        {
            point.x = start.x;
        }
    }
}
