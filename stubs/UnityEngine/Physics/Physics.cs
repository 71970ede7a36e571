// Stands in for UnityEngine.Physics: rays tested against the front faces of mesh colliders and the world boxes of other active colliders.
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
                // Colliders without a usable mesh are hit on their world axis-aligned box, so a
                // rotated BoxCollider is struck where its enclosing box is, and a
                // CharacterController as a box, unlike Unity's oriented box and capsule.
                Bounds b = c.bounds;
                float d;
                Vector3 n;
                Mesh mesh = c is MeshCollider ? c.FilterMesh() : null;
                if (mesh != null && mesh.triangles.Length > 0)
                {
                    if (!MeshHit(mesh, c.transform.localToWorldMatrix, ray, out d, out n) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                }
                // As in Unity, a collider the ray starts inside is not hit.
                else if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                else n = BoxNormal(b, ray.GetPoint(d), ray.direction);
                Vector3 p = ray.GetPoint(d);
                hitInfo = new RaycastHit { point = p, normal = n, distance = d, collider = c };
                found = true;
            }
            return found;
        }

        // The nearest front face of a mesh the ray meets (a mesh collider is one-sided, as Unity's queries are by default).
        static bool MeshHit(Mesh mesh, Matrix4x4 m, Ray ray, out float distance, out Vector3 normal)
        {
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            distance = float.MaxValue;
            normal = Vector3.zero;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = m.MultiplyPoint3x4(v[t[i]]), e1 = m.MultiplyPoint3x4(v[t[i + 1]]) - a, e2 = m.MultiplyPoint3x4(v[t[i + 2]]) - a;
                Vector3 face = Vector3.Cross(e1, e2);
                if (Vector3.Dot(face, ray.direction) >= 0f) continue;
                Vector3 p = Vector3.Cross(ray.direction, e2), q;
                float det = Vector3.Dot(e1, p), u, w, d;
                if (Mathf.Abs(det) < 1E-12f) continue;
                Vector3 s = ray.origin - a;
                u = Vector3.Dot(s, p) / det;
                q = Vector3.Cross(s, e1);
                w = Vector3.Dot(ray.direction, q) / det;
                d = Vector3.Dot(e2, q) / det;
                if (u < 0f || w < 0f || u + w > 1f || d < 0f || d >= distance) continue;
                distance = d;
                normal = face.normalized;
            }
            return distance < float.MaxValue;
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
