/*
 * Plays a named UI sound when a chosen trigger fires: pointer click, press, release, or the object
 * becoming enabled. For OnActive, the sound also stops on disable. Play keeps the AudioSource
 * returned by SoundManager.PlaySFX for later use by Stop and IsPlaying. Play and Stop do nothing
 * when the SoundManager singleton is not instantiated. With trigger None, no handler plays the
 * sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISound : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    [HideInInspector]
    string m_soundName = null;
    public string SoundName
    {
        get { return m_soundName; }
        set { m_soundName = value; }
    }

    public enum SndTrigger
    {
        OnClick,
        OnPress,
        OnRelease,
        OnActive,
        None,
    };

    /// <summary>
    /// Defaults to OnPress, so the sound plays on pointer down.
    /// </summary>
    public SndTrigger Trigger = SndTrigger.OnPress;
    public float StartDelayTime;

    AudioSource m_audioSource = null;

    public void Play()
    {
        if (antilunchbox.Singleton<SoundManager>.IsInstantiate() == false)
        {
            return;
        }

        // Each Play replaces the stored source, so Stop and IsPlaying refer only to the most
        // recent sound.
        m_audioSource = SoundManager.PlaySFX(m_soundName, false, StartDelayTime);
    }

    public void Stop()
    {
        if (m_audioSource == null)
        {
            return;
        }

        if (antilunchbox.Singleton<SoundManager>.IsInstantiate() == false)
        {
            return;
        }

        SoundManager.StopSFXObject(m_audioSource);
    }

    public bool IsPlaying()
    {
        if (m_audioSource == null)
        {
            return false;
        }

        // Returns false before the first Play, and after a stopped sound's source stops playing.
        return m_audioSource.isPlaying;
    }

    void OnEnable()
    {
        if (Trigger == SndTrigger.OnActive)
        {
            Play();
        }
    }

    void OnDisable()
    {
        if (Trigger == SndTrigger.OnActive)
        {
            // Only the OnActive trigger stops its sound on disable; sounds from pointer triggers
            // keep playing.
            Stop();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Trigger == SndTrigger.OnClick)
        {
            Play();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Trigger == SndTrigger.OnPress)
        {
            Play();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Trigger == SndTrigger.OnRelease)
        {
            Play();
        }
    }
}
