// Stands in for UnityEngine.Collider, BoxCollider, MeshCollider and CharacterController: shapes as world boxes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds { get { return Renderer.WorldBounds(LocalBounds(), transform.localToWorldMatrix); } }

        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        // The mesh of the MeshFilter beside the collider, which Unity fits a new collider to.
        internal Mesh FilterMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3? m_Size, m_Center;

        public Vector3 size
        {
            get { if (m_Size.HasValue) return m_Size.Value; Mesh m = FilterMesh(); return m != null ? m.bounds.size : Vector3.one; }
            set { m_Size = value; }
        }

        public Vector3 center
        {
            get { if (m_Center.HasValue) return m_Center.Value; Mesh m = FilterMesh(); return m != null ? m.bounds.center : Vector3.zero; }
            set { m_Center = value; }
        }

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public class MeshCollider : Collider
    {
        internal override Bounds LocalBounds()
        {
            Mesh m = FilterMesh();
            return m != null ? m.bounds : base.LocalBounds();
        }
    }

    public class CharacterController : Collider
    {
        internal override Bounds LocalBounds() { return new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)); }

        /// <summary>
        /// Adds the motion straight to the position and returns nothing, so it ignores collisions
        /// and slopes, unlike Unity's Move, which slides along colliders and returns
        /// CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion) { transform.position += motion; }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 angularVelocity { get; set; }

        /// <summary>
        /// Does nothing here; in Unity it applies the torque in local space, which changes
        /// angularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
    }

    public class Collision
    {
        internal Collision() { }

        public Transform transform { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
