using System;
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Axis gizmo: pressing on its child "x", "y" or "z" selects that axis, and every frame the
    /// button stays down OnTransBehaviour gets "coords_" plus the axis.
    /// </summary>
    public class CoordinateXYZ : MonoBehaviour
    {
        public static event Action<string> OnTransBehaviour;

        public static bool XYZIsselected;

        private string axis;

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.parent == transform
                    && (hit.transform.name == "x" || hit.transform.name == "y" || hit.transform.name == "z"))
                {
                    axis = hit.transform.name;
                    XYZIsselected = true;
                }
            }
            if (XYZIsselected && Input.GetMouseButton(0) && OnTransBehaviour != null)
            {
                OnTransBehaviour("coords_" + axis);
            }
            if (Input.GetMouseButtonUp(0))
            {
                XYZIsselected = false;
            }
        }

        void OnDestroy()
        {
            XYZIsselected = false;
        }
    }
}
