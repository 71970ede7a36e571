/*
 * Lets the user turn a box-shaped object about the world vertical axis by dragging it, or, on a
 * short click, turn the clicked face onto the current assist plane. A press records the tilt and
 * the face that was hit, sets the camera's disable flag and raises the drag flag that Update
 * reads. Release clears both and picks click or drag by MJInput.DragOffset. A drag snaps yaw to a
 * multiple of 90 degrees. A click tweens a rotation and then a move onto the plane. The attach
 * point is reparented between the model, this object and the helper root, keeping its world pose
 * each time.
 */
using UnityEngine;
using DG.Tweening;


public class ModelController : MonoBehaviour
{
    /// <summary>
    /// True between press and release on this object's collider; Update rotates only while it is
    /// set.
    /// </summary>
    bool isMouseDown;

    /// <summary>
    /// Rotation at the moment of the press; release reuses its X and Z angles, so snapping after a
    /// drag changes only yaw.
    /// </summary>
    Quaternion initialRotation = new Quaternion();

    /// <summary>
    /// Last face found by DetermineFaceDirection; it keeps its old value when a press hits nothing
    /// or no face matches.
    /// </summary>
    FaceDirection faceDirection;

    GameObject attachPoint, attachPlane, model;
    void Update()
    {
        if (isMouseDown)
        {
            float speed = MJInput.DragOffset;
            // The turn direction comes from the sign of the horizontal mouse delta, and the amount
            // from DragOffset scaled by frame time and 2. Positive X turns about negative world
            // up, and a zero delta turns nothing.
            if (MJInput.DeltaPosition.x > 0)
            {
                transform.Rotate(-Vector3.up * speed * Time.deltaTime * 2, Space.World);
            }
            else if (MJInput.DeltaPosition.x < 0)
            {
                transform.Rotate(Vector3.up * speed * Time.deltaTime * 2, Space.World);
            }
        }
    }

    void Start()
    {
        // The mouse handlers use these cached references, so both managers must be set up before
        // this Start runs.
        attachPoint = EditModelManager.instance.attachPoint;
        attachPlane = EditModelManager.instance.attachPlane;
        model = UploadModelManager.Instance.model;
    }

    void OnMouseDown()
    {
        Debug.Log(123);
        DisableCamera();
        isMouseDown = true;

        // Passing true keeps the attach point's world position and rotation across the reparent.
        attachPoint.transform.SetParent(model.transform, true);

        initialRotation = transform.rotation;


        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // The hit point is taken into the hit collider's local space so it can be compared with
        // half the BoxCollider size.
        if (Physics.Raycast(ray, out hit))
        {
            Vector3 localPoint = hit.collider.gameObject.transform.InverseTransformPoint(hit.point);

            DetermineFaceDirection(localPoint);
        }
    }

    void OnMouseUp()
    {
        // The attach point goes under this object first, so the snap rotation of a drag also
        // carries it before it moves to the helper root.
        EditModelManager.instance.attachPoint.transform.SetParent(this.transform, true);
        isMouseDown = false;

        EnableCamera();

        //点击
        if (MJInput.DragOffset < 0.5f)
        {
            // A drag offset under 0.5 counts as a click and turns the face recorded at press onto
            // the plane.
            OnClickFace(faceDirection);
        }
        else//拖拽
        {
            // Rounds yaw to the nearest multiple of 90: a remainder below 45 rounds down and 45 or
            // more rounds up. For example, 130 has remainder 40 and becomes 90, and 150 has
            // remainder 60 and becomes 180.
            float rotationY = transform.rotation.eulerAngles.y;
            float nearestMultipleOf90Unsigned = Mathf.Abs(rotationY);
            float offset = nearestMultipleOf90Unsigned % 90;

            if (rotationY < 0)
            {
                nearestMultipleOf90Unsigned = Mathf.Abs(rotationY);
                offset = Mathf.Abs(nearestMultipleOf90Unsigned % 90);
                if (offset >= 45)
                {
                    rotationY += offset;
                    rotationY -= 90;
                }
                else
                {
                    rotationY += offset;
                }
            }
            else
            {
                nearestMultipleOf90Unsigned = Mathf.Abs(rotationY);
                offset = Mathf.Abs(nearestMultipleOf90Unsigned % 90);
                if (offset >= 45)
                {
                    rotationY -= offset;
                    rotationY += 90;
                }
                else
                {
                    rotationY -= offset;
                }
            }

            // X and Z come from the press, undoing any tilt. The attach point then leaves this
            // object for the helper root.
            transform.rotation = Quaternion.Euler(initialRotation.eulerAngles.x, rotationY, initialRotation.eulerAngles.z);
            EditModelManager.instance.attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
        }
    }

