// Stand-in for Unity's audio (UnityEngine): AudioSource, AudioClip, AudioListener hold their settings and play silently
// (a clip "plays" for its length of time).
namespace UnityEngine
{

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_PlayStart = -1f;
        bool m_Paused;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => m_PlayStart >= 0f && !m_Paused && (loop || clip == null || Time.time - m_PlayStart < clip.length);
        public void Play() { m_PlayStart = Time.time; m_Paused = false; }
    }

}
