using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageView : MonoBehaviour
{
    public Image image
    {
        get { return GetComponent<Image>(); }
    }

    public RectTransform MyTransform
    {
        get { return transform as RectTransform; }
    }

    public void AddClickListener(Action<GameObject> handler)
    {
        UIClickListener.Get(gameObject).ClickHandler += handler;
    }

    public void RemoveClickListener(Action<GameObject> handler)
    {
        UIClickListener.Get(gameObject).ClickHandler -= handler;
    }

    public void RemoveAllListenter()
    {
        UIClickListener.Get(gameObject).RemoveAllListenter();
    }
}
