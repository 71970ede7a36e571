/*
 * A ground-level walking camera. LateUpdate turns mouse drag, WASD/arrow keys, Q/E and two-finger
 * or scroll input into yaw on this transform, pitch on myCamera, and movement through the
 * CharacterController. Every move resets the controller's local y to 0, so the camera stays on a
 * flat plane. rotationX and rotationY hold the current yaw and pitch. Rotate, CorrectPosition and
 * the Parameter setter all rebuild the rotations from these two fields, and Parameter saves or
 * restores the view as position plus (yaw, pitch).
 */
using UnityEngine;

public class RoamingViewBehaviour : CameraBehaviour
{
    private const float moveSpeed = 0.01F;
    private const float scrollScale = 0.1F;

    public float rotationX = 0F;
    public float rotationY = 0F;

    public Camera myCamera;
    public CharacterController controller;
    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    public float speedwalk = 6.0F;
    public float gravity = 20.0F;

    void LateUpdate()
    {
        if (Input.GetMouseButton(0))
        {
            // A drag across the full screen width turns the view 180 degrees; e.g. 96 px on a 1920
            // px wide screen gives 9 degrees.
            float offsetX = MJInput.DeltaPosition.x / Screen.width * 180;
            float offsetY = MJInput.DeltaPosition.y / Screen.height * 180;
            Rotate(offsetX, offsetY);
        }

        // The else-if chains give back priority over forward, and left priority over right, when
        // both keys of a pair are held.
        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            Walk(Vector3.back);
        }
        else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            Walk(Vector3.forward);
        }
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            Walk(Vector3.left);
        }
        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            Walk(Vector3.right);
        }
        if (Input.GetKey(KeyCode.Q))
        {
            // Q and E turn at 24 degrees per second. Rotate ignores steps of 0.1 degrees or less,
            // so at frame times under about 0.0042 s a key turn has no effect.
            Rotate(-24 * Time.deltaTime, 0);
        }
        else if (Input.GetKey(KeyCode.E))
        {
            Rotate(24 * Time.deltaTime, 0);
        }
        Vector2 move = MJInput.GetDoubleMove();
        float mouse_zoom = MJInput.GetAxisScrollWheel();
        // Scroll input replaces the forward component of the two-finger move, so the wheel walks
        // forward or back.
        if (mouse_zoom != 0)
        {
            move.y = mouse_zoom;
        }
        if (move != Vector2.zero)
        {
            // moveSpeed turns raw input units into a small world displacement.
            controller.Move((transform.right * move.x + transform.forward * move.y) * moveSpeed);
            controller.transform.localPosition = new Vector3(controller.transform.localPosition.x,
                0, controller.transform.localPosition.z);
        }
    }

    public void Walk(Vector3 direction)
    {
        // Rotate puts only yaw on this transform, so myCamera's pitch does not tilt the walking
        // direction.
        Vector3 walkDirection = transform.TransformDirection(direction);
        walkDirection *= speedwalk;
        controller.Move(walkDirection * Time.deltaTime);
        // Resetting local y after each Move discards any vertical displacement, which keeps the
        // controller on the floor plane.
        controller.transform.localPosition = new Vector3(controller.transform.localPosition.x,
            0, controller.transform.localPosition.z);
    }

    public override void Move(Vector2 offset)
    {
        // External offsets are scaled by speedwalk * scrollScale, which is 0.6 with the default
        // values.
        controller.Move((transform.right * offset.x + transform.forward * offset.y) * speedwalk * scrollScale);
        controller.transform.localPosition = new Vector3(controller.transform.localPosition.x,
            0, controller.transform.localPosition.z);
    }

    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        // Keeps the current height and moves only in x/z.
        transform.position = new Vector3(location.x, transform.position.y, location.z);
        Vector3 direction = size - location;
        // Atan2(x, z) gives the yaw from +z toward the point size; e.g. a direction of (1, 0, 1)
        // gives 45 degrees. Pitch is left unchanged.
        rotationX = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        transform.localRotation = xQuaternion;
    }

    public void Rotate(float offsetX, float offsetY)
    {
        // Steps of 0.1 degrees or less are ignored as a dead zone.
        if (Mathf.Abs(offsetX) > 0.1f)
        {
            rotationX += offsetX;
        }
        if (Mathf.Abs(offsetY) > 0.1f)
        {
            rotationY += offsetY;
        }
        rotationX = ClampAngle(rotationX, minimumX, maximumX);
        rotationY = ClampAngle(rotationY, minimumY, maximumY);
        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);
        transform.localRotation = xQuaternion;
        myCamera.transform.localRotation = yQuaternion;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps the angle by a single 360 and then clamps it; e.g. 370 becomes 10 and -365 becomes
        // -5 before the clamp to min and max.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
    /// <summary>
    /// Angle carries (yaw, pitch) in degrees, matching rotationX and rotationY.
    /// </summary>
    public override CameraParameter Parameter
    {
        get
        {
            return new CameraParameter()
            {
                Position = transform.position,
                Angle = new Vector2(rotationX, rotationY),
            };
        }
        set
        {
            transform.position = value.Position;
            // Restored angles pass through the same wrap and clamp as interactive rotation.
            rotationX = ClampAngle(value.Angle.x, minimumX, maximumX);
            rotationY = ClampAngle(value.Angle.y, minimumY, maximumY);
            Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
            Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);
            transform.localRotation = xQuaternion;
            myCamera.transform.localRotation = yQuaternion;
        }
    }
}
