/*
 * Lets the user move an attach marker over the uploaded model's bounding box with six buttons.
 * Start reads the model and creates a flat plane and a small point, both sized from the model's
 * longest side. It places them on the side chosen by EditModelManager's modelAttachType and
 * registers them on that manager. Each press moves the point half the model's extent along one
 * axis. When the point already sits on that side's face, the press passes a boundary-reached
 * message to HTTPEvents.ErrorHandle instead.
 */
using UnityEngine;

public class SetOrientationPanel : MonoBehaviour
{
    /// <summary>
    /// OnAttachPointMove handles only the six axis directions; None and Center leave the point
    /// where it is.
    /// </summary>
    public enum MoveDirection
    {
        None,
        Forward,
        Back,
        Left,
        Right,
        Up,
        Down,
        Center,
    }
    private GameObject forward;
    private GameObject back;
    private GameObject left;
    private GameObject right;
    private GameObject up;
    private GameObject down;
    private GameObject model;
    private GameObject attachPlane;
    private GameObject attachPoint;

    void OnEnable()
    {
        // Runs before Start on the first enable and again on every later enable.
        EditModelManager.instance.OnOrientationViewOpen();
    }

    void Start()
    {
        // Must be set before this panel starts, because every later step reads this model.
        model = Singleton<UploadModelManager>.Instance.model;

        Transform childTrans = transform.Find("Btns");
        forward = childTrans.Find("Forward").gameObject;
        back = childTrans.Find("Back").gameObject;
        left = childTrans.Find("Left").gameObject;
        right = childTrans.Find("Right").gameObject;
        up = childTrans.Find("Up").gameObject;
        down = childTrans.Find("Down").gameObject;

        // The plane is created before the point; each is parented to the model only while it is
        // being placed.
        CreateAttachPlane();
        CreateAttachPoint();

        UIClickListener.Get(forward).ClickHandler += (go) =>
        {
            OnAttachPointMove(MoveDirection.Forward);
        };
        UIClickListener.Get(back).ClickHandler += (go) =>
        {
            OnAttachPointMove(MoveDirection.Back);
        };
        UIClickListener.Get(left).ClickHandler += (go) =>
        {
            OnAttachPointMove(MoveDirection.Left);
        };
        UIClickListener.Get(right).ClickHandler += (go) =>
        {
            OnAttachPointMove(MoveDirection.Right);
        };
        UIClickListener.Get(up).ClickHandler += (go) =>
        {
            OnAttachPointMove(MoveDirection.Up);
        };
        UIClickListener.Get(down).ClickHandler += (go) =>
        {
            OnAttachPointMove(MoveDirection.Down);
        };
    }

