using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Vector helpers of the decorating layer. Plan points keep depth in y (x, depth, 0); world
    /// points keep it in z (x, 0, depth).
    /// </summary>
    public static class ExVector
    {
        public static Vector3 Abs(this Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }

        public static Vector3 Mul(this Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        /// <summary>
        /// 1 swaps y and z: the plan point (2, 5, 0) becomes the world point (2, 0, 5).
        /// </summary>
        public static Vector3 XYZ(this Vector3 v, int swap)
        {
            return swap == 1 ? new Vector3(v.x, v.z, v.y) : v;
        }

        /// <summary>
        /// Counterclockwise angle in the plan (XY) from one direction to the other, 0 to 360:
        /// from (1,0,0) to (0,-1,0) gives 270.
        /// </summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float a = Vector3.Angle(from, to);
            return Vector3.Cross(from, to).z < 0 ? 360 - a : a;
        }

        /// <summary>
        /// Turns about y by radians, from x toward z: (1,0,0) by PI/2 gives (0,0,1).
        /// </summary>
        public static Vector3 VectorRotate(this Vector3 v, float radians)
        {
            float c = Mathf.Cos(radians), s = Mathf.Sin(radians);
            return new Vector3(v.x * c - v.z * s, v.y, v.x * s + v.z * c);
        }

        public static Vector3 Rotate(this Vector3 v, float radians)
        {
            return v.VectorRotate(radians);
        }

        public static Vector2 V3TV2(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        /// <summary>
        /// Takes x and y from o and keeps z.
        /// </summary>
        public static Vector3 V2TV3(this Vector3 v, Vector2 o)
        {
            return new Vector3(o.x, o.y, v.z);
        }
    }
}
