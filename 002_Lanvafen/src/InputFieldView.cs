/*
 * Exposes the InputField on the same object and reads or writes its text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class InputFieldView : MonoBehaviour
{
    public InputField inputField
    {
        // Looked up anew on every call.
        get { return GetComponent<InputField>(); }
    }

    public string TextContent
    {
        get { return inputField.text; }
        set { inputField.text = value; }
    }
}
