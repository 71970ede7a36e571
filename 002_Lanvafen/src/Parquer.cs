using UnityEngine;

/// <summary>
/// Floor pattern (拼花): one copy of the floor's surface just above it, with the pattern
/// stretched once over the room.
/// </summary>
public class Parquer
{
    private GameObject parquer;

    public void StartParquer(GameObject floor, Texture tex)
    {
        RemoveParquer();
        parquer = new GameObject("parquer", typeof(MeshFilter), typeof(MeshRenderer));
        parquer.transform.SetParent(floor.transform, false);
        parquer.transform.localPosition = new Vector3(0, 0.001f, 0);
        parquer.GetComponent<MeshFilter>().mesh = floor.GetComponent<MeshFilter>().mesh;
        Material mat = new Material(Shader.Find("Standard"));
        mat.mainTexture = tex;
        parquer.GetComponent<MeshRenderer>().material = mat;
    }

    public void RemoveParquer()
    {
        if (parquer != null)
        {
            Object.Destroy(parquer);
            parquer = null;
        }
    }
}
