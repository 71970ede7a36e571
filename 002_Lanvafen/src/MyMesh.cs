using UnityEngine;

public static class MyMesh
{
    /// <summary>
    /// Corners of a wall of the given width on the line start to end, at the given height:
    /// 0 and 2 on the left of the line, 1 and 3 on the right; 0 and 1 at the start.
    /// </summary>
    public static Vector3[] LineVertices(Vector2 start, Vector2 end, float height, float width)
    {
        Vector2 d = (end - start).normalized;
        Vector2 left = new Vector2(-d.y, d.x) * width * 0.5f;
        return new Vector3[]
        {
            (start + left).Vec2ToVec3(height),
            (start - left).Vec2ToVec3(height),
            (end + left).Vec2ToVec3(height),
            (end - left).Vec2ToVec3(height)
        };
    }

    /// <summary>
    /// UVs of a level polygon: its x and z in metres.
    /// </summary>
    public static Vector2[] PloygonUV(Vector3[] verts)
    {
        Vector2[] uv = new Vector2[verts.Length];
        for (int i = 0; i < verts.Length; i++)
        {
            uv[i] = new Vector2(verts[i].x, verts[i].z);
        }
        return uv;
    }
}
