// Stand-in for Unity's animation types (UnityEngine): Animator, Animation, clips, curves and state machine behaviours.
// They hold parameters and the current state; nothing is animated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public AnimationEvent[] events { get => m_Events.ToArray(); set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public int intParameter { get; set; }
        public float time { get; set; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        // Hermite interpolation between keys, clamped at the ends.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPathHash, m_ShortNameHash;
        internal float m_NormalizedTime, m_Length, m_Speed;
        internal bool m_Loop;
        public int fullPathHash => m_FullPathHash;
        public float normalizedTime => m_NormalizedTime;
        public bool IsName(string name) => Animator.StringToHash(name) == m_ShortNameHash || Animator.StringToHash(name) == m_FullPathHash;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; internal set; }
        public AnimatorControllerParameterType type { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        int m_StateHash;
        float m_StateStart;

        public static int StringToHash(string name)
        {
            // stable 32-bit FNV-1a (Unity uses its own CRC; only equality matters)
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];

        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public void SetTrigger(string name) => m_Triggers.Add(StringToHash(name));
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => m_Triggers.Remove(StringToHash(name));

        /// <summary>
        /// Layer and normalizedTime are ignored here: the state always starts from the current
        /// time, unlike Unity, where normalizedTime sets where in the state playback begins.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { m_StateHash = stateNameHash; m_StateStart = Time.time; }

        /// <summary>
        /// Length is fixed at 1 here, so normalizedTime is the seconds since Play times speed;
        /// Unity divides the elapsed state time by the clip's length.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_FullPathHash = m_StateHash, m_ShortNameHash = m_StateHash, m_Length = 1f, m_Speed = speed, m_NormalizedTime = (Time.time - m_StateStart) * speed };
        /// <summary>
        /// Always empty in this stub, unlike Unity, which gives the clips playing on the layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        /// <summary>
        /// Always empty here, unlike Unity, which gives the controller's state machine behaviours
        /// of type T.
        /// </summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; set; }
        public AnimationClip clip { get; }
        public float time { get; set; }
        /// <summary>
        /// A separate value here, not tied to time; in Unity it is time divided by the clip's
        /// length, and setting one moves the other.
        /// </summary>
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public bool enabled { get; set; }
    }

    // Legacy Animation: holds clips and which is playing; a clip ends after its length of scaled time, its events sent on the way.
    public sealed class Animation : Behaviour, IEnumerable, IEngineTick
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationState m_Playing;
        float m_PlayStart;
        float m_EventsUpTo;
        public AnimationClip clip { get; set; }
        public AnimationState this[string name] => m_States.Find(s => s.name == name) ?? (clip != null && clip.name == name ? Add(name, clip) : null);
        AnimationState Add(string name, AnimationClip c) { var s = new AnimationState(name, c); m_States.Add(s); return s; }
        public void AddClip(AnimationClip c, string newName) { m_States.RemoveAll(s => s.name == newName); Add(newName, c); }
        public void RemoveClip(AnimationClip c) { m_States.RemoveAll(s => s.clip == c); if (clip == c) clip = null; }
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            m_Playing = s; m_PlayStart = Time.time; s.enabled = true; s.time = 0f; m_EventsUpTo = -1f;
            return true;
        }

        // The clip's events whose time has come are sent to the object's behaviours, as Unity does while a clip plays.
        void IEngineTick.Tick()
        {
            var playing = m_Playing;
            if (playing?.clip == null) return;
            float t = Mathf.Min((Time.time - m_PlayStart) * Mathf.Abs(playing.speed), playing.length);
            float from = m_EventsUpTo;
            m_EventsUpTo = t;
            foreach (var ev in playing.clip.events)
                if (ev.time > from && ev.time <= t)
                    foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                        Messages.Send(mb, ev.functionName, ev.intParameter != 0 ? ev.intParameter : ev.stringParameter);
        }
        public void Rewind() { m_PlayStart = Time.time; }
        /// <summary>
        /// Does nothing here; Unity's Sample applies the current state of the playing clips to the
        /// object.
        /// </summary>
        public void Sample() { }
        public bool isPlaying => m_Playing != null && (Time.time - m_PlayStart < m_Playing.length / Mathf.Max(0.0001f, Mathf.Abs(m_Playing.speed)));
        public bool IsPlaying(string name) => isPlaying && m_Playing.name == name;
        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
    }
}
