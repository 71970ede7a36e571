/*
 * A top-down orthographic camera that pans with two-finger input and zooms with the scroll wheel.
 * Panning changes targetPositon, which is clamped to a box around centerPt; CorrectPosition sets
 * centerPt. The transform then jumps to targetPositon or, with needDamping, eases toward it. Zoom
 * keeps a target orthographicSize in the range 3 to 18, and the camera's size is lerped toward it
 * each frame. Parameter saves the position, with the orthographic size carried in Angle.x.
 */
using UnityEngine;

/// <summary>
/// 阻尼原理：原始拖动 + 差值衰减动画
/// </summary>
public class TopViewBehaviour : CameraBehaviour
{
    public bool needDamping = false;

    private Vector3 targetPositon;
    private Camera myCamera;
    private Vector3 centerPt;
    private float orthographicSize;

    void Awake()
    {
        targetPositon = transform.position;
        myCamera = this.GetComponent<Camera>();
        // Starts the zoom target at the camera's own size, so no zoom animation plays at startup.
        orthographicSize = myCamera.orthographicSize;
    }

    void LateUpdate()
    {

        Vector2 move = MJInput.GetDoubleMove();
        if (move != Vector2.zero)
        {
            // World units per screen pixel at the camera's depth, measured over 100 vertical
            // pixels; e.g. if 100 px span 2 world units, one pixel of move pans 0.02 units.
            float scale = (Vector3.Distance(myCamera.ScreenToWorldPoint(new Vector3(0, 0, myCamera.WorldToScreenPoint(transform.position).z)),
                myCamera.ScreenToWorldPoint(new Vector3(0, 100, myCamera.WorldToScreenPoint(transform.position).z)))) / 100;
            // Subtracting moves the camera opposite to the drag, so the content follows the
            // finger.
            targetPositon -= (transform.right * move.x + transform.up * move.y) * scale;
            // Resyncs the zoom target to the current camera size, which drops any zoom easing
            // still in progress.
            orthographicSize = myCamera.orthographicSize;
            //限制x,z的最大值，不允许超出板块边界
            targetPositon.x = Mathf.Clamp(targetPositon.x, -orthographicSize * myCamera.aspect + centerPt.x, orthographicSize * myCamera.aspect + centerPt.x);
            // The clamp box's half-extents equal the current view's half-height, or half-width on
            // x. centerPt stays at the origin until CorrectPosition is called.
            targetPositon.z = Mathf.Clamp(targetPositon.z, -orthographicSize + centerPt.z, orthographicSize + centerPt.z);
        }
        // A factor of 15 * deltaTime closes about 25% of the remaining gap per frame at 60 fps.
        transform.position = needDamping ? Vector3.Lerp(transform.position, targetPositon, Time.deltaTime * 15f) : targetPositon;
        // Each unit of scroll changes the size by 0.02; positive scroll lowers the size, which
        // zooms in.
        orthographicSize = orthographicSize - MJInput.GetAxisScrollWheel() * 0.02f;
        orthographicSize = Mathf.Clamp(orthographicSize, 3, 18);
        myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, orthographicSize, Time.deltaTime * 15f);
    }

    public override void Move(Vector2 offset)
    {
        // The offset is applied in world units without pixel scaling or damping, and takes effect
        // at once.
        targetPositon = targetPositon - (transform.right * offset.x + transform.up * offset.y);
        orthographicSize = myCamera.orthographicSize;
        targetPositon.x = Mathf.Clamp(targetPositon.x, -orthographicSize * myCamera.aspect + centerPt.x, orthographicSize * myCamera.aspect + centerPt.x);
        targetPositon.z = Mathf.Clamp(targetPositon.z, -orthographicSize + centerPt.z, orthographicSize + centerPt.z);
        transform.position = targetPositon;
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {

        // The new centre also becomes the middle of the pan clamp box; height is kept.
        targetPositon = new Vector3(location.x, transform.position.y, location.z);
        centerPt = targetPositon;
        transform.position = targetPositon;
    }

    public override CameraParameter Parameter
    {
        get
        {
            return new CameraParameter()
            {
                Position = targetPositon,
                Angle = new Vector2(GetComponent<Camera>().orthographicSize, 0),
            };
        }
        set
        {
            // Stored values are applied as given; the 3 to 18 clamp takes effect on the next
            // LateUpdate.
            targetPositon = value.Position;
            transform.position = targetPositon;
            orthographicSize = value.Angle.x;
            GetComponent<Camera>().orthographicSize = orthographicSize;
        }
    }
}
