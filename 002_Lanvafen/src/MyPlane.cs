using UnityEngine;

/// <summary>
/// Plane of a wall face through three of its points; the normal follows the winding.
/// </summary>
public class MyPlane : MonoBehaviour
{
    public Vector3 normal;

    public void SetPlane(Vector3 a, Vector3 b, Vector3 c)
    {
        normal = Vector3.Cross(b - a, c - a).normalized;
    }
}
