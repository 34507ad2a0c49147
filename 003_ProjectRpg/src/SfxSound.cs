/*
 * Component that plays a named sound effect on its own GameObject whenever it is enabled. Awake
 * loads the clip through SoundUtil.Load. Play retries the load if the clip is still missing, and
 * returns without sound when that fails. Stop stops the effects on this GameObject.
 */
using UnityEngine;

public class SfxSound : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    string m_soundName = null;
    public string SoundName
    {
        get { return m_soundName; }
        set { m_soundName = value; }
    }

    public bool  IsLoop        = false;
    public float StartDelayTime = 0f;

    AudioClip    m_audioClip   = null;

    public void Play()
    {
        if (m_audioClip == null)
        {
            // Each Play retries the load while the clip is missing, so a sound that becomes
            // available later still plays.
            if (Load() == false)
            {
                return;
            }
        }

        SoundManager.PlaySFX(gameObject, m_audioClip, IsLoop, StartDelayTime);
    }

    public void Stop()
    {
        SoundManager.StopSFXObject(gameObject);
    }

    bool Load()
    {
        m_audioClip = SoundUtil.Load(m_soundName);

        if (m_audioClip == null)
        {
            return false;
        }

        return true;
    }

    void Awake()
    {
        Load();
    }

    void OnEnable()
    {
        Play();
    }
}
