// Stand-in for the sound manager plugin's SoundManager, kept beside the plugin's other files in the
// game's sources because it shares their types (SoundDuckingSetting).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects on audio sources and one music connection at a time. Clips are loaded by
/// name and kept. Muting applies to the sources already playing and to later ones.
/// </summary>
public class SoundManager : antilunchbox.Singleton<SoundManager>
{
    /// <summary>
    /// PlayConnection uses this value only to set looping: OncePlayThrough plays the chosen clip
    /// once, and both other values loop it.
    /// </summary>
    public enum PlayMethod
    {
        ContinuousPlayThrough,
        OncePlayThrough,
        ShufflePlayThrough,
    }

    private const string SfxObjectName = "SFX";

    /// <summary>
    /// Holds only clips that loaded, keyed by the name given to Resources.Load.
    /// </summary>
    private readonly Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
    private readonly Dictionary<string, SoundConnection> m_connections = new Dictionary<string, SoundConnection>();
    /// <summary>
    /// Holds the sources currently playing effects, so MuteSFX can reach them. Destroyed sources
    /// compare equal to null under Unity's equality and are pruned before the list is used.
    /// </summary>
    private readonly List<AudioSource> m_sfxSources = new List<AudioSource>();

    private AudioSource m_musicSource;
    private SoundConnection m_currentConnection;
    /// <summary>
    /// These flags are remembered so that sources created later start in the same mute state.
    /// </summary>
    private bool m_isMusicMuted;
    private bool m_isSfxMuted;

    //==========================================================================================
    // Clips
    //==========================================================================================
    /// <summary>
    /// Null when no clip has that name.
    /// </summary>
    public static AudioClip Load(string clipName)
    {
        if (string.IsNullOrEmpty(clipName))
        {
            return null;
        }

        SoundManager manager = Instance;
        AudioClip clip;
        // A cached clip whose asset has since been unloaded compares equal to null, so it is
        // loaded again.
        if (manager.m_clips.TryGetValue(clipName, out clip) && clip != null)
        {
            return clip;
        }

        clip = Resources.Load<AudioClip>(clipName);
        if (clip != null)
        {
            manager.m_clips[clipName] = clip;
        }
        return clip;
    }

    //==========================================================================================
    // Effects
    //==========================================================================================
    public static AudioSource PlaySFX(string clipName)
    {
        // By name, nothing is created and null is returned when no clip of that name loads.
        return PlaySFX(clipName, false, 0.0f);
    }

    public static AudioSource PlaySFX(string clipName, bool looping, float delay)
    {
        AudioClip clip = Load(clipName);
        if (clip == null)
        {
            return null;
        }
        return PlaySFX(clip, looping, delay, 1.0f, 1.0f, Vector3.zero, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1.0f);
    }

    public static AudioSource PlaySFX(AudioClip clip)
    {
        return PlaySFX(clip, false, 0.0f, 1.0f, 1.0f, Vector3.zero, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1.0f);
    }

    /// <summary>
    /// Plays on a new source at location. Volume and pitch above 1 count as 1.
    /// </summary>
    public static AudioSource PlaySFX(AudioClip clip, bool looping, float delay, float volume, float pitch, Vector3 location, Action<AudioSource> runOnEndFunction, SoundDuckingSetting duckingSetting, float duckVolume, float duckPitch)
    {
        if (clip == null)
        {
            return null;
        }

        SoundManager manager = Instance;
        // Each call makes a new child of the manager. The child lives across scene loads with the
        // manager and is destroyed once playback ends.
        GameObject sfxObject = new GameObject(SfxObjectName);
        sfxObject.transform.SetParent(manager.transform, false);
        sfxObject.transform.position = location;

        AudioSource source = sfxObject.AddComponent<AudioSource>();
        manager.Play(source, clip, looping, delay, volume, pitch, runOnEndFunction, true);
        return source;
    }

    public static AudioSource PlaySFX(GameObject gameObject, AudioClip clip)
    {
        return PlaySFX(gameObject, clip, false, 0.0f);
    }

    public static AudioSource PlaySFX(GameObject gameObject, AudioClip clip, bool looping, float delay)
    {
        return PlaySFX(gameObject, clip, looping, delay, 1.0f, 1.0f, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1.0f);
    }

    /// <summary>
    /// Plays on the object's own source, so StopSFXObject on the object stops it.
    /// </summary>
    public static AudioSource PlaySFX(GameObject gameObject, AudioClip clip, bool looping, float delay, float volume, float pitch, Action<AudioSource> runOnEndFunction, SoundDuckingSetting duckingSetting, float duckVolume, float duckPitch)
    {
        if (gameObject == null || clip == null)
        {
            return null;
        }

        // The object's existing AudioSource is reused, so a second effect on the same object
        // replaces the clip and restarts that source.
        AudioSource source = gameObject.GetComponent<AudioSource>();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }

