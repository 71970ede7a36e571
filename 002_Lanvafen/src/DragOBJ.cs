/*
 * Drags target with the left mouse button. On press it records the target position and the
 * cursor's hit point on a plane facing along -z. While the button is held, it moves the target by
 * the offset between the current hit and that first hit.
 */
using UnityEngine;

public class DragOBJ : MonoBehaviour
{
    public Transform target;
    public Camera m_Camera;
    private Ray ray;
    private RaycastHit hit;

    private Vector3 originalPointerPosition;
    private Vector3 originalTargetPosition;
    private Vector3 pointerPosition;

    void Start()
    {
        if (!target)
        {
            target = transform;
        }
        m_Camera = Camera.main;
    }

    void Update()
    {
        // A press also passes GetMouseButton in the same frame, so OnDrag runs at once with a zero
        // offset.
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerDown(Input.mousePosition);
        }

        if (Input.GetMouseButton(0))
        {
            OnDrag(Input.mousePosition);
        }
    }

    public void OnPointerDown(Vector2 position)
    {
        originalTargetPosition = target.position;
        ScreenPointToWorldPoint(position, m_Camera, out originalPointerPosition);
    }

    public void OnDrag(Vector2 position)
    {
        if (target == null)
        {
            return;
        }
        Vector3 currentPointerPosition;
        if (ScreenPointToWorldPoint(position, m_Camera, out currentPointerPosition))
        {
            // Example: the hit moves from (1,2,0) to (3,2,0), so the target moves (2,0,0) from
            // where it was at press, with no jump to the cursor.
            Vector3 offset = currentPointerPosition - originalPointerPosition;
            target.position = originalTargetPosition + offset;
        }
    }

    public bool ScreenPointToWorldPoint(Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
    {
        worldPoint = Vector3.zero;
        // On press the out argument is this same field, so it has already been zeroed and the
        // plane passes through z = 0. Later hits therefore also lie at z = 0.
        Plane plane = new Plane(Vector3.back, originalPointerPosition);
        Ray ray = cam.ScreenPointToRay(screenPoint);

        float distance;
        // A ray parallel to the plane or pointing away from it returns false, and the target stays
        // where it is.
        if (!plane.Raycast(ray, out distance))
        {
            return false;
        }

        worldPoint = ray.GetPoint(distance);

        return true;
    }
}
