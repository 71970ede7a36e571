using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The crop frame over the picture of CropToolView. Its anchors are the kept part of the picture
/// (0 to 1 across its parent, which covers the picture); a drag moves the frame, a drag on its
/// Corner child (top right) resizes it.
/// </summary>
public class CropToolControl : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    private const float minSide = 0.05f;

    /// <summary>
    /// The largest size of the cropped picture; a bigger crop is scaled down to fit.
    /// </summary>
    public Vector2 maxSize;

    private bool square;
    private bool reset;
    private bool resizing;
    private Vector2 grab;

    /// <summary>
    /// true keeps the frame square (avatars). Setting it puts the frame back over the picture on
    /// the next frame, once the picture is shown.
    /// </summary>
    public bool ison
    {
        get { return square; }
        set
        {
            square = value;
            reset = true;
        }
    }

    private RectTransform Frame
    {
        get { return transform as RectTransform; }
    }

    private RectTransform Area
    {
        get { return transform.parent as RectTransform; }
    }

    void Update()
    {
        if (reset)
        {
            reset = false;
            SetFrame(Vector2.zero, Vector2.one);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        resizing = eventData.pointerEnter != null && eventData.pointerEnter.name == "Corner";
        grab = Point(eventData) - Frame.anchorMin;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 point = Point(eventData);
        if (resizing)
        {
            SetFrame(Frame.anchorMin, point);
            return;
        }
        Vector2 size = Frame.anchorMax - Frame.anchorMin;
        Vector2 min = new Vector2(Mathf.Clamp(point.x - grab.x, 0, 1 - size.x), Mathf.Clamp(point.y - grab.y, 0, 1 - size.y));
        SetFrame(min, min + size);
    }

    /// <summary>
    /// The part of the picture inside the frame, at most maxSize.
    /// </summary>
    public Texture2D complete()
    {
        Texture2D source = GetComponentInParent<RawImage>().texture as Texture2D;
        int x = Mathf.Clamp((int)(Frame.anchorMin.x * source.width), 0, source.width - 1);
        int y = Mathf.Clamp((int)(Frame.anchorMin.y * source.height), 0, source.height - 1);
        int w = Mathf.Clamp((int)((Frame.anchorMax.x - Frame.anchorMin.x) * source.width), 1, source.width - x);
        int h = Mathf.Clamp((int)((Frame.anchorMax.y - Frame.anchorMin.y) * source.height), 1, source.height - y);
        float scale = 1f;
        if (maxSize.x > 0 && maxSize.y > 0)
        {
            scale = Mathf.Min(1f, Mathf.Min(maxSize.x / w, maxSize.y / h));
        }
        int width = Mathf.Max(1, (int)(w * scale));
        int height = Mathf.Max(1, (int)(h * scale));
        Color[] pixels = source.GetPixels();
        Color[] result = new Color[width * height];
        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                result[j * width + i] = pixels[(y + Mathf.Min(h - 1, (int)(j / scale))) * source.width + x + Mathf.Min(w - 1, (int)(i / scale))];
            }
        }
        Texture2D target = new Texture2D(width, height);
        target.SetPixels(result);
        target.Apply();
        return target;
    }

    /// <summary>
    /// The pointer as a part of the picture, from its lower left corner.
    /// </summary>
    private Vector2 Point(PointerEventData eventData)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Area, eventData.position, eventData.pressEventCamera, out local);
        Rect rect = Area.rect;
        return new Vector2((local.x - rect.xMin) / rect.width, (local.y - rect.yMin) / rect.height);
    }

    /// <summary>
    /// Keeps the frame inside the picture and at least minSide wide; a square frame is cut to its
    /// shorter side in pixels.
    /// </summary>
    private void SetFrame(Vector2 min, Vector2 max)
    {
        max = new Vector2(Mathf.Clamp(max.x, min.x + minSide, 1), Mathf.Clamp(max.y, min.y + minSide, 1));
        Texture texture = GetComponentInParent<RawImage>().texture;
        if (square && texture != null)
        {
            float side = Mathf.Min((max.x - min.x) * texture.width, (max.y - min.y) * texture.height);
            max = min + new Vector2(side / texture.width, side / texture.height);
        }
        Frame.anchorMin = min;
        Frame.anchorMax = max;
        Frame.offsetMin = Vector2.zero;
        Frame.offsetMax = Vector2.zero;
    }
}