        // The destroy flag is false here, so the caller's object is never destroyed when the
        // effect ends.
        Instance.Play(source, clip, looping, delay, volume, pitch, runOnEndFunction, false);
        return source;
    }

    public static void StopSFXObject(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }

        StopSFXObject(gameObject.GetComponent<AudioSource>());
    }

    public static void StopSFXObject(AudioSource source)
    {
        if (source == null)
        {
            return;
        }

        source.Stop();
        // Going through IsInstantiate keeps a stop call made during shutdown from creating a new
        // manager through Instance.
        if (IsInstantiate())
        {
            Instance.m_sfxSources.Remove(source);
        }
    }

    public static void MuteSFX(bool isMute)
    {
        SoundManager manager = Instance;
        manager.m_isSfxMuted = isMute;

        // Destroyed sources are dropped before the loop so that setting mute never touches a
        // destroyed component.
        manager.m_sfxSources.RemoveAll(source => source == null);
        foreach (AudioSource source in manager.m_sfxSources)
        {
            source.mute = isMute;
        }
    }

    //==========================================================================================
    // Music
    //==========================================================================================
    /// <summary>
    /// Plays the connection of that name, made from the clip of that name the first time. The
    /// connection already playing goes on unless isRestart.
    /// </summary>
    public static void PlayConnection(string connectionName, bool isRestart, int trackIndex = 0)
    {
        if (string.IsNullOrEmpty(connectionName))
        {
            return;
        }

        SoundManager manager = Instance;
        SoundConnection connection;
        // A connection is made once per name and kept, so later calls with that name get the same
        // object.
        if (manager.m_connections.TryGetValue(connectionName, out connection) == false)
        {
            AudioClip clip = Load(connectionName);
            if (clip == null)
            {
                Debug.LogWarning("SoundManager : not found music : " + connectionName);
                return;
            }

            // A connection made by name holds one clip and uses ContinuousPlayThrough, so it
            // loops.
            connection = new SoundConnection(connectionName, PlayMethod.ContinuousPlayThrough, clip);
            manager.m_connections.Add(connectionName, connection);
        }

        manager.PlayConnection(connection, isRestart, trackIndex);
    }

    public static void PlayConnection(SoundConnection connection, bool isRestart)
    {
        if (connection == null)
        {
            return;
        }

        Instance.PlayConnection(connection, isRestart, 0);
    }

    public static SoundConnection GetCurrentSoundConnection()
    {
        // Querying does not create a manager.
        return IsInstantiate() ? Instance.m_currentConnection : null;
    }

    public static void StopMusic()
    {
        SoundManager manager = Instance;
        if (manager.m_musicSource != null)
        {
            manager.m_musicSource.Stop();
        }
        // With the current connection cleared, the next PlayConnection of the same name starts
        // again even without isRestart.
        manager.m_currentConnection = null;
    }

    public static void MuteMusic(bool isMute)
    {
        SoundManager manager = Instance;
        manager.m_isMusicMuted = isMute;
        if (manager.m_musicSource != null)
        {
            manager.m_musicSource.mute = isMute;
        }
    }

    //==========================================================================================
    // private
    //==========================================================================================
    private void PlayConnection(SoundConnection connection, bool isRestart, int trackIndex)
    {
        if (connection.soundsToPlay == null || connection.soundsToPlay.Length == 0)
        {
            return;
        }

        // The check compares by reference, so a different SoundConnection object with the same
        // name still restarts the music.
        if (isRestart == false && m_currentConnection == connection && m_musicSource != null && m_musicSource.isPlaying)
        {
            return;
        }

        if (m_musicSource == null)
        {
            GameObject musicObject = new GameObject("Music");
            musicObject.transform.SetParent(transform, false);
            m_musicSource = musicObject.AddComponent<AudioSource>();
        }

        // Out-of-range tracks are clamped: index 5 on three clips plays clip 2, and -1 plays clip
        // 0.
        int index = Mathf.Clamp(trackIndex, 0, connection.soundsToPlay.Length - 1);
        m_currentConnection = connection;
        m_musicSource.Stop();
        m_musicSource.clip = connection.soundsToPlay[index];
        m_musicSource.loop = connection.playMethod != PlayMethod.OncePlayThrough;
        // The remembered music mute is applied to each new track.
        m_musicSource.mute = m_isMusicMuted;
        m_musicSource.Play();
    }

    private void Play(AudioSource source, AudioClip clip, bool looping, float delay, float volume, float pitch, Action<AudioSource> runOnEndFunction, bool isDestroyOnEnd)
    {
        source.clip = clip;
        source.loop = looping;
        // Volume is also floored at 0, so -0.5 plays at 0. Pitch is only capped from above.
        source.volume = Mathf.Clamp01(volume);
        source.pitch = Mathf.Min(pitch, 1.0f);
        source.mute = m_isSfxMuted;

        // Destroyed entries are pruned first, and a reused object source is added only once.
        m_sfxSources.RemoveAll(item => item == null);
        if (m_sfxSources.Contains(source) == false)
        {
            m_sfxSources.Add(source);
        }

        // The coroutine runs on the manager, so it ends if the manager is destroyed.
        StartCoroutine(PlayAndWaitEnd(source, delay, runOnEndFunction, isDestroyOnEnd));
    }

    /// <summary>
    /// Starts after delay. A source that ends (or is stopped) reports to runOnEndFunction; one made
    /// for the effect alone is then destroyed.
    /// </summary>
    private IEnumerator PlayAndWaitEnd(AudioSource source, float delay, Action<AudioSource> runOnEndFunction, bool isDestroyOnEnd)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // The source can be destroyed while the delay runs; in that case nothing plays.
        if (source == null)
        {
            yield break;
        }

        source.Play();
        yield return null;

        // This is polled once a frame. A looping source stays playing, so its end is reached only
        // after it is stopped.
        while (source != null && source.isPlaying)
        {
            yield return null;
        }

        if (source == null)
        {
            // A source destroyed while playing gets no callback; its null entry is pruned later.
            yield break;
        }

        m_sfxSources.Remove(source);

        if (runOnEndFunction != null)
        {
            runOnEndFunction(source);
        }

        if (isDestroyOnEnd)
        {
            // The whole SFX object made for this effect is destroyed, not just the source.
            Destroy(source.gameObject);
        }
    }
}
