using UnityEngine;

/// <summary>
/// A numbered slot under TextureGroup: the slot under the pointer tells DragTo where a dragged
/// picture would go. The slot's name is its number.
/// </summary>
public class TextureCell : MonoBehaviour
{
    public static int publiNumber;

    void Update()
    {
        if (RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, Input.mousePosition, Singleton<UIManager>.Instance.uiCamera))
        {
            publiNumber = int.Parse(name);
        }
    }
}
