using UnityEngine;
using DG.Tweening;

/// <summary>
/// Empty behaviour on the category row prefab.
/// </summary>
public class BrandSelectSingleItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
