// Stands in for UnityEngine.Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility: screen-space canvases, no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    // A root canvas is screen-space-overlay while worldCamera is null, else screen-space-camera.
    public sealed class Canvas : Behaviour
    {
        const float PlaneDistance = 100f;
        static readonly List<Canvas> s_Canvases = new List<Canvas>();

        // Unity places the root canvases every frame; here after each frame's Update.
        public Canvas()
        {
            s_Canvases.Add(this);
            Engine.FrameUpdate -= PlaceAll;
            Engine.FrameUpdate += PlaceAll;
        }

        static void PlaceAll()
        {
            s_Canvases.RemoveAll(c => c == null);
            foreach (Canvas c in s_Canvases.ToArray())
                if (c.gameObject != null && c.gameObject.activeInHierarchy && c.isRoot) Prepare(c.transform);
        }

        public Camera worldCamera { get; set; }

        Rect Pixels() { return worldCamera != null ? worldCamera.pixelRect : new Rect(0f, 0f, Screen.width, Screen.height); }

        internal Vector2 Size() { return Pixels().size; }

        // The canvas that Unity drives: one with no canvas above it.
        internal bool isRoot
        {
            get
            {
                for (Transform t = transform.m_Parent; t != null; t = t.m_Parent)
                    if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }

        // Places the root canvas above t as Unity does each frame (on the screen in pixels, or at the
        // plane distance in front of its camera, filling its view) and answers its event camera.
        internal static Camera Prepare(Transform t)
        {
            Canvas root = null;
            for (; t != null; t = t.m_Parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null) root = c;
            }
            if (root == null) return null;
            Transform rt = root.transform;
            Rect px = root.Pixels();
            Camera cam = root.worldCamera;
            if (cam == null)
            {
                rt.position = new Vector3(px.center.x, px.center.y, 0f);
                rt.rotation = Quaternion.identity;
                rt.localScale = Vector3.one;
                return null;
            }
            Vector3 center = cam.ScreenToWorldPoint(new Vector3(px.center.x, px.center.y, PlaneDistance));
            Vector3 top = cam.ScreenToWorldPoint(new Vector3(px.center.x, px.yMax, PlaneDistance));
            float scale = (top - center).magnitude / (px.height / 2f);
            rt.position = center;
            rt.rotation = cam.transform.rotation;
            rt.localScale = new Vector3(scale, scale, scale);
            return cam;
        }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        // False when a group on t or above it turns off what is asked: interaction, or raycasts.
        internal static bool Allows(Transform t, bool interaction, bool raycasts)
        {
            for (; t != null; t = t.m_Parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && (interaction && !g.interactable || raycasts && !g.blocksRaycasts)) return false;
            }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        Material m_Material;
        Texture m_Texture;

        public void Clear() { m_Vertices.Clear(); m_Material = null; m_Texture = null; }

        public void SetMaterial(Material material, Texture texture) { m_Material = material; m_Texture = texture; }

        public void SetVertices(List<UIVertex> vertices) { m_Vertices.Clear(); m_Vertices.AddRange(vertices); }
    }

    public static class RectTransformUtility
    {
        // The screen point's ray (from the camera, or straight into the screen for an overlay canvas)
        // meets the rect's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Canvas.Prepare(rect);
            Vector3 origin, direction;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }
            else
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
            }
            Vector3 normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(direction, normal);
            if (Mathf.Approximately(along, 0f)) return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / along;
            if (cam != null && distance < 0f) return false;
            worldPoint = origin + direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }
}
