/*
 * Holds inspector-assigned references to one decoration row's buttons, input fields, thumbnail and
 * total-price label; it has no logic, so code that fills or reads a row works through these fields
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the decoration list (prefab UI/Prefabs/DecoDetailItem).
/// </summary>
public class DecoDetailItem : MonoBehaviour
{
    public GameObject btnCategoryMask;
    public GameObject btnNameMask;
    public GameObject btnCountMask;
    public GameObject btnUnitPriceMask;
    public GameObject btnRemarkMask;
    public GameObject btnDelete;
    public GameObject btnOpenEye;
    public GameObject btnCloseEye;
    public InputField categoryInputField;
    public InputField nameInputfield;
    public InputField countInputField;
    public InputField unitInputField;
    public InputField unitPriceInputField;
    public InputField remarkInputField;
    public RawImage thumbnail;
    /// <summary>
    /// A plain Text rather than an InputField, so the row shows the total but the user cannot type
    /// into it.
    /// </summary>
    public Text totalPrice;
}
