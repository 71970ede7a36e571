/*
 * Debug helpers: DrawBox reuses or adds a DrawBoundBox on the target and draws the box, and
 * TestGameobject drops a cube 0.05 units wide at a point.
 */
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Debug markers for the test scenes.
    /// </summary>
    public static class CommonTest
    {
        public static DrawBoundBox DrawBox(GameObject target, Vector3 center, Vector3 size)
        {
            DrawBoundBox box = target.GetComponent<DrawBoundBox>();
            if (box == null)
            {
                box = target.AddComponent<DrawBoundBox>();
            }
            box.InitBound(center, size);
            return box;
        }

        public static void TestGameobject(Vector3 pos)
        {
            // Each call makes a new cube that nothing here removes.
            GameObject marker = GameObject.CreatePrimitive(PrimitiveType.Cube);
            marker.transform.position = pos;
            marker.transform.localScale = Vector3.one * 0.05f;
        }
    }
}
