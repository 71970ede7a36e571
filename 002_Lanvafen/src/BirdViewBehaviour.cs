/*
 * Orbits the camera around a target transform. x is yaw and y is pitch, and the camera sits
 * distance units behind the target along its view direction. Each LateUpdate reads the mouse and
 * scroll input, smooths the rotation and the zoom, then places the camera. A second input offset
 * pans the target, but only within radius of centerPt. CorrectPosition recentres the orbit and
 * rescales the zoom limits to fit an object's size. Parameter saves and restores the same state.
 */
using UnityEngine;

public class BirdViewBehaviour : CameraBehaviour {
    public Transform target;

    public float yMinLimit = 0;
    public float yMaxLimit = 90;

    public float distance = 150.0f;
    public float minDistance = 100.0f;
    public float maxDistance = 200.0f;

    private float x = 0.0f;
    private float y = 0.0f;

    private Camera myCamera;

    private float radius;
    private Vector3 centerPt;

    private float desiredDistance;

    private float mSpeed = 0.1f;

    public bool needDamping = false;
    bool damping;

    public bool isDisableCamera = false;

    /// <summary>
    /// Needs target to be assigned and a Camera on this object. The starting angles come from the
    /// object's current rotation.
    /// </summary>
    void Awake() {
        desiredDistance = distance;

        Vector3 angles = this.transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        myCamera = GetComponent<Camera>();

        centerPt = target.position;
        // The pan limit is the world distance from the centre to the screen's bottom-right corner,
        // measured at the centre's depth when Awake runs.
        radius = Vector3.Distance(
        centerPt, myCamera.ScreenToWorldPoint(
            new Vector3(Screen.width,
                        0f,
                        myCamera.WorldToScreenPoint(centerPt).z
                        )
         ));
    }

    /// <summary>
    /// Only stores the angles. LateUpdate applies them on the next frame, with Lerp if needDamping
    /// is set.
    /// </summary>
    public void EulerAngles(Vector2 angle) {
        x = angle.x;
        y = angle.y;

        y = ClampAngle(y, yMinLimit, yMaxLimit);
    }

    /// <summary>
    /// Unlike EulerAngles, this places the camera at once, using the current distance.
    /// </summary>
    public void EulerAnglesNonDamping(Vector2 angle) {
        x = angle.x;
        y = angle.y;

        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 disVector = new Vector3(0.0f, 0.0f, -distance);
        Vector3 position = rotation * disVector + target.position;

        transform.rotation = rotation;
        transform.position = position;
    }

    void LateUpdate() {
        if (isDisableCamera) return;

        if (Input.GetMouseButtonDown(0)) {
            damping = false;
            // Moves the pivot to the point distance ahead of the camera, so the orbit turns around
            // whatever is in front of the camera and the view does not jump.
            target.position = transform.position + transform.rotation * Vector3.forward * distance;
        }

        if (Input.GetMouseButtonDown(1)) {
            damping = needDamping;
            target.position = transform.position + transform.rotation * Vector3.forward * distance;
        }

        if (Input.GetMouseButton(0) && !Input.GetMouseButton(1)) {
            // Dragging across half the screen width adds 90 degrees of yaw.
            x += MJInput.DeltaPosition.x / Screen.width * 180;
            y -= MJInput.DeltaPosition.y / Screen.height * 180;
            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }
        // At 60 fps the Lerp factor is 0.25, so a quarter of the remaining angle is covered each
        // frame.
        if (needDamping)
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * 15);
        else
            transform.rotation = Quaternion.Euler(y, x, 0);

        // desiredDistance is clamped to the limits, and distance then eases toward it.
        desiredDistance -= MJInput.GetAxisScrollWheel() * mSpeed;
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        distance = Mathf.Lerp(distance, desiredDistance, Time.deltaTime * 15);

        if (damping)
            transform.position = Vector3.Lerp(
                transform.position, (target.position - transform.rotation * Vector3.forward * distance), Time.deltaTime * 15);
        else
            transform.position = target.position - transform.rotation * Vector3.forward * distance;

        // Keeps only the yaw on the target, so target.right and target.forward stay horizontal as
        // pan directions.
        target.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);

        Vector2 offset = MJInput.GetDoubleMove();

        if (offset != Vector2.zero) {
            // Gives world units per screen pixel at the target's depth, measured over 100 pixels,
            // so a pan keeps pace with the cursor at any zoom.
            float disRate = Vector3.Distance(
                myCamera.ScreenToWorldPoint(
                new Vector3(0,
                            0,
                            myCamera.WorldToScreenPoint(target.position).z)),
                myCamera.ScreenToWorldPoint(
                new Vector3(0,
                            100,
                            myCamera.WorldToScreenPoint(target.position).z))) / 100;

            Vector3 disVector = (target.right * offset.x + target.forward * offset.y) * disRate;

            Vector3 position = target.position - disVector;

            // Keeps the target inside a sphere of the given radius around centerPt.
            Vector3 clamp = Vector3.ClampMagnitude(position - centerPt, radius);

            target.position = centerPt + clamp;
        }
    }

    /// <summary>
    /// Shifts the angle by 360 degrees at most once, then clamps it. For example, -370 becomes -10,
    /// which the default limits clamp to 0.
    /// </summary>
    float ClampAngle(float angle, float min, float max) {
        if (angle < -360F)
            angle += 360F;

        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }


    /// <summary>
    /// The offset is in world units and is not scaled per pixel. The camera snaps to place without
    /// damping.
    /// </summary>
    public override void Move(Vector2 offset) {
        Vector3 position = target.position - (target.right * offset.x + target.forward * offset.y);

        target.position = centerPt + Vector3.ClampMagnitude(position - centerPt, radius);

        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }


    public override void CorrectPosition(Vector3 location, Vector3 size) {
        target.position = location;

        centerPt = target.position;

        // Takes the largest half-diagonal of the three face pairs. For a size of (10,4,6) this
        // gives 5.83, which becomes 6.41 after the 10% margin. Then minimum = 6.41, distance =
        // 12.83, maximum = 25.66 and mSpeed = 0.0385.
        float maxDis = Mathf.Max(Mathf.Sqrt(size.x * size.x / 4 + size.y * size.y / 4),
             Mathf.Sqrt(size.x * size.x / 4 + size.z * size.z / 4),
             Mathf.Sqrt(size.y * size.y / 4 + size.z * size.z / 4));

        maxDis += maxDis / 10;

        minDistance = maxDis;
        distance = maxDis * 2;
        maxDistance = maxDis * 4;
        desiredDistance = distance;

        mSpeed = (maxDistance - minDistance) / 500;

        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }

    /// <summary>
    /// Angle packs yaw in x, pitch in y and distance in z. The setter assigns distance and the
    /// target position first because EulerAnglesNonDamping uses both to place the camera.
    /// </summary>
    public override CameraParameter Parameter {
        get {
            CameraParameter parameter = new CameraParameter();
            parameter.Position = target.position;
            parameter.Angle = new Vector3(x, y, distance);
            return parameter;
        }
        set {
            distance = value.Angle.z;
            desiredDistance = distance;
            target.position = value.Position;
            EulerAnglesNonDamping(value.Angle);
        }
    }
}
