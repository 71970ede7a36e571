using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers of the 3D house: the current plan, coroutines for plain classes, outline
/// bounds and the room-relative positions (offsets in half sizes of a box).
/// </summary>
public static class Common
{
    /// <summary> May be null before a plan is selected. </summary>
    public static HomePlan CurPlan
    {
        get { return ISingleton<PlansManager>.Instance.curplan; }
    }

    public static HomePlan GetPlan(string planid)
    {
        return ISingleton<PlansManager>.Instance.FindPlan(planid);
    }

    public static void Coroutine(IEnumerator routine)
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(routine);
    }

    /// <summary>
    /// Runs the action on the next frame.
    /// </summary>
    public static void Coroutine(Action action)
    {
        Coroutine(NextFrame(action));
    }

    /// <summary>
    /// Calls back every frame with t going from 0 to 1 over the given seconds, and last with 1.
    /// </summary>
    public static void InvokeTimer(float seconds, Action<float> action)
    {
        Coroutine(Timer(seconds, action));
    }

    public static string SetID()
    {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary> Centre of the bounding box. </summary>
    public static Vector3 GetCenter(Vector3[] points)
    {
        Vector3 min, max;
        GetBounds(points, out min, out max);
        return (min + max) * 0.5f;
    }

    /// <summary> Size of the bounding box. </summary>
    public static Vector3 GetSize(Vector3[] points)
    {
        Vector3 min, max;
        GetBounds(points, out min, out max);
        return max - min;
    }

    /// <summary>
    /// Point in polygon on the floor plane (x, z); y is ignored.
    /// </summary>
    public static bool IsInsidePolygon(Vector3 p, Vector3[] polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
        {
            Vector3 a = polygon[i], b = polygon[j];
            if ((a.z > p.z) != (b.z > p.z) && p.x < a.x + (p.z - a.z) * (b.x - a.x) / (b.z - a.z))
            {
                inside = !inside;
            }
        }
        return inside;
    }

    public static Vector3 V2ToV3(Vector2 v)
    {
        return new Vector3(v.x, 0, v.y);
    }

    /// <summary>
    /// World point to offset in half sizes: centre (5,0,5), size (4,3,6) and the point (7,0,3.5)
    /// give (1,0,-0.5).
    /// </summary>
    public static Vector3 InCaculateRealPos(Vector3 world, Vector3 center, Vector3 size)
    {
        Vector3 d = world - center;
        return new Vector3(d.x / (size.x * 0.5f), d.y / (size.y * 0.5f), d.z / (size.z * 0.5f));
    }

    /// <summary>
    /// Offset in half sizes to world point, the inverse of InCaculateRealPos.
    /// </summary>
    public static Vector3 CaculateRealPos(Vector3 relative, Vector3 center, Vector3 size)
    {
        return center + new Vector3(relative.x * size.x, relative.y * size.y, relative.z * size.z) * 0.5f;
    }

    /// <summary>
    /// Turns the mesh UVs counterclockwise about (0.5, 0.5) by the angle in degrees.
    /// </summary>
    public static void RotateUV(GameObject go, float degrees)
    {
        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        Vector2[] uv = mesh.uv;
        float c = Mathf.Cos(degrees * Mathf.Deg2Rad), s = Mathf.Sin(degrees * Mathf.Deg2Rad);
        List<Vector2> turned = new List<Vector2>();
        foreach (Vector2 p in uv)
        {
            Vector2 d = p - new Vector2(0.5f, 0.5f);
            turned.Add(new Vector2(d.x * c - d.y * s + 0.5f, d.x * s + d.y * c + 0.5f));
        }
        mesh.SetUVs(0, turned);
    }

    /// <summary>
    /// Highlighting off while materials are swapped, on again afterwards.
    /// </summary>
    public static void SwitchHightLight(bool enable)
    {
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.SwitchHightLight(enable);
        }
    }

    private static void GetBounds(Vector3[] points, out Vector3 min, out Vector3 max)
    {
        min = points.Length > 0 ? points[0] : Vector3.zero;
        max = min;
        foreach (Vector3 p in points)
        {
            min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
            max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
        }
    }

    private static IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    private static IEnumerator Timer(float seconds, Action<float> action)
    {
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            action(t / seconds);
            yield return null;
        }
        action(1);
    }
}