    /// <summary>
    /// Marks the face whose plane, at half the box size, lies within 0.005 of the local hit point,
    /// testing Z, then Y, then X. Later tests overwrite earlier ones, so on an edge the X face wins
    /// over Y and Y over Z. For example, size (2,2,2) and point (1, 0.3, -0.2) gives Back.
    /// </summary>
    void DetermineFaceDirection(Vector3 hitPoint)
    {
        float tolerance = 0.005f;
        Vector3 cubeSize = gameObject.GetComponent<BoxCollider>().size;

        if (hitPoint.z > cubeSize.z / 2 - tolerance && hitPoint.z < cubeSize.z / 2 + tolerance)
        {
            faceDirection = FaceDirection.Left;
        }
        if (hitPoint.z > -cubeSize.z / 2 - tolerance && hitPoint.z < -cubeSize.z / 2 + tolerance)
        {
            faceDirection = FaceDirection.Right;
        }
        if (hitPoint.y > cubeSize.y / 2 - tolerance && hitPoint.y < cubeSize.y / 2 + tolerance)
        {
            faceDirection = FaceDirection.Up;
        }
        if (hitPoint.y > -cubeSize.y / 2 - tolerance && hitPoint.y < -cubeSize.y / 2 + tolerance)
        {
            faceDirection = FaceDirection.Down;
        }
        if (hitPoint.x > -cubeSize.x / 2 - tolerance && hitPoint.x < -cubeSize.x / 2 + tolerance)
        {
            faceDirection = FaceDirection.Forward;
        }
        if (hitPoint.x > cubeSize.x / 2 - tolerance && hitPoint.x < cubeSize.x / 2 + tolerance)
        {
            faceDirection = FaceDirection.Back;
        }
    }

