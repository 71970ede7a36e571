/*
 * Relays the event system's three drag phases on this object to delegates; Get finds or adds a
 * single listener per object, so callers share it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Public fields: assigning with = replaces handlers others set, while += adds to them.
    /// </summary>
    public Action<PointerEventData> BeginDragHandler;
    public Action<PointerEventData> DragHandler;
    public Action<PointerEventData> EndDragHandler;

    public static UIDragListener Get(GameObject go)
    {
        UIDragListener listener = go.GetComponent<UIDragListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIDragListener>();
        }
        return listener;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // An unset handler makes that drag phase do nothing.
        if (BeginDragHandler != null) BeginDragHandler(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DragHandler != null) DragHandler(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (EndDragHandler != null) EndDragHandler(eventData);
    }
}
