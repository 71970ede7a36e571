using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Triangulates a flat face, which may be concave: the first polygon is the outline and the
/// others are holes in it (doors, windows). The triangles cover exactly the outline minus the
/// holes, use only the given points, and face away from center. Holes that lie on an edge of the
/// outline (a door standing on the floor) open the outline there; the others are joined to it by
/// a bridge to a visible outline point. The result is then cut into ears.
/// </summary>
public class Delaunay : Singleton<Delaunay>
{
    private const double Eps = 1e-5;
    private double[] px, py;

    /// <summary>
    /// Indices into the points of all the polygons in order, three per triangle.
    /// </summary>
    public List<int> CreateDelaunary(List<Polygon> polys, Vector3 center)
    {
        List<int> result = new List<int>();
        List<Vector3> all = new List<Vector3>();
        List<List<int>> rings = new List<List<int>>();
        foreach (Polygon pg in polys)
        {
            List<int> ring = new List<int>();
            foreach (Vector3 v in pg.vertex3)
            {
                ring.Add(all.Count);
                all.Add(v);
            }
            rings.Add(ring);
        }
        if (rings.Count == 0 || rings[0].Count < 3)
        {
            return result;
        }
        Vector3 normal = DelaunayHelper.Normal(polys[0].vertex3);
        if (normal.sqrMagnitude < 1e-12f)
        {
            return result;
        }
        normal = normal.normalized;
        // u x w = normal, so the outline runs counterclockwise in (u, w).
        Vector3 u = Vector3.Cross(normal, Mathf.Abs(normal.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
        Vector3 w = Vector3.Cross(normal, u);
        px = new double[all.Count];
        py = new double[all.Count];
        for (int i = 0; i < all.Count; i++)
        {
            px[i] = Vector3.Dot(all[i], u);
            py[i] = Vector3.Dot(all[i], w);
        }

        List<int> outer = rings[0];
        List<List<int>> holes = rings.GetRange(1, rings.Count - 1);
        holes.RemoveAll(h => h.Count < 3);
        foreach (List<int> h in holes)
        {
            if (SignedArea(h) > 0)
            {
                h.Reverse();
            }
        }
        for (int i = holes.Count - 1; i >= 0; i--)
        {
            if (Splice(outer, holes[i]))
            {
                holes.RemoveAt(i);
            }
        }
        holes.Sort((a, b) => MaxX(b).CompareTo(MaxX(a)));
        foreach (List<int> h in holes)
        {
            Bridge(outer, h);
        }
        EarClip(outer, result);

        Vector3 mid = Vector3.zero;
        foreach (Vector3 v in polys[0].vertex3)
        {
            mid += v;
        }
        mid /= polys[0].vertex3.Length;
        if (Vector3.Dot(normal, mid - center) < 0)
        {
            for (int i = 0; i < result.Count; i += 3)
            {
                int t = result[i + 1];
                result[i + 1] = result[i + 2];
                result[i + 2] = t;
            }
        }
        return result;
    }

    /// <summary>
    /// A hole with an edge on an outline edge becomes part of the outline: the outline walks
    /// round the hole instead of along that piece of edge.
    /// </summary>
    private bool Splice(List<int> outer, List<int> hole)
    {
        int n = hole.Count, m = outer.Count;
        for (int k = 0; k < n; k++)
        {
            int h0 = hole[k], h1 = hole[(k + 1) % n];
            for (int j = 0; j < m; j++)
            {
                int o0 = outer[j], o1 = outer[(j + 1) % m];
                if (OnSegment(h0, o0, o1) && OnSegment(h1, o0, o1) && Dist(o0, h1) < Dist(o0, h0))
                {
                    List<int> walk = new List<int>();
                    for (int s = 1; s <= n; s++)
                    {
                        walk.Add(hole[(k + s) % n]);
                    }
                    outer.InsertRange(j + 1, walk);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Joins the hole to the outline through its rightmost point M: the ray from M along +u hits
    /// an outline edge, whose right end P is visible unless a reflex outline point lies in the
    /// triangle of M, the hit and P; then the one nearest in angle to the ray is taken.
    /// </summary>
    private void Bridge(List<int> outer, List<int> hole)
    {
        int mi = 0;
        for (int i = 1; i < hole.Count; i++)
        {
            if (px[hole[i]] > px[hole[mi]])
            {
                mi = i;
            }
        }
        int mIdx = hole[mi];
        double mx = px[mIdx], my = py[mIdx];
        int m = outer.Count, hit = -1;
        double hitX = double.MaxValue;
        for (int j = 0; j < m; j++)
        {
            int a = outer[j], b = outer[(j + 1) % m];
            if ((py[a] <= my) != (py[b] <= my))
            {
                double x = px[a] + (my - py[a]) * (px[b] - px[a]) / (py[b] - py[a]);
                if (x >= mx - Eps && x < hitX)
                {
                    hitX = x;
                    hit = j;
                }
            }
        }
        if (hit < 0)
        {
            return;
        }
        int pPos = px[outer[hit]] > px[outer[(hit + 1) % m]] ? hit : (hit + 1) % m;
        int p = outer[pPos];
        if (Math.Abs(px[p] - hitX) > Eps || Math.Abs(py[p] - my) > Eps)
        {
            double best = double.MaxValue, bestDist = double.MaxValue;
            for (int r = 0; r < m; r++)
            {
                int q = outer[r];
                if (r == pPos || Cross(outer[(r + m - 1) % m], q, outer[(r + 1) % m]) >= 0)
                {
                    continue;
                }
                if (InTriangle(q, mx, my, hitX, my, px[p], py[p]))
                {
                    double dx = px[q] - mx, dy = Math.Abs(py[q] - my), tan = dy / Math.Max(dx, Eps), dist = dx * dx + dy * dy;
                    if (tan < best - Eps || (Math.Abs(tan - best) <= Eps && dist < bestDist))
                    {
                        best = tan;
                        bestDist = dist;
                        pPos = r;
                    }
                }
            }
        }
        List<int> walk = new List<int>();
        for (int s = 0; s <= hole.Count; s++)
        {
            walk.Add(hole[(mi + s) % hole.Count]);
        }
        walk.Add(outer[pPos]);
        outer.InsertRange(pPos + 1, walk);
    }

    private void EarClip(List<int> ring, List<int> result)
    {
        List<int> r = new List<int>(ring);
        int guard = r.Count * r.Count + 10;
        while (r.Count > 3 && guard-- > 0)
        {
            int n = r.Count, ear = -1;
            for (int i = 0; i < n && ear < 0; i++)
            {
                int a = r[(i + n - 1) % n], b = r[i], c = r[(i + 1) % n];
                if (Cross(a, b, c) <= Eps * Eps)
                {
                    continue;
                }
                bool blocked = false;
                for (int k = 0; k < n && !blocked; k++)
                {
                    int q = r[k];
                    blocked = !Same(q, a) && !Same(q, b) && !Same(q, c) && InTriangle(q, px[a], py[a], px[b], py[b], px[c], py[c]);
                }
                if (!blocked)
                {
                    ear = i;
                    result.Add(a);
                    result.Add(b);
                    result.Add(c);
                }
            }
            if (ear < 0)
            {
                // No ear left: drop a point that spans no area (on a straight run, or the tip of
                // a zero-width spike), or stop.
                for (int i = 0; i < n && ear < 0; i++)
                {
                    if (Math.Abs(Cross(r[(i + n - 1) % n], r[i], r[(i + 1) % n])) <= Eps * Eps)
                    {
                        ear = i;
                    }
                }
                if (ear < 0)
                {
                    break;
                }
            }
            r.RemoveAt(ear);
        }
        if (r.Count == 3 && Cross(r[0], r[1], r[2]) > Eps * Eps)
        {
            result.AddRange(r);
        }
    }

    private double Cross(int a, int b, int c)
    {
        return (px[b] - px[a]) * (py[c] - py[a]) - (py[b] - py[a]) * (px[c] - px[a]);
    }

    private double SignedArea(List<int> ring)
    {
        double s = 0;
        for (int i = 0; i < ring.Count; i++)
        {
            int a = ring[i], b = ring[(i + 1) % ring.Count];
            s += px[a] * py[b] - px[b] * py[a];
        }
        return s * 0.5;
    }

    private double MaxX(List<int> ring)
    {
        double max = double.MinValue;
        foreach (int i in ring)
        {
            max = Math.Max(max, px[i]);
        }
        return max;
    }

    private double Dist(int a, int b)
    {
        return Math.Sqrt((px[a] - px[b]) * (px[a] - px[b]) + (py[a] - py[b]) * (py[a] - py[b]));
    }

    private bool Same(int a, int b)
    {
        return Dist(a, b) <= Eps;
    }

    private bool OnSegment(int p, int a, int b)
    {
        double len = Dist(a, b);
        double along = ((px[p] - px[a]) * (px[b] - px[a]) + (py[p] - py[a]) * (py[b] - py[a])) / len;
        return len > Eps && Math.Abs(Cross(a, b, p)) <= Eps * len && along >= -Eps && along <= len + Eps;
    }

    /// <summary>
    /// Inside or on the edges of the triangle, whichever way it winds.
    /// </summary>
    private bool InTriangle(int q, double ax, double ay, double bx, double by, double cx, double cy)
    {
        double x = px[q], y = py[q];
        double d1 = (bx - ax) * (y - ay) - (by - ay) * (x - ax);
        double d2 = (cx - bx) * (y - by) - (cy - by) * (x - bx);
        double d3 = (ax - cx) * (y - cy) - (ay - cy) * (x - cx);
        bool neg = d1 < -Eps || d2 < -Eps || d3 < -Eps, pos = d1 > Eps || d2 > Eps || d3 > Eps;
        return !(neg && pos);
    }
}
