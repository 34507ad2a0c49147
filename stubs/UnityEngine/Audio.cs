// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioClip hold their settings and play silently
// (a clip "plays" for its length of time).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_PlayStart = -1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying => m_PlayStart >= 0f && (loop || clip == null || Time.time - m_PlayStart < clip.length);
        public void Play() { m_PlayStart = Time.time; }
        public void Stop() { m_PlayStart = -1f; }
    }
}
