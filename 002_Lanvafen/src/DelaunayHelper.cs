using System.Collections.Generic;
using UnityEngine;

public static class DelaunayHelper
{
    /// <summary>
    /// UVs of a flat face in metres: u along the face's horizontal direction measured from
    /// center, v the height. A level face takes x and z.
    /// </summary>
    public static Vector2[] PolygonUV(Vector3[] verts, Vector3 center)
    {
        Vector3 across = Vector3.Cross(Vector3.up, Normal(verts));
        bool level = across.sqrMagnitude < 0.000001f;
        across = across.normalized;
        Vector2[] uv = new Vector2[verts.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            Vector3 d = verts[i] - center;
            uv[i] = level ? new Vector2(d.x, d.z) : new Vector2(Vector3.Dot(d, across), verts[i].y);
        }
        return uv;
    }

    /// <summary>
    /// Newell's normal of a closed outline, not normalised; its length is twice the area.
    /// </summary>
    internal static Vector3 Normal(IList<Vector3> outline)
    {
        Vector3 n = Vector3.zero;
        for (int i = 0; i < outline.Count; i++)
        {
            Vector3 a = outline[i], b = outline[(i + 1) % outline.Count];
            n.x += (a.y - b.y) * (a.z + b.z);
            n.y += (a.z - b.z) * (a.x + b.x);
            n.z += (a.x - b.x) * (a.y + b.y);
        }
        return n;
    }
}
