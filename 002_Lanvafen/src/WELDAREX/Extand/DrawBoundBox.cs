using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Debug wire box or line on the object, drawn with one LineRenderer.
    /// </summary>
    public class DrawBoundBox : MonoBehaviour
    {
        private LineRenderer line;

        /// <summary>
        /// Draws the 12 edges as one path of 16 points; some edges are walked twice.
        /// </summary>
        public void InitBound(Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            Vector3[] b = new Vector3[8];
            for (int i = 0; i < 4; i++)
            {
                float x = (i == 0 || i == 3) ? -h.x : h.x;
                float z = i < 2 ? -h.z : h.z;
                b[i] = center + new Vector3(x, -h.y, z);
                b[i + 4] = center + new Vector3(x, h.y, z);
            }
            int[] path = { 0, 1, 2, 3, 0, 4, 5, 6, 7, 4, 5, 1, 2, 6, 7, 3 };
            Vector3[] points = new Vector3[path.Length];
            for (int i = 0; i < path.Length; i++)
            {
                points[i] = b[path[i]];
            }
            SetPoints(points);
        }

        public void DrawLine(Vector3 a, Vector3 b)
        {
            SetPoints(new Vector3[] { a, b });
        }

        private void SetPoints(Vector3[] points)
        {
            if (line == null)
            {
                line = gameObject.AddComponent<LineRenderer>();
                line.startWidth = 0.01f;
                line.endWidth = 0.01f;
            }
            line.positionCount = points.Length;
            line.SetPositions(points);
        }
    }
}
