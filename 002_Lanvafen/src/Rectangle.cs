using UnityEngine;

/// <summary>
/// Axis-aligned rectangle in the plan.
/// </summary>
public class Rectangle
{
    public Vector2 center;
    public float width;
    public float height;

    public Rectangle(float _width, float _height, Vector2 _center)
    {
        width = _width;
        height = _height;
        center = _center;
    }

    /// <summary>
    /// True when the areas overlap; touching edges do not count.
    /// </summary>
    public bool intersection(Rectangle other)
    {
        return Mathf.Abs(center.x - other.center.x) < (width + other.width) * 0.5f
            && Mathf.Abs(center.y - other.center.y) < (height + other.height) * 0.5f;
    }

    /// <summary>
    /// Cuts src into n by n equal cells, row by row from the lowest x and y.
    /// </summary>
    public static Rectangle[] Spilt(Rectangle src, int n)
    {
        Rectangle[] cells = new Rectangle[n * n];
        float w = src.width / n, h = src.height / n;
        Vector2 min = src.center - new Vector2(src.width, src.height) * 0.5f;
        for (int j = 0; j < n; j++)
        {
            for (int i = 0; i < n; i++)
            {
                cells[j * n + i] = new Rectangle(w, h, min + new Vector2((i + 0.5f) * w, (j + 0.5f) * h));
            }
        }
        return cells;
    }
}
