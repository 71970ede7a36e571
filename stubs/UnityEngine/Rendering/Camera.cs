// Stands in for UnityEngine.Camera: real projection, renders nothing.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float m_FieldOfView = 60f, m_Near = 0.3f, m_Far = 1000f, m_OrthographicSize = 5f, m_Aspect = -1f;
        bool m_Orthographic, m_CustomProjection;
        Matrix4x4 m_Projection;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in Physics.ActiveComponents<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
        public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                float x0 = Mathf.Clamp01(m_Rect.x), y0 = Mathf.Clamp01(m_Rect.y);
                float x1 = Mathf.Clamp01(m_Rect.x + m_Rect.width), y1 = Mathf.Clamp01(m_Rect.y + m_Rect.height);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
        }

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_Projection;
                if (m_Orthographic)
                {
                    float hw = m_OrthographicSize * aspect;
                    return Matrix4x4.Ortho(-hw, hw, -m_OrthographicSize, m_OrthographicSize, m_Near, m_Far);
                }
                return Matrix4x4.Perspective(m_FieldOfView, aspect, m_Near, m_Far);
            }
            set { m_Projection = value; m_CustomProjection = true; }
        }


        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Matrix4x4 m = projectionMatrix;
            float x = m.m00 * view.x + m.m01 * view.y + m.m02 * view.z + m.m03;
            float y = m.m10 * view.x + m.m11 * view.y + m.m12 * view.z + m.m13;
            float w = m.m30 * view.x + m.m31 * view.y + m.m32 * view.z + m.m33;
            if (w == 0f) w = 1E-07f;
            return new Vector3((x / w + 1f) * 0.5f, (y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 near, far;
            Unproject(position, out near, out far);
            float t = Mathf.Approximately(far.z, near.z) ? 0f : (-position.z - near.z) / (far.z - near.z);
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(near + (far - near) * t);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near, far;
            Unproject(position, out near, out far);
            Matrix4x4 toWorld = worldToCameraMatrix.inverse;
            Vector3 a = toWorld.MultiplyPoint3x4(near), b = toWorld.MultiplyPoint3x4(far);
            return new Ray(a, b - a);
        }

        Vector3 ScreenToViewport(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        // The view-space points on the near and far planes under a viewport point.
        void Unproject(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float x = viewport.x * 2f - 1f, y = viewport.y * 2f - 1f;
            near = inv.MultiplyPoint(new Vector3(x, y, -1f));
            far = inv.MultiplyPoint(new Vector3(x, y, 1f));
        }

        /// <summary>
        /// Has an empty body, so nothing is drawn and no targetTexture is written, unlike Unity,
        /// which renders the camera at once.
        /// </summary>
        public void Render() { }

        /// <summary>
        /// Returns true for any non-null cubemap without rendering its faces; Unity renders all six
        /// faces and returns false when rendering fails.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap) { return cubemap != null; }

        public void CopyFrom(Camera other)
        {
            m_FieldOfView = other.m_FieldOfView; m_Near = other.m_Near; m_Far = other.m_Far;
            m_Orthographic = other.m_Orthographic; m_OrthographicSize = other.m_OrthographicSize; m_Aspect = other.m_Aspect;
            m_CustomProjection = other.m_CustomProjection; m_Projection = other.m_Projection; m_Rect = other.m_Rect;
            cullingMask = other.cullingMask; depth = other.depth; clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor; targetTexture = other.targetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }
    }
}
