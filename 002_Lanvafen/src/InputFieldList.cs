using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps this object active while the left button is held on the focused inputField.
/// </summary>
public class InputFieldList : MonoBehaviour {

	public InputField inputField;

	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButton(0) && inputField.isFocused) 
		{
			gameObject.SetActive(true);
		}
	}
}
