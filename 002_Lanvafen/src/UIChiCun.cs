/*
 * Lays a UI bar with a label between two world points, as seen by the layout camera, in the UI
 * root's local space. The bar's width is the projected distance and its rotation is the supplied
 * angle. Its label shows the supplied length to two decimals. It refreshes when UpdateInfo is
 * called, or when the scroll wheel moves while it is shown and the camera is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChiCun : MonoBehaviour {
    Vector3 midVec, start, end;
    float angle, length;

    RectTransform m_Transform;
    Camera m_Camera;

    Text label;

    float height;

    Vector2 offset;

    public bool showChicun;

    public bool update;

    void Awake() {
        m_Transform = transform as RectTransform;
        label = GetComponentInChildren<Text>();

        height = m_Transform.sizeDelta.y;

        // Uses the first Camera under the LayoutView child of the object named Views.
        m_Camera = GameObject.Find("Views").transform.Find("LayoutView").GetComponentsInChildren<Camera>()[0];
    }

    void Update() {
        // Is overwritten every frame, so setting it from outside has no lasting effect.
        update = MJInput.GetAxisScrollWheel() != 0;
        if (showChicun && m_Camera.enabled && update)
            UpdatePos();
    }

    public void UpdateInfo(Vector3 mid, Vector3 start, Vector3 end, float length, float angle) {
        midVec = mid;

        this.start = start;
        this.end = end;
        this.angle = angle;
        this.length = length;

        UpdatePos();
    }

    void UpdatePos() {
        // Covers UpdateInfo being called before Awake has run, for example while the object is
        // inactive.
        if (!m_Camera) Awake();

        Vector2 pt;
        Vector3 startPt = start, endPt = end;
        if (
             RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot,
                (Vector2)m_Camera.WorldToScreenPoint(midVec), Singleton<UIManager>.Instance.uiCamera, out pt)
             ) {
            // If a conversion fails, the earlier position or the world point is used instead.
            m_Transform.anchoredPosition = pt;
        }

        if (
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot,
                (Vector2)m_Camera.WorldToScreenPoint(start), Singleton<UIManager>.Instance.uiCamera, out pt)
            ) {
            // The UI-local points are kept in locals so start and end stay world positions.
            startPt = (Vector3)pt;
        }

        if (
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot,
                (Vector2)m_Camera.WorldToScreenPoint(end), Singleton<UIManager>.Instance.uiCamera, out pt)
            ) {
            endPt = (Vector3)pt;
        }

        // This local is the on-screen width, separate from the length field shown in the label. UI
        // points (0,0) and (30,40) give a width of 50.
        float length = Vector3.Distance(startPt, endPt);
        m_Transform.sizeDelta = new Vector2(length, height);
        // angle is in degrees around the screen's z axis.
        m_Transform.rotation = Quaternion.Euler(0f, 0f, angle);
        label.text = this.length.ToString("F2");
    }
}
