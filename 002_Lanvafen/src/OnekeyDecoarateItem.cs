/*
 * While the object exists, the apply button records its first child's name as the current sample
 * name and then passes that child to the decorate sort controller's end-drag handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class OnekeyDecoarateItem : MonoBehaviour
{
	
	public  Button		  	apply;

	private System.Action<GameObject> action;

	void Start ()
	{
		if (apply) {
			apply.onClick.AddListener (OnekeyDecorate);
		}
	}

	void OnDestroy ()
	{
		if (apply) {
			apply.onClick.RemoveListener (OnekeyDecorate);
		}
	}

	void OnekeyDecorate ()
	{
		DataManager.cursamplename=transform.GetChild(0).gameObject.name;
		(Singleton<UIManager>.Instance.GetController (UIType.DecorateSortView) as DecorateSortController).scrollViewItemEndDrag (transform.GetChild(0).gameObject);
	}
}
