/*
 * Manages the child view objects. Each child is named after a CameraView value and holds a Camera
 * and a CameraBehaviour. Only the current view's behaviour takes input, and it is disabled for any
 * press that starts over UI. A double click inside a small view moves that view into the main
 * area, stacks the others in a right-hand column and raises OnSwitchCamera. Awake sets the static
 * Instance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MutliCameraControl : MonoBehaviour
{
    public CameraView CurrentView;
    public Transform target;

    public static event SwitchCameraView OnSwitchCamera;

    CameraBehaviour cameraBehaviour;

    bool alreadyHitUI;

    static MutliCameraControl instance;

    CameraBehaviour[] allBehaviours;
    bool enableBehaviour = true;

    /// <summary>
    /// Both setters recompute enabled from both flags, so either a UI press or this flag being off
    /// disables the behaviour.
    /// </summary>
    public bool EnableBehaviour
    {
        set
        {
            enableBehaviour = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    bool AlreadyHitUI {
        set {
            alreadyHitUI = value;
            if (cameraBehaviour) {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    public static MutliCameraControl Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// size widens to a Vector3 with z set to 0. Inactive behaviours are corrected as well, because
    /// allBehaviours includes them.
    /// </summary>
    public void CorrectCamera(Vector3 center, Vector2 size) {
        foreach (CameraBehaviour behaviour in allBehaviours) {
            behaviour.CorrectPosition(center, size);
        }
    }

    void Awake()
    {
        instance = this;
        allBehaviours = transform.GetComponentsInChildren<CameraBehaviour>(true);
        // Needs a child named exactly like CurrentView.
        cameraBehaviour = transform.Find(CurrentView.ToString()).GetComponentInChildren<CameraBehaviour>();
    }

    void Update()
    {
        // The UI check runs only when a press or scroll starts, so the result holds for the whole
        // drag.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.mouseScrollDelta != Vector2.zero)
        {
            AlreadyHitUI = EventSystem.current && 
                (EventSystem.current.IsPointerOverGameObject() ||
                (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId)));
        }

        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2) || 
            (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)))
        {
            AlreadyHitUI = false;
        }
        if (MJInput.DoubleClick)
        {
            foreach (CameraBehaviour behaviour in allBehaviours)
            {
                // Finds the view whose pixel rectangle holds the cursor, skipping the view that is
                // already main.
                if (behaviour.GetComponent<Camera>().pixelRect.Contains(Input.mousePosition) && behaviour != cameraBehaviour)
                {
                    // The camera's parent name must match a CameraView name, or Enum.Parse throws.
                    CameraView targetView = (CameraView)Enum.Parse(typeof(CameraView), behaviour.transform.parent.name);
                    SwitchCameraView(CurrentView, targetView);
                    break;
                }
            }
        }
    }

    void SwitchCameraView(CameraView lastView, CameraView currentView)
    {
        Transform target = transform.Find(currentView.ToString());
        int targetIndex = target.GetSiblingIndex();
        int currentIndex = 0;
        // Counts down through the children, so the small views stack upward in reverse child
        // order. For example, with four children and target 1, child 3 goes at y 0, child 2 at y
        // 0.25 and child 0 at y 0.5.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Camera cam = transform.GetChild(i).GetComponentInChildren<Camera>();
            if (targetIndex == i)
            {
                // Width 0.799 and height 0.248 leave thin gaps between the viewports.
                cam.rect = new Rect(0, 0, 0.799f, 1);
                cam.GetComponent<CameraBehaviour>().enabled = true;
                cameraBehaviour = cam.GetComponent<CameraBehaviour>();
            }
            else
            {
                cam.rect = new Rect(0.8f, 0.25f * currentIndex++, 0.2f, 0.248f);
                cam.GetComponent<CameraBehaviour>().enabled = false;
            }
        }

        CurrentView = currentView;

        if (OnSwitchCamera != null)
            OnSwitchCamera(lastView, currentView);
    }
}
