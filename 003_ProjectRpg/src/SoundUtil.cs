/*
 * Loads an audio clip by name from SoundManager, falls back to ResourceManager's asset pool, and
 * logs an error and returns null when both fail.
 */
using ProjectRpg;
using UnityEngine;

public static class SoundUtil
{
    public static AudioClip Load(string soundName)
    {
        AudioClip clip = SoundManager.Load(soundName);
        if (clip == null)
        {
            clip = ResourceManager.LoadAssetPool<AudioClip>(soundName);
        }
        if (clip == null)
        {
            DalnoTix.LogError("SFX SoundName [" + soundName + "]'s clip is null.");
        }

        return clip;
    }
}
