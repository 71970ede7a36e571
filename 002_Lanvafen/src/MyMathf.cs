using System;
using UnityEngine;

/// <summary>
/// Plan maths. Angles are counterclockwise from the axis in degrees.
/// </summary>
public static class MyMathf
{
    /// <summary>
    /// Direction of the line a to b, 0 to 180: (0,0) to (-1,-1) gives 45.
    /// </summary>
    public static float GetDegree(Vector2 a, Vector2 b, Vector2 axis)
    {
        float d = GetDegree_360(a, b, axis);
        return d >= 180 ? d - 180 : d;
    }

    /// <summary>
    /// Direction from a to b, 0 up to 360: (0,0) to (0,-1) gives 270.
    /// </summary>
    public static float GetDegree_360(Vector2 a, Vector2 b, Vector2 axis)
    {
        Vector2 d = b - a;
        // Rounded to 4 decimals so that a vertical wall gives exactly 90.
        double deg = Math.Round(Math.Atan2(axis.x * d.y - axis.y * d.x, Vector2.Dot(axis, d)) * 180 / Math.PI, 4);
        deg = deg < 0 ? deg + 360 : deg;
        return deg >= 360 ? 0 : (float)deg;
    }

    public static bool PointInPolygon(Vector2 p, Vector2[] polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
        {
            Vector2 a = polygon[i], b = polygon[j];
            if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y))
            {
                inside = !inside;
            }
        }
        return inside;
    }

    public static bool PointLeftSideLine(Vector2 start, Vector2 end, Vector2 p)
    {
        return (end.x - start.x) * (p.y - start.y) - (end.y - start.y) * (p.x - start.x) > 0;
    }

    /// <summary>
    /// The point len from start toward end.
    /// </summary>
    public static Vector2 SetLength(float len, Vector2 start, Vector2 end)
    {
        return start + (end - start).normalized * len;
    }
}
