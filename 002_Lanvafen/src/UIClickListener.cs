/*
 * Relays clicks on one object: Get finds or adds the listener, and both a pointer click and a
 * direct OnClick call ClickHandler with this object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click handler for any UI object; turned off, it ignores pointer clicks.
/// </summary>
public class UIClickListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> ClickHandler;

    /// <summary>
    /// Reusing an existing listener keeps one per object, so every caller's handlers share one
    /// delegate.
    /// </summary>
    public static UIClickListener Get(GameObject go)
    {
        UIClickListener listener = go.GetComponent<UIClickListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIClickListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    public void OnClick()
    {
        if (ClickHandler != null)
        {
            ClickHandler(gameObject);
        }
    }

    /// <summary>
    /// Drops every handler, including those other callers added.
    /// </summary>
    public void RemoveAllListenter()
    {
        ClickHandler = null;
    }
}
