// Stand-in for the Unity engine's animation: an Animator keeps its parameters, a legacy Animation
// its clip states; nothing is animated. AnimationCurve evaluates for real.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullCompletely = 2 }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;

        public bool isInitialized { get { return isActiveAndEnabled; } }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_bools.TryGetValue(name, out v) && v; }
        /// <summary>A trigger is a bool that stays set: no state machine consumes it.</summary>
        public void SetTrigger(string name) { m_bools[name] = true; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float time;
    }

    /// <summary>The legacy animation component: a state per clip name, made when first asked for.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_states.TryGetValue(name, out state)) m_states[name] = state = new AnimationState();
                return state;
            }
        }

        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void CrossFade(string animation, float fadeLength) { }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
    }

    /// <summary>A curve through its keys, linear between them and flat beyond the ends.</summary>
    public class AnimationCurve
    {
        readonly List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { m_keys.AddRange(keys); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

        public float Evaluate(float time)
        {
            if (m_keys.Count == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            for (int i = 1; i < m_keys.Count; i++)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                if (time <= b.time) return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
            }
            return m_keys[m_keys.Count - 1].value;
        }
    }
}
