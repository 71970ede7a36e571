/*
 * Drag-and-drop helper that turns a drag on an Image or RawImage inside viewTransform into a
 * floating copy under the nearest Canvas. The owner forwards BeginDrag, Drag and EndDrag from its
 * own event handlers and calls Update every frame. BeginDrag records the pressed rect. Drag
 * creates the icon only once movement passes a threshold, then moves it and raises OnBeginDrag,
 * OnDrag and OnEndDrag with the icon. Public CreateImage starts an icon directly; Update then
 * makes it follow the mouse until the next click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// DragPanel 用于处理拖动功能的相关事件。

public class DragPanel
{
    //限制拖动范围至panel内
    public RectTransform panel;
    /// <summary>
    /// Raised from SetDraggedPosition whenever panel is set and the pointer is outside it; with
    /// outPanelLimit it is bound to the private EndDrag, which drops the icon without raising
    /// OnEndDrag.
    /// </summary>
    public Action<GameObject> OnOutPanel;
    public Action<GameObject> OnBeginDrag;
    public Action<GameObject> OnDrag;
    public Action<GameObject> OnEndDrag;

    /// <summary>
    /// Pointer position at the start of the drag, used as the origin for the VR movement threshold.
    /// </summary>
    private Vector3 lastDelta;
    /// <summary>
    /// In non-VR mode, accumulates pointer movement since the drag began; both EndDrag overloads
    /// reset it to zero.
    /// </summary>
    private Vector3 delta;
    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;
    private RectTransform viewTransform;
    private Direction direction;
    private PointerEventData eventData;

    private ViveControllerInput input;

    public DragPanel(RectTransform viewTransform, Direction direction, bool outPanelLimit = false)
    {
        this.viewTransform = viewTransform;
        this.direction = direction;
        if (outPanelLimit)
        {
            OnOutPanel = EndDrag;
        }

        // Reused by Update, which receives no event from the EventSystem.
        eventData = new PointerEventData(EventSystem.current);
    }

    public void Update()
    {
        if (m_DraggingIcon != null)
        {
            eventData.position = Input.mousePosition;
            // With pointerEnter set to the icon, SetDraggedPosition takes the icon's own rect as
            // the plane, so the icon slides within its current plane.
            eventData.pointerEnter = m_DraggingIcon;
            Drag(eventData);

            // A fresh press of either mouse button, or a VR button release, drops the icon and
            // raises OnEndDrag.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ||
                (ViveControllerInput.Instance && ViveControllerInput.Instance.GetButtonUp()))
            {
                EndDrag(eventData);
            }
        }
    }

    public void BeginDrag(PointerEventData eventData)
    {
        Vector3 outVec;
        // Records the pressed rect only when the point hits viewTransform's plane and the hit
        // object is something other than the view itself; otherwise Drag later finds no plane and
        // does nothing.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(viewTransform, eventData.position, Singleton<UIManager>.Instance.uiCamera, out outVec))
        {
            if (!eventData.pointerEnter || eventData.pointerEnter == viewTransform.gameObject)
                return;

            m_DraggingPlane = eventData.pointerEnter.transform as RectTransform;

            lastDelta = ViveControllerInput.mousePosition;
        }
    }

    //投射执行
    public void Drag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
        {
            SetDraggedPosition(eventData);
            if (OnDrag != null)
                OnDrag(m_DraggingIcon);
        }

        // Nothing is created until movement passes a threshold; pressing without moving leaves no
        // icon.
        if (m_DraggingIcon == null)
        {
            if (CameraControl.Instance.CurrentView == CameraView.VRView)
            {
                delta = ViveControllerInput.mousePosition - lastDelta;
                // Squared distance under 4 means under 2 units moved, e.g. (1,1) gives 2 and is
                // ignored.
                if (delta.sqrMagnitude < 4f)
                    return;
            }
            else
            {
                // Frame deltas add up, e.g. (4,1) then (7,2) give (11,3), which passes the
                // Honrizontal check. Since x must reach 10 and exceed y, only rightward drags
                // start there, and only upward ones for Vertical. Other Direction values skip both
                // checks.
                delta += new Vector3(eventData.delta.x, eventData.delta.y,0);
                if (direction == Direction.Honrizontal)
                {
                    if (delta.x < 10f || delta.y > delta.x)
                    {
                        return;
                    }
                }

                if (direction == Direction.Vertical)
                {
                    if (delta.y < 10f || delta.x > delta.y)
                        return;
                }
            }

            if (!m_DraggingPlane)
                return;
            // An Image is preferred and a RawImage is used only without one; a missing sprite or
            // texture aborts, so no empty icon is made.
            Image img = m_DraggingPlane.GetComponent<Image>();
            if (!img)
            {
                RawImage img2 = m_DraggingPlane.GetComponent<RawImage>();
                if (!img2)
                    return;
                Texture tex = img2.texture;
                if (!tex)
                    return;
                CreateImage(eventData, tex);
                if (OnBeginDrag != null)
                    OnBeginDrag(m_DraggingIcon);
            }
            else
            {
                Sprite sp = img.sprite;
                if (!sp)
                    return;
                CreateImage(eventData, sp);
                if (OnBeginDrag != null)
                    OnBeginDrag(m_DraggingIcon);
            }
        }
    }

    public void EndDrag(PointerEventData eventData)
    {
        // Raises OnEndDrag before destroying the icon, so handlers can still read its position.
        m_DraggingPlane = null;
        if (m_DraggingIcon != null)
        {
            if (OnEndDrag != null)
                OnEndDrag(m_DraggingIcon);
            MonoBehaviour.Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
        delta = Vector3.zero;
    }

    /// <summary>
    /// The same reset as the public overload but without OnEndDrag; bound to OnOutPanel.
    /// </summary>
    private void EndDrag(GameObject go)
    {
        m_DraggingPlane = null;
        if (m_DraggingIcon != null)
        {
            MonoBehaviour.Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
        delta = Vector3.zero;
    }

    /// <summary>
    /// Starts an icon for a given rect at the current mouse position without BeginDrag or the
    /// threshold; Update then moves it.
    /// </summary>
    public void CreateImage(RectTransform trf, Sprite sprite)
    {
        lastDelta = Input.mousePosition;
        m_DraggingPlane = trf;
        PointerEventData p = new PointerEventData(EventSystem.current);
        p.position = lastDelta;
        SetDraggingIcon(p);
        SetImage(m_DraggingIcon, sprite);
        SetDraggedPosition(p);
    }

    public void CreateImage(RectTransform trf, Texture texture)
    {
        lastDelta = Input.mousePosition;
        m_DraggingPlane = trf;
        PointerEventData p = new PointerEventData(EventSystem.current);
        p.position = lastDelta;
        SetDraggingIcon(p);
        SetRawImage(m_DraggingIcon, texture);
        SetDraggedPosition(p);
    }

    //创建拖动过程中显示的新对象
    private void CreateImage(PointerEventData eventData, Sprite sprite)
    {
        SetDraggingIcon(eventData);
        SetImage(m_DraggingIcon, sprite);
        SetDraggedPosition(eventData);
    }

    private void CreateImage(PointerEventData eventData, Texture texture)
    {
        SetDraggingIcon(eventData);
        SetRawImage(m_DraggingIcon, texture);
        SetDraggedPosition(eventData);
    }

    private void SetDraggingIcon(PointerEventData eventData)
    {
        // The icon goes under the nearest Canvas at or above viewTransform and is made the last
        // sibling, so it draws above the canvas's other children.
        Canvas canvas = FindInParents<Canvas>(viewTransform.gameObject);
        if (canvas == null)
            return;

        m_DraggingIcon = new GameObject(m_DraggingPlane.name);
        m_DraggingIcon.AddComponent<RectTransform>();
        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        m_DraggingIcon.transform.SetAsLastSibling();
    }

    private void SetImage(GameObject go, Sprite sprite)
    {
        var image = go.AddComponent<Image>();
        image.sprite = sprite;
        // Sizes the icon to the sprite's own pixel size, as the RawImage variant does for its
        // texture.
        image.SetNativeSize();
    }

    private void SetRawImage(GameObject go, Texture texture)
    {
        var rawImage = go.AddComponent<RawImage>();
        rawImage.texture = texture;
        rawImage.SetNativeSize();
    }

    /// <summary>
    /// 设置拖动过程生成的对象的位置
    /// </summary>
    private void SetDraggedPosition(PointerEventData data)
    {
        // The plane follows whatever rect is under the pointer, so the icon takes on that rect's
        // rotation.
        if (data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
        {
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;
        }
        RectTransform rect = m_DraggingIcon.transform as RectTransform;
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            // In VR mode the icon sits at the first controller cursor, ignoring the screen point.
            rect.position = ViveControllerInput.Instance.Cursors[0].position;
            rect.rotation = m_DraggingPlane.rotation;
        }
        else
        {
            Vector3 outVec;
            // If the screen point does not hit the plane, the icon keeps its previous position.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, Singleton<UIManager>.Instance.uiCamera, out outVec))
            {
                rect.position = outVec;
                rect.rotation = m_DraggingPlane.rotation;
            }
        }
        if (m_DraggingPlane && panel && (!RectTransformUtility.RectangleContainsScreenPoint(panel, data.position, Singleton<UIManager>.Instance.uiCamera) && OnOutPanel != null))
            OnOutPanel(m_DraggingIcon);
    }

    /// <summary>
    /// Checks go first, then each ancestor, nearest first; returns null for a null go or when no
    /// match is found.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        var comp = go.GetComponent<T>();
        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
