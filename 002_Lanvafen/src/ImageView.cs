using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageView : MonoBehaviour
{
    /// <summary>
    /// The object's own Image, unless the layout names another (such as a tick mark inside it).
    /// </summary>
    [SerializeField]
    private Image m_Image;

    public Image image
    {
        get { return m_Image != null ? m_Image : GetComponent<Image>(); }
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
