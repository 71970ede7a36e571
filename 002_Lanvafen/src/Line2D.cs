using UnityEngine;

/// <summary>
/// Segment from A to B in the plan. Left is counterclockwise of the direction A to B.
/// </summary>
public class Line2D
{
    public Vector2 A;
    public Vector2 B;

    public Line2D(Vector2 a, Vector2 b)
    {
        A = a;
        B = b;
    }

    public Vector2 GetDirection()
    {
        return (B - A).normalized;
    }

    public bool IsParalell(Line2D other)
    {
        return Mathf.Abs(Cross(GetDirection(), other.GetDirection())) < 0.0001f;
    }

    /// <summary>
    /// Distance from the other line's A to this line, e.g. 0.1 for two walls 0.1 apart.
    /// </summary>
    public float ParalellDistance(Line2D other)
    {
        return Mathf.Abs(Cross(B - A, other.A - A)) / (B - A).magnitude;
    }

    /// <summary>
    /// Within 0.001 of the line counts as on it.
    /// </summary>
    public PointClassification ClassifyPoint(Vector2 p)
    {
        float d = Cross(B - A, p - A) / (B - A).magnitude;
        if (Mathf.Abs(d) < 0.001f)
        {
            return PointClassification.ON_LINE;
        }
        return d > 0 ? PointClassification.LEFT_SIDE : PointClassification.RIGHT_SIDE;
    }

    /// <summary>
    /// Where the two lines cross. SEGMENTS_INTERSECT when the point lies on both segments,
    /// A_BISECTS_B when only on the other one, B_BISECTS_A when only on this one.
    /// </summary>
    public LineClassification Intersection(Line2D other, out Vector2 point)
    {
        Vector2 d1 = B - A, d2 = other.B - other.A, w = other.A - A;
        float denom = Cross(d1, d2);
        point = Vector2.zero;
        if (Mathf.Abs(denom) < 0.000001f)
        {
            return ClassifyPoint(other.A) == PointClassification.ON_LINE ? LineClassification.COLLINEAR : LineClassification.PARALELL;
        }
        float t = Cross(w, d2) / denom, u = Cross(w, d1) / denom;
        point = A + d1 * t;
        bool onThis = t >= 0 && t <= 1, onOther = u >= 0 && u <= 1;
        if (onThis && onOther)
        {
            return LineClassification.SEGMENTS_INTERSECT;
        }
        if (onOther)
        {
            return LineClassification.A_BISECTS_B;
        }
        return onThis ? LineClassification.B_BISECTS_A : LineClassification.LINES_INTERSECT;
    }

    private static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }
}
