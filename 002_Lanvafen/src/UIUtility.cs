using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UIUtility
{
    /// <summary>
    /// True when the UI under the pointer is target or lies below it; runs onHit or onMiss to
    /// match.
    /// </summary>
    public static bool IsHitUI(Transform target, Action onHit = null, Action onMiss = null)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        bool hit = results.Exists(r => IsBelow(r.gameObject.transform, target));
        Action action = hit ? onHit : onMiss;
        if (action != null)
        {
            action();
        }
        return hit;
    }

    private static bool IsBelow(Transform t, Transform target)
    {
        for (; t != null; t = t.parent)
        {
            if (t == target)
            {
                return true;
            }
        }
        return false;
    }

    public static void CombineAction(ref Action action, Action add)
    {
        action += add;
    }

    /// <summary>
    /// Gives parent count children, cloning template for the missing ones (with onClick as their
    /// click handler) and turning off the ones past count.
    /// </summary>
    public static void CheckItem(int count, GameObject template, Transform parent, Action<GameObject> onClick = null)
    {
        for (int i = parent.childCount; i < count; i++)
        {
            GameObject item = UnityEngine.Object.Instantiate(template);
            item.transform.SetParent(parent, false);
            if (onClick != null)
            {
                UIClickListener.Get(item).ClickHandler = onClick;
            }
        }
        for (int i = count; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fits the image inside its parent's rect, keeping the texture's aspect.
    /// </summary>
    public static void ImageResize(RawImage img)
    {
        if (img.texture == null)
        {
            return;
        }
        Rect area = (img.rectTransform.parent as RectTransform).rect;
        float scale = Mathf.Min(area.width / img.texture.width, area.height / img.texture.height);
        img.rectTransform.anchorMin = img.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        img.rectTransform.sizeDelta = new Vector2(img.texture.width * scale, img.texture.height * scale);
        img.rectTransform.anchoredPosition = Vector2.zero;
    }
}
