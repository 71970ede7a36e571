// Stands in for UnityEngine.Physics: rays tested against the world boxes of active colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in ActiveComponents<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float d;
                // As in Unity, a collider the ray starts inside is not hit.
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                Vector3 p = ray.GetPoint(d);
                hitInfo = new RaycastHit { point = p, normal = BoxNormal(b, p, ray.direction), distance = d, collider = c };
                found = true;
            }
            return found;
        }

        // The outward normal of the box face a point lies on.
        static Vector3 BoxNormal(Bounds b, Vector3 p, Vector3 dir)
        {
            Vector3 e = b.extents, q = p - b.center, n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Mathf.Abs(Mathf.Abs(q[i]) - e[i]);
                if (gap < best) { best = gap; n = Vector3.zero; n[i] = q[i] >= 0f ? 1f : -1f; }
            }
            return b.Contains(p - dir * 1E-04f) && b.Contains(p + dir * 1E-04f) ? -dir : n;
        }

        // Components of type T on objects that are active in the scene, in hierarchy order.
        internal static List<T> ActiveComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject root in Scene.roots.ToArray())
                if (root.activeInHierarchy) Collect(root, found);
            return found;
        }

        static void Collect<T>(GameObject go, List<T> found) where T : Component
        {
            foreach (Component c in go.m_Components)
                if (c is T) found.Add((T)c);
            foreach (Transform child in go.m_Transform.m_Children)
                if (child.m_GameObject.m_ActiveSelf) Collect(child.m_GameObject, found);
        }
    }
}
