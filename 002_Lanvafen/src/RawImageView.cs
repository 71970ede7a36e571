/*
 * Gives a RawImage object a texture property and click handlers; the handlers are added to or
 * removed from the object's UIClickListener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RawImageView : MonoBehaviour
{
    public RawImage rawImage
    {
        // Looked up on every access; RequireComponent keeps the RawImage present.
        get { return GetComponent<RawImage>(); }
    }

    public Texture RawImageTexture
    {
        get { return rawImage.texture; }
        set { rawImage.texture = value; }
    }

    public void AddClickListener(Action<GameObject> handler)
    {
        UIClickListener.Get(gameObject).ClickHandler += handler;
    }

    public void RemoveClickListener(Action<GameObject> handler)
    {
        UIClickListener.Get(gameObject).ClickHandler -= handler;
    }
}
