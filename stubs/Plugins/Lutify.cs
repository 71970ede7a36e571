// Stands in for the Lutify colour-grading camera effect; it holds its settings and draws nothing.
using UnityEngine;

public class Lutify : MonoBehaviour
{
    public Texture2D LookupTexture;
    public FilterMode LutFiltering;
    public int _ThumbWidth;
    public RenderTexture _PreviewRT;

    public bool IsLinear { get { return false; } }
}
