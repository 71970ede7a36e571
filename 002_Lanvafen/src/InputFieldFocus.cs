using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An input field that reports when a click focuses it.
/// </summary>
public class InputFieldFocus : InputField
{
    public Action OnFocus;

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (OnFocus != null && isFocused)
        {
            OnFocus();
        }
    }
}
