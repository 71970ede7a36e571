/*
 * A UI panel for choosing a camera view from labelled buttons and steering the camera with a
 * virtual joystick. Pressing the drag point enlarges its parent and fades the background and
 * button group out. Dragging moves the knob within a 50-unit radius, and Update sends the scaled
 * offset each frame while the mouse is held. Releasing fades everything back, recentres the knob
 * and sends a zero offset. View changes from PassValue or clicks update the static CameraView,
 * recolour the selected button and raise OnSwitchCameraView with the old and new view.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraControlView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerClickHandler, IGUIControl
{
	/// <summary>
	/// Static, so it is shared by every instance; OnDestroy resets it to None.
	/// </summary>
	public static CameraView CameraView;
	private Transform bg;
	private Transform view;
	private RectTransform lastPress;
	private GameObject selectedCameraBtn;
	private const string dragPointName = "dragpoint";

	public static event DragOffset OnDragOffset;
	public static event SwitchCameraView OnSwitchCameraView;

	private void Awake()
	{
		bg = GetComponent<Transform>().Find ("bg");
		view = GetComponent<Transform>().Find ("view");
	}

	/// <summary>
	/// 数据传递
	/// </summary>
	/// <param name="args">
	/// 
	/// SwitchCameraView
	/// 0：Camera
	/// 
	/// </param>
	public void PassValue(params object[] args)
	{
		if (args.Length == 1) {
			CameraView cameraView = (CameraView)args [0];

			if (cameraView != CameraView) {
				if (OnSwitchCameraView != null)
					OnSwitchCameraView (CameraView, cameraView);
				CameraView = cameraView;

				if (selectedCameraBtn)
					selectedCameraBtn.GetComponent<Text> ().color = new Color32 (192, 192, 192, 255);
				
				// Buttons under view are named after CameraView members, so ToString finds the
				// matching button; if none matches, no button stays highlighted.
				Transform tf = view.Find (cameraView.ToString ());

				if (tf) {
					selectedCameraBtn = tf.gameObject;
					selectedCameraBtn.GetComponent<Text> ().color = new Color32 (45, 99, 255, 255);
				} else
					selectedCameraBtn = null;
			}
			// LayoutView hides the panel even when it was already the current view.
			if (cameraView == CameraView.LayoutView)
				gameObject.SetActive (false);
		}
	}

	void Update()
	{
		if (Input.GetMouseButton (0) && lastPress && lastPress.name == dragPointName && OnDragOffset != null) {
			// The knob offset is clamped to magnitude 50, so dividing by 50 gives at most 1; for
			// example, (25, 0) becomes (0.5, 0).
			OnDragOffset (lastPress.anchoredPosition / 50f);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (eventData.pointerEnter && eventData.pointerEnter.name == dragPointName) {
			lastPress = eventData.pointerEnter.GetComponent<RectTransform> ();

			eventData.pointerEnter.transform.parent.DOScale (1.5f, 0.5f).Play ();
			Image img = bg.GetComponent<Image> ();
			img.DOFade (0f, 0.5f).Play ();
			CanvasGroup cg = view.GetComponent<CanvasGroup> ();
			cg.DOFade (0f, 0.5f).Play ();

		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		
		if (lastPress && lastPress.name == dragPointName) {
			lastPress.anchoredPosition = Vector2.ClampMagnitude (lastPress.anchoredPosition + eventData.delta, 50f);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		
		if (lastPress && lastPress.name == dragPointName) {
			lastPress.parent.DOScale (1f, 0.5f).Play ();
			Image img = bg.GetComponent<Image> ();
			img.DOFade (1f, 0.5f).Play ();
			CanvasGroup cg = view.GetComponent<CanvasGroup> ();
			cg.DOFade (1f, 0.5f).Play ();

			lastPress.DOAnchorPos (Vector2.zero, 0.5f).Play ();
			lastPress = null;

			if (OnDragOffset != null)
				OnDragOffset (Vector2.zero);
		}
			
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		
		if (eventData.pointerEnter.transform.parent == view) {
			Image img = bg.GetComponent<Image> ();

			// Clicks count only while the background is fully opaque, so they are ignored during
			// the fade after a drag.
			if (img.color.a == 1f) {

				if (selectedCameraBtn) {
					if (selectedCameraBtn == eventData.pointerEnter)
						return;
						
					selectedCameraBtn.GetComponent<Text> ().color = new Color32 (192, 192, 192, 255);
				}
				selectedCameraBtn = eventData.pointerEnter;
				selectedCameraBtn.GetComponent<Text> ().color = new Color32 (45, 99, 255, 255);

				// The button name must match a CameraView member, or Enum.Parse throws.
				CameraView cameraView = (CameraView)Enum.Parse (typeof(CameraView), eventData.pointerEnter.name);
				if (cameraView != CameraView) {
					// The previous view is kept so handlers get the old view first and the new
					// view second, as in PassValue.
					CameraView tmp = CameraView;
                    CameraView = cameraView;
                    if (OnSwitchCameraView != null)
                        OnSwitchCameraView(tmp, CameraView);
				}
			}
		}
	}

    void OnDestroy()
    {
        CameraView = CameraView.None;

        if(OnDragOffset!=null)
        {
            // Each handler is removed so subscribers do not stay attached to the static event
            // after this panel is destroyed.
            foreach(var item in OnDragOffset.GetInvocationList())
            {
                OnDragOffset -= (DragOffset)item;
            }
        }
    }



}
