/*
 * Wraps the Button on this object, which RequireComponent keeps present, and its first Text label,
 * giving shortcuts to the label's text and colour and the button's interactable state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonView : MonoBehaviour
{
    public Button button
    {
        // Each access looks the component up again rather than caching it.
        get { return GetComponent<Button>(); }
    }

    /// <summary>
    /// The label: the first Text on or under the button.
    /// </summary>
    public Text text
    {
        get { return GetComponentInChildren<Text>(true); }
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

    public bool Interactable
    {
        get { return button.interactable; }
        set { button.interactable = value; }
    }
}
