/*
 * Empty marker component that BrandApplyView finds with GetComponentInParent to reach the
 * selection panel.
 */
using UnityEngine;

public class BrandSelectView : MonoBehaviour {

}
