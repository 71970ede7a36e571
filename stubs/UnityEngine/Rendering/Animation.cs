// Stands in for UnityEngine.Animation and AnimationState (data only, no clips play).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        int m_PlayFrame = -1;

        // Play lasts until the end of the frame it was called in.
        public bool isPlaying { get { return m_PlayFrame == Time.frameCount; } }

        public bool Play()
        {
            m_PlayFrame = Time.frameCount;
            return true;
        }

        public int GetClipCount() { return m_States.Count; }

        public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
    }

    public class AnimationState
    {
        public float length { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }
}
