using UnityEngine;

/// <summary>
/// Closed outline of a face, or of a hole in it, for Delaunay.
/// </summary>
public class Polygon
{
    public Vector3[] vertex3;

    public Polygon(Vector3[] outline)
    {
        vertex3 = outline;
    }
}
