using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the largest axis-aligned rectangle inside a room outline given as a set of sides in any
/// order (inside = odd number of crossings). The outline's x and y values cut the room into
/// cells; a slanted side adds 32 more cuts each way. The result A is in world layout: centre
/// (x, 0, z), size (width, 0, depth).
/// </summary>
public class PolygonWithRect
{
    public Area A = new Area();

    private List<Vector2[]> segments = new List<Vector2[]>();

    /// <summary> Sides in the plan layout (x, depth, 0). </summary>
    public void Init(List<Map_Side> sides)
    {
        segments.Clear();
        foreach (Map_Side side in sides)
        {
            segments.Add(new Vector2[] { side.vertex1, side.vertex2 });
        }
    }

    /// <summary> Sides in the world layout (x, 0, depth). </summary>
    public void Init(List<BaseSide> sides)
    {
        segments.Clear();
        foreach (BaseSide side in sides)
        {
            segments.Add(new Vector2[] { new Vector2(side.vertex1.x, side.vertex1.z), new Vector2(side.vertex2.x, side.vertex2.z) });
        }
    }

    public void GetMaxRect()
    {
        List<float> xs = new List<float>();
        List<float> ys = new List<float>();
        bool slanted = false;
        foreach (Vector2[] s in segments)
        {
            xs.Add(s[0].x); xs.Add(s[1].x);
            ys.Add(s[0].y); ys.Add(s[1].y);
            slanted |= Mathf.Abs(s[0].x - s[1].x) > 0.001f && Mathf.Abs(s[0].y - s[1].y) > 0.001f;
        }
        if (xs.Count == 0)
        {
            A = new Area(Vector3.zero, 0, 0);
            return;
        }
        if (slanted)
        {
            AddCuts(xs);
            AddCuts(ys);
        }
        xs = Distinct(xs);
        ys = Distinct(ys);
        int nx = xs.Count - 1, ny = ys.Count - 1;
        bool[,] inside = new bool[nx, ny];
        for (int i = 0; i < nx; i++)
        {
            for (int j = 0; j < ny; j++)
            {
                inside[i, j] = Inside(new Vector2((xs[i] + xs[i + 1]) * 0.5f, (ys[j] + ys[j + 1]) * 0.5f));
            }
        }
        // For each band of rows j0..j1, the columns filled over the whole band form runs; the
        // widest run times the band height is the best rectangle of that band.
        float best = 0, bx = 0, by = 0, bw = 0, bh = 0;
        bool[] full = new bool[nx];
        for (int j0 = 0; j0 < ny; j0++)
        {
            for (int i = 0; i < nx; i++)
            {
                full[i] = true;
            }
            for (int j1 = j0; j1 < ny; j1++)
            {
                float h = ys[j1 + 1] - ys[j0];
                int start = -1;
                for (int i = 0; i <= nx; i++)
                {
                    if (i < nx)
                    {
                        full[i] &= inside[i, j1];
                    }
                    if (i < nx && full[i])
                    {
                        if (start < 0) start = i;
                        continue;
                    }
                    if (start >= 0)
                    {
                        float w = xs[i] - xs[start];
                        if (w * h > best)
                        {
                            best = w * h; bx = xs[start]; by = ys[j0]; bw = w; bh = h;
                        }
                        start = -1;
                    }
                }
            }
        }
        A = new Area(new Vector3(bx + bw * 0.5f, by + bh * 0.5f, 0), bw, bh);
    }

    private bool Inside(Vector2 p)
    {
        bool inside = false;
        foreach (Vector2[] s in segments)
        {
            if ((s[0].y > p.y) != (s[1].y > p.y) && p.x < s[0].x + (p.y - s[0].y) * (s[1].x - s[0].x) / (s[1].y - s[0].y))
            {
                inside = !inside;
            }
        }
        return inside;
    }

    private static void AddCuts(List<float> values)
    {
        values.Sort();
        float min = values[0], max = values[values.Count - 1];
        for (int i = 1; i < 32; i++)
        {
            values.Add(min + (max - min) * i / 32f);
        }
    }

    private static List<float> Distinct(List<float> values)
    {
        values.Sort();
        List<float> result = new List<float>();
        foreach (float v in values)
        {
            if (result.Count == 0 || v - result[result.Count - 1] > 0.0001f)
            {
                result.Add(v);
            }
        }
        return result;
    }
}
