// Stands in for UnityEngine.EventSystems.EventSystem, RaycastResult and the input modules.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        public static EventSystem current { get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; } }

        protected override void OnEnable() { s_Enabled.Add(this); }
        protected override void OnDisable() { s_Enabled.Remove(this); }

        public bool IsPointerOverGameObject() { return HostPointer.OverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return HostPointer.OverUI; }

        // The UI objects under eventData.position, topmost first: the object the host's pointer acts on,
        // then each active raycast-target graphic whose rect holds the point.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<Graphic>();
            foreach (Graphic g in Graphic.s_Active)
            {
                if (!g.raycastTarget || !g.IsActive() || g.rectTransform == null || g.GetComponentInParent<Canvas>() == null
                    || !CanvasGroup.Allows(g.transform, false, true)) continue;
                Camera cam = Canvas.Prepare(g.transform);
                if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) hits.Add(g);
            }
            hits.Sort((a, b) => string.CompareOrdinal(DrawOrder(b.transform), DrawOrder(a.transform)));
            if (HostPointer.target != null) raycastResults.Add(new RaycastResult { gameObject = HostPointer.target });
            foreach (Graphic g in hits)
                if (g.gameObject != HostPointer.target) raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
        }

        // Later siblings and children draw over earlier ones.
        static string DrawOrder(Transform t)
        {
            string key = "";
            for (; t != null; t = t.parent) key = t.GetSiblingIndex().ToString("D6") + "/" + key;
            return key;
        }
    }

    public abstract class BaseInputModule : UIBehaviour { }

    // The host's pointer is driven through HostPointer, so this module reads no devices.
    public class StandaloneInputModule : BaseInputModule { }
}
