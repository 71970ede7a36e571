/*
 * Rotates a lamp by dragging on a face of its box collider and gives it a movable axis gizmo.
 * OnMouseDown raycasts, works out which collider face the local hit point lies on, turns off the
 * bird-view camera, and records the mouse's world point at the lamp's screen depth. While the
 * button is held, Update splits each frame's mouse movement along two of the lamp's local axes,
 * chosen by the face, and rotates about them. OnMouseUp ends the drag and turns the camera back
 * on. Start finds the camera behaviour and instantiates the axis prefab under the lamp.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 旋转灯的脚本
/// </summary>
public class LampController : MonoBehaviour {
    public GameObject lampAxisPrefab;
    private GameObject lampAxis;//坐标轴
    private bool isMouseDown = false;
    private Vector3 mousePreFrameWorldPos = Vector3.zero;
    private BirdViewBehaviour bb;
    /// <summary>
    /// Degrees per world unit of drag, so moving 0.1 units turns the lamp 3 degrees.
    /// </summary>
    private float rotationSpeed = 30f;
    /// <summary>
    /// 局部坐标系中点击到的方向
    /// </summary>
    private FaceDirection hitDir;

    // Use this for initialization
    void Start () {
        bb = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView).GetComponentInChildren<BirdViewBehaviour>(true);
        CreateLampAxis();
    }

    // Update is called once per frame
    void Update () {
        // A hitDir of None, set when the press hit no face, leaves the lamp still.
        if (isMouseDown && hitDir != FaceDirection.None)
        {
            // Using the lamp's screen depth keeps the mouse points on a plane through the lamp,
            // facing the camera, so movement is measured in world units.
            var m = Camera.main.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x,
                Input.mousePosition.y,
                Camera.main.WorldToScreenPoint(transform.position).z //distance of the plane from the camera
            ));
            var offset = m - mousePreFrameWorldPos;
            var mag = Vector3.Magnitude(offset);//向量长度
            // mag·cos(angle) is the signed length of the offset along that axis. An offset of 0.2
            // along up gives 0.2, and the same offset perpendicular to up gives 0.
            var upAngle = GetAngleToUp(offset);//与up向量的夹角
            var forwardAngle = GetAngleToForward(offset);
            var rightAngle = GetAngleToRight(offset);
            var dX = 0f;//各轴上的旋转量
            var dY = 0f;
            // Each face uses the two local axes lying in its plane. Opposite faces rotate with
            // opposite signs. Rotate works in local space here.
            switch (hitDir)
            {
                case FaceDirection.Right:
                    dY = mag * Mathf.Cos(Mathf.Deg2Rad * upAngle);
                    dX = mag * Mathf.Cos(Mathf.Deg2Rad * forwardAngle);
                    transform.Rotate(Vector3.forward, dY * rotationSpeed);
                    transform.Rotate(Vector3.up, -dX * rotationSpeed);
                    break;
                case FaceDirection.Left:
                    dY = mag * Mathf.Cos(Mathf.Deg2Rad * upAngle);
                    dX = mag * Mathf.Cos(Mathf.Deg2Rad * forwardAngle);
                    transform.Rotate(Vector3.forward, -dY * rotationSpeed);
                    transform.Rotate(Vector3.up, dX * rotationSpeed);
                    break;
                case FaceDirection.Up:
                    dY = mag * Mathf.Cos(Mathf.Deg2Rad * forwardAngle);
                    dX = mag * Mathf.Cos(Mathf.Deg2Rad * rightAngle);
                    transform.Rotate(Vector3.right, dY * rotationSpeed);
                    transform.Rotate(Vector3.forward, -dX * rotationSpeed);
                    break;
                case FaceDirection.Down:
                    dY = mag * Mathf.Cos(Mathf.Deg2Rad * forwardAngle);
                    dX = mag * Mathf.Cos(Mathf.Deg2Rad * rightAngle);
                    transform.Rotate(Vector3.right, -dY * rotationSpeed);
                    transform.Rotate(Vector3.forward, dX * rotationSpeed);
                    break;
                case FaceDirection.Forward:
                    dY = mag * Mathf.Cos(Mathf.Deg2Rad * upAngle);
                    dX = mag * Mathf.Cos(Mathf.Deg2Rad * rightAngle);
                    transform.Rotate(Vector3.right, -dY * rotationSpeed);
                    transform.Rotate(Vector3.up, dX * rotationSpeed);
                    break;
                case FaceDirection.Back:
                    dY = mag * Mathf.Cos(Mathf.Deg2Rad * upAngle);
                    dX = mag * Mathf.Cos(Mathf.Deg2Rad * rightAngle);
                    transform.Rotate(Vector3.right, dY * rotationSpeed);
                    transform.Rotate(Vector3.up, -dX * rotationSpeed);
                    break;
                default:
                    break;
            }
            // Storing this frame's point makes each offset a per-frame delta rather than the
            // distance from the start of the drag.
            mousePreFrameWorldPos = m;
        }
    }


    private void OnMouseDown()
    {
        bb.isDisableCamera = true;
        // Reset first so that a miss, or a hit outside every face band, cannot reuse the last
        // face.
        hitDir = FaceDirection.None;

        Ray ray2 = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray2, out hit))
        {
            var localHitPos = transform.InverseTransformPoint(hit.point);
            Debug.Log(localHitPos);
            SetHitDirection(localHitPos);
            // The ray may hit another collider, but SelectedLight is set only when the lamp's own
            // collider is hit.
            if(hit.collider.gameObject == gameObject)
            {
                EditModelManager.instance.SelectedLight = gameObject;
            }

        }

        // Starting from the current point keeps the first frame's delta near zero.
        mousePreFrameWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(
            Input.mousePosition.x,
            Input.mousePosition.y,
            Camera.main.WorldToScreenPoint(transform.position).z //distance of the plane from the camera
        ));
        isMouseDown = true;

    }

    /// <summary>
    /// Uses ±size/2 from the local origin with a 0.05 tolerance. Later checks override earlier
    /// ones, so x faces win over y and y over z. With size (1,1,1), the hit (0.5, 0.49, 0.1) first
    /// matches Up and then Right.
    /// </summary>
    private void SetHitDirection(Vector3 localHitPos)
    {
        var s = 0.05f;
        var boxSize = gameObject.GetComponent<BoxCollider>().size;
        if (localHitPos.z > boxSize.z / 2f - s && localHitPos.z < boxSize.z / 2f + s)
        {
            hitDir = FaceDirection.Forward;
        }
        if (localHitPos.z > -boxSize.z / 2f - s && localHitPos.z < -boxSize.z / 2f + s)
        {
            hitDir = FaceDirection.Back;
        }
        if (localHitPos.y > boxSize.y / 2f - s && localHitPos.y < boxSize.y / 2f + s)
        {
            hitDir = FaceDirection.Up;
        }
        if (localHitPos.y > -boxSize.y / 2f - s && localHitPos.y < -boxSize.y / 2f + s)
        {
            hitDir = FaceDirection.Down;
        }
        if (localHitPos.x > -boxSize.x / 2f - s && localHitPos.x < -boxSize.x / 2f + s)
        {
            hitDir = FaceDirection.Left;
        }
        if (localHitPos.x > boxSize.x / 2f - s && localHitPos.x < boxSize.x / 2f + s)
        {
            hitDir = FaceDirection.Right;
        }
    }

    private void OnMouseUp()
    {
        isMouseDown = false;
        bb.isDisableCamera = false;
    }

    /// <summary>
    /// Vector3.Angle returns 0–180 degrees, and the cosine above supplies the sign.
    /// </summary>
    private float GetAngleToForward(Vector3 v3)
    {
        return Vector3.Angle(v3, transform.forward);
    }

    /// <summary>
    /// 获取v与up向量的夹角
    /// </summary>
    /// <param name="v3"></param>
    /// <returns></returns>
    private float GetAngleToUp(Vector3 v3)
    {
        return Vector3.Angle(v3, transform.up);
    }

    private float GetAngleToRight(Vector3 v3)
    {
        return Vector3.Angle(v3, transform.right);
    }

    /// <summary>
    /// 构建坐标轴
    /// </summary>
    private void CreateLampAxis()
    {
        // Setting the world rotation to identity aligns the handles with the world axes whatever
        // the lamp's rotation. Each handle then moves one unit along its own world axis, and the
        // gizmo goes on layer 18.
        var p = transform.position;
        lampAxis = Instantiate<GameObject>(lampAxisPrefab);
        lampAxis.transform.SetParent(transform, true);
        Singleton<UploadModelManager>.Instance.SetLayer(lampAxis, 18);
        lampAxis.transform.rotation = Quaternion.identity;
        lampAxis.transform.position = p;
        var xAxis = lampAxis.transform.Find("x");
        var yAxis = lampAxis.transform.Find("y");
        var zAxis = lampAxis.transform.Find("z");
        xAxis.transform.position = xAxis.transform.position + Vector3.right;
        yAxis.transform.position = yAxis.transform.position + Vector3.up;
        zAxis.transform.position = zAxis.transform.position + Vector3.forward;
    }

}
