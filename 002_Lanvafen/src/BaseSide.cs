using UnityEngine;

/// <summary>
/// A straight edge between two points.
/// </summary>
public class BaseSide
{
    public Vector3 vertex1;
    public Vector3 vertex2;
    public Vector3 sidevec;
    public float sidelength;
    public float sideangle;

    /// <summary>
    /// Unit direction from vertex1 to vertex2.
    /// </summary>
    public void SetVec()
    {
        sidevec = (vertex2 - vertex1).normalized;
    }
}
