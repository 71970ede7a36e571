// Stands in for UnityEngine.ReflectionProbe (data only; renders nothing).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class ReflectionProbe : Behaviour
    {
        public ReflectionProbeMode mode { get; set; } = ReflectionProbeMode.Baked;
        public ReflectionProbeRefreshMode refreshMode { get; set; } = ReflectionProbeRefreshMode.OnAwake;
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public bool boxProjection { get; set; }

        /// <summary>
        /// Renders nothing here and returns 0; Unity starts a render and returns its id.
        /// </summary>
        public int RenderProbe() { return 0; }
    }
}
