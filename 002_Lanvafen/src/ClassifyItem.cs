/*
 * Carries the category id and, for third-level options, the layer string of one classify option
 * object.
 */
using UnityEngine;

public class ClassifyItem : MonoBehaviour {

    public int id;

    public string layer = string.Empty;
}
