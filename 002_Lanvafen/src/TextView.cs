/*
 * Wraps the Text on the same object: text and colour pass straight through, and clicks go to the
 * shared UIClickListener there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextView : MonoBehaviour
{
    public Text text
    {
        // Looked up on every access, not cached.
        get { return GetComponent<Text>(); }
    }

    public string TextContent
    {
        get { return text.text; }
        set { text.text = value; }
    }

    public Color TextColor
    {
        get { return text.color; }
        set { text.color = value; }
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
