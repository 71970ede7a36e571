// Stands in for the highlighting plug-in (HighlightableObject on an object, HighlightingEffect on the camera); nothing is drawn.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    public void FlashingOn(Color color1, Color color2)
    {
    }

    public void FlashingOff()
    {
    }
}

public class HighlightingEffect : MonoBehaviour
{
}