    /// <summary>
    /// Turns the clicked face toward the plane, then sets the centre half the box size away from
    /// it. For example, box height 2 gives a centre 1 above the floor or 1 below the ceiling. Any
    /// other plane type is treated as a wall facing along X.
    /// </summary>
    private void OnClickFace(FaceDirection faceDir)
    {
        // The final tween callback later moves the attach point from the model to the helper root.
        attachPoint.transform.SetParent(model.transform, true);
        Vector3 cubeSize = gameObject.GetComponent<BoxCollider>().size;

        // Floor offsets are positive, putting the centre above the plane, and ceiling offsets are
        // negative. Each face case makes one rotate-then-move call.
        if (UploadModelManager.Instance.assistPlaneType == AssistPlaneType.Floor)
        {
            switch (faceDir)
            {
                case FaceDirection.Left:
                    RotateAndMoveY(Quaternion.Euler(90, 0, 0), cubeSize.z / 2);
                    break;
                case FaceDirection.Right:
                    RotateAndMoveY(Quaternion.Euler(-90, 0, 0), cubeSize.z / 2);
                    break;
                case FaceDirection.Up:
                    RotateAndMoveY(Quaternion.Euler(180, 0, 0), cubeSize.y / 2);
                    break;
                case FaceDirection.Forward:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 90), cubeSize.x / 2);
                    break;
                case FaceDirection.Down:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 0), cubeSize.y / 2);
                    break;
                case FaceDirection.Back:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -90), cubeSize.x / 2);
                    break;
                default:
                    break;
            } 
        }
        else if (UploadModelManager.Instance.assistPlaneType == AssistPlaneType.Celling)
        {
            switch (faceDir)
            {
                case FaceDirection.Left:
                    RotateAndMoveY(Quaternion.Euler(-90, 0, 0), -cubeSize.z / 2);
                    break;
                case FaceDirection.Right:
                    RotateAndMoveY(Quaternion.Euler(90, 0, 0), -cubeSize.z / 2);
                    break;
                case FaceDirection.Up:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 0), -cubeSize.y / 2);
                    break;
                case FaceDirection.Forward:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -90), -cubeSize.x / 2);
                    break;
                case FaceDirection.Down:
                    RotateAndMoveY(Quaternion.Euler(0, 0, -180), -cubeSize.y / 2);
                    break;
                case FaceDirection.Back:
                    RotateAndMoveY(Quaternion.Euler(0, 0, 90), -cubeSize.x / 2);
                    break;
                default:
                    break;
            } 
        }
        else
        {
            switch (faceDir)
            {
                case FaceDirection.Left:
                    RotateAndMoveX(Quaternion.Euler(0, 90, 0), cubeSize.z / 2);
                    break;
                case FaceDirection.Right:
                    RotateAndMoveX(Quaternion.Euler(0, -90, 0), cubeSize.z / 2);
                    break;
                case FaceDirection.Up:
                    RotateAndMoveX(Quaternion.Euler(0, 0, -90), cubeSize.y / 2);
                    break;
                case FaceDirection.Forward:
                    RotateAndMoveX(Quaternion.Euler(0, 0, -180), cubeSize.x / 2);
                    break;
                case FaceDirection.Down:
                    RotateAndMoveX(Quaternion.Euler(0, 0, 90), cubeSize.y / 2);
                    break;
                case FaceDirection.Back:
                    RotateAndMoveX(Quaternion.Euler(0, 0, 0), cubeSize.x / 2);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Tweens the local rotation over one second. Only on completion does it read the plane's Y, so
    /// the current height is used, and then it tweens world Y to that height plus the offset over
    /// another second.
    /// </summary>
    void RotateAndMoveY(Quaternion rotation, float offset)
    {
        //旋转
        transform.DOLocalRotateQuaternion(rotation, 1).Play().OnComplete(() =>
        {
            float yPos = EditModelManager.instance.attachPlane.transform.position.y;
            float targetYPos = yPos + offset;

            //对齐平面
            transform.DOMoveY(targetYPos, 1).Play().OnComplete(() =>
            {
                // Runs only after both tweens finish, releasing the attach point to the helper
                // root with its world pose kept.
                EditModelManager.instance.attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
            });
        });
    }

    /// <summary>
    /// Same order as RotateAndMoveY, but moves along world X onto a wall plane.
    /// </summary>
    void RotateAndMoveX(Quaternion rotation, float offset)
    {
        //旋转
        transform.DOLocalRotateQuaternion(rotation, 1).Play().OnComplete(() =>
          {
              float xPos = attachPlane.transform.position.x;
              // Subtracting puts the centre on the lower-X side of the plane: plane X of 5 with a
              // box X size of 2 gives an offset of 1 and a target of 4.
              float targetXPos = xPos - offset;

              //对齐平面
              transform.DOMoveX(targetXPos, 1).Play().OnComplete(() =>
              {
                  EditModelManager.instance.attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
              });
          });
    }

    /// <summary>
    /// Searches inactive children too. The mouse handlers set this flag on press and clear it
    /// through EnableCamera on release.
    /// </summary>
    void DisableCamera()
    {
        BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView).GetComponentInChildren<BirdViewBehaviour>(true);
        birdViewBehaviour.isDisableCamera = true;
    }
    void EnableCamera()
    {
        BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView).GetComponentInChildren<BirdViewBehaviour>(true);
        birdViewBehaviour.isDisableCamera = false;
    }
}
