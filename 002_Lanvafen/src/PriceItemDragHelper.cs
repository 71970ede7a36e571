/*
 * Lets a drag on this item move its grandparent sideways once the first two pointer samples show
 * mostly horizontal motion. The first sample stores the grandparent's starting x and the second
 * fixes the direction. OnEndDrag clears both, so the next drag decides again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;

public class PriceItemDragHelper : MonoBehaviour, IDragHandler, IEndDragHandler
{
	bool _isRecording = true;
	bool _isHorizontalDrag;
	private List<Vector3> _pointList = new List<Vector3> ();
	float pointerXOnFirstDrag;

	public void OnDrag (PointerEventData eventData)
	{
		// This runs before recording, so movement starts from the third drag event. For example, a
		// starting x of 100 with the pointer 40 right of the first sample tweens the grandparent
		// to 160.
		if (_pointList.Count > 1 && _isHorizontalDrag) {
			RectTransform rectTransform = transform.parent.parent.GetComponent<RectTransform> ();
			rectTransform.DOAnchorPosX (pointerXOnFirstDrag + 1.5f * ( Input.mousePosition.x - _pointList [0].x), .15f).SetEase (Ease.Linear).Play ();
		}

		if (_isRecording) {
			_pointList.Add (Input.mousePosition);
			if (_pointList.Count == 1) {
				pointerXOnFirstDrag = transform.parent.parent.GetComponent<RectTransform> ().anchoredPosition.x;
			}
			if (_pointList.Count > 1) {
				_isRecording = false;

				float deltaX = Mathf.Abs( _pointList [0].x - _pointList [1].x);
				float deltaY = Mathf.Abs(_pointList [0].y- _pointList [1].y);
				// Ties count as horizontal. Every child of the grandparent needs a ScrollView
				// child, whose images and texts then stop catching raycasts.
				if (deltaX >= deltaY) {
					_isHorizontalDrag = true;
					for (int i = 0; i < transform.parent.parent.childCount; i++) {
							Transform scrollView = transform.parent.parent.GetChild (i).Find ("ScrollView");
							scrollView.GetComponent<UnityEngine.UI.Image> ().raycastTarget = false;
							UnityEngine.UI.Image[] images = scrollView.GetComponentsInChildren<UnityEngine.UI.Image> ();
							for (int j = 0; j < images.Length; j++) {																		
							images [j].raycastTarget = false;
							}
							UnityEngine.UI.Text[] texts = scrollView.GetComponentsInChildren<UnityEngine.UI.Text> ();
							for (int j = 0; j < texts.Length; j++) {																		
								texts [j].raycastTarget = false;
							}
					}
				} else {
					_isHorizontalDrag = false;
				}
			}
		}

	}

	public void OnEndDrag (PointerEventData eventData)
	{
		_pointList.Clear ();
		_isRecording = true;
	}
}