    void OnAttachPointMove(MoveDirection direction)
    {
        Vector3 modelSize = EditModelManager.instance.GetSize(model);
        Vector3 modelPos = model.transform.position;
        Vector3 attachPointPos = attachPoint.transform.position;
        // Faces are taken as the model position plus or minus half its size, so the point steps
        // between a face and the centre line. For a model at z 0 with depth 2, the point at 0
        // moves to 1 on Forward, and a second Forward finds 1 within tolerance and reports
        // instead.
        switch (direction)
        {
            case MoveDirection.Back:
                if (!IsAlreadyArriveBoundary(modelPos.z - modelSize.z / 2.0f, attachPointPos.z))
                {
                    attachPoint.transform.position -= new Vector3(0, 0, modelSize.z / 2.0f);
                }
                else
                {
                    Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "已到达模型边界");
                }
                break;
            case MoveDirection.Forward:
                if (!IsAlreadyArriveBoundary(modelPos.z + modelSize.z / 2.0f, attachPointPos.z))
                {
                    attachPoint.transform.position += new Vector3(0, 0, modelSize.z / 2.0f);
                }
                else
                {
                    Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "已到达模型边界");
                }
                break;
            case MoveDirection.Up:
                if (!IsAlreadyArriveBoundary(modelPos.y + modelSize.y / 2.0f, attachPointPos.y))
                {
                    attachPoint.transform.position += new Vector3(0, modelSize.y / 2.0f, 0);
                }
                else
                {
                    Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "已到达模型边界");
                }
                break;
            case MoveDirection.Down:
                if (!IsAlreadyArriveBoundary(modelPos.y - modelSize.y / 2.0f, attachPointPos.y))
                {
                    attachPoint.transform.position -= new Vector3(0, modelSize.y / 2.0f, 0);
                }
                else
                {
                    Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "已到达模型边界");
                }
                break;
            // Left moves toward +x and Right toward -x; the Wall attach type starts the point at
            // +x, which is the Left face.
            case MoveDirection.Left:
                if (!IsAlreadyArriveBoundary(modelPos.x + modelSize.x / 2.0f, attachPointPos.x))
                {
                    attachPoint.transform.position += new Vector3(modelSize.x / 2.0f, 0, 0);
                }
                else
                {
                    Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "已到达模型边界");
                }
                break;
            case MoveDirection.Right:
                if (!IsAlreadyArriveBoundary(modelPos.x - modelSize.x / 2.0f, attachPointPos.x))
                {
                    attachPoint.transform.position -= new Vector3(modelSize.x / 2.0f, 0, 0);
                }
                else
                {
                    Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "已到达模型边界");
                }
                break;
        }
    }

    bool IsAlreadyArriveBoundary(float boundaryPos, float attachPointPos)
    {
        // The point counts as on the face only when it is strictly within 0.005 world units of it,
        // which absorbs float error from repeated half-size steps.
        float offset = 0.005f;
        return (boundaryPos - offset < attachPointPos) && (attachPointPos < boundaryPos + offset);
    }
    void CreateAttachPlane()
    {
        attachPlane = Instantiate<GameObject>(EditModelManager.instance.attachPlanePrefab);
        EditModelManager.instance.attachPlane = attachPlane;
        Vector3 planeScale = GetPlaneScale();
        Vector3 modelSize = EditModelManager.instance.GetSize(model);
        // worldPositionStays keeps the fresh instance's world pose; setting localScale and
        // localPosition afterwards makes the scale relative to the model and puts the plane at the
        // model's pivot.
        attachPlane.transform.SetParent(model.transform, true);
        attachPlane.transform.localScale = planeScale;
        attachPlane.transform.localPosition = Vector3.zero;
        EditModelManager.instance.SetAsGoodLayer(attachPlane);

        float halfY = modelSize.y / 2.0f;
        float halfX = modelSize.x / 2.0f;
        switch (EditModelManager.instance.modelAttachType)
        {
            case ModelAttachType.Celling:
                attachPlane.transform.position += new Vector3(0, halfY, 0);
                break;
            case ModelAttachType.Floor:
                attachPlane.transform.position += new Vector3(0, -halfY, 0);
                break;
            case ModelAttachType.Wall:
                // Turning 90 degrees about z stands the plane upright, facing along x, before it
                // moves to the +x face.
                attachPlane.transform.Rotate(Vector3.forward, 90);
                attachPlane.transform.position += new Vector3(halfX, 0, 0);
                break;
        }

        // Reparented with its world pose kept, so later model changes no longer carry the plane
        // along.
        attachPlane.transform.SetParent(EditModelManager.instance.AiderRoot, true);
    }

    void CreateAttachPoint()
    {
        attachPoint = Instantiate<GameObject>(EditModelManager.instance.attachPointPrefab);
        EditModelManager.instance.attachPoint = attachPoint;
        Vector3 pointScale = GetPointScale();
        // This is the same model as the field read in Start.
        Vector3 modelSize = EditModelManager.instance.GetSize(Singleton<UploadModelManager>.Instance.model);
        attachPoint.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform, true);
        attachPoint.transform.localPosition = Vector3.zero;
        attachPoint.transform.localScale = pointScale;
        EditModelManager.instance.SetAsGoodLayer(attachPoint);

        float halfX = modelSize.x / 2.0f;
        float halfY = modelSize.y / 2.0f;
        switch (EditModelManager.instance.modelAttachType)
        {
            case ModelAttachType.Wall:
                attachPoint.transform.position += new Vector3(halfX, 0, 0);
                break;
            case ModelAttachType.Celling:
                attachPoint.transform.position += new Vector3(0, halfY, 0);
                break;
            case ModelAttachType.Floor:
                attachPoint.transform.position -= new Vector3(0, halfY, 0);
                break;
        }

        attachPoint.transform.SetParent(EditModelManager.instance.AiderRoot, true);
    }

    Vector3 GetPlaneScale()
    {
        float longestSide = EditModelManager.instance.GetModelMaxSide();
        // Flat square 1.2 times the longest side across with near-zero thickness; a longest side
        // of 2 gives 2.4 by 2.4, in the model's local scale.
        return new Vector3(1.2f * longestSide, 0.00001f, 1.2f * longestSide);
    }
    Vector3 GetPointScale()
    {
        float longestSide = EditModelManager.instance.GetModelMaxSide();
        // Five percent of the longest side on every axis, which is 0.1 for a longest side of 2.
        return new Vector3(0.05f * longestSide, 0.05f * longestSide, 0.05f * longestSide);
    }
}
