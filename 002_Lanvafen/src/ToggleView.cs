/*
 * Gives access to the Toggle that RequireComponent keeps here.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleView : MonoBehaviour
{
    public Toggle toggle
    {
        get { return GetComponent<Toggle>(); }
    }
}
