// Stand-in for Unity's audio (UnityEngine): AudioSource, AudioClip, AudioListener hold their settings and play silently
// (a clip "plays" for its length of time).
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
    }

    public sealed class AudioSource : Behaviour
    {
        float m_PlayStart = -1f;
        bool m_Paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float time { get => isPlaying ? Time.time - m_PlayStart : 0f; set => m_PlayStart = Time.time - value; }
        public bool isPlaying => m_PlayStart >= 0f && !m_Paused && (loop || clip == null || Time.time - m_PlayStart < clip.length);
        public void Play() { m_PlayStart = Time.time; m_Paused = false; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { m_PlayStart = Time.time + delay; m_Paused = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_PlayStart = -1f; m_Paused = false; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
