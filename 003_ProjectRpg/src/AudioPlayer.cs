/*
 * Static helpers over SoundManager that play background music by connection name and sound effects
 * by sound name, either unattached or on a given GameObject. The public name-based overloads load
 * the clip with SoundManager.Load, log an error and return when it is null, and otherwise forward
 * to private clip overloads. Those overloads call PlaySFX with fixed extra arguments, including
 * SoundDuckingSetting.DoNotDuck.
 */
using System;
using UnityEngine;

public static class AudioPlayer
{
    public static void PlayBGM(string soundConnectionName)
    {
        DalnoTix.Log("Play BGM : " + soundConnectionName);
        SoundManager.PlayConnection(soundConnectionName, false, 0);
    }

    public static void PlaySoundEffect(string soundName, bool isLoop = false)
    {
        AudioClip clip = SoundManager.Load(soundName);

        // A missing clip ends the call here, so PlaySFX never receives a null clip.
        if (clip == null)
        {
            DalnoTix.LogError("SFX SoundName [" + soundName + "]'s clip is null.");
            return;
        }

        PlaySoundEffect(clip, isLoop);
    }

    public static void PlaySoundEffect(GameObject gameObject, string soundName, bool isLoop)
    {
        AudioClip clip = SoundManager.Load(soundName);

        if (clip == null)
        {
            DalnoTix.LogError("SFX SoundName [" + soundName + "]'s clip is null.");
            return;
        }

        PlaySoundEffect(gameObject, clip, isLoop);
    }

    public static void StopSoundEffect(GameObject go)
    {
        SoundManager.StopSFXObject(go);
    }

    private static void PlaySoundEffect(AudioClip clip, bool isLoop = false)
    {
        // new Vector3() is the zero vector, and the null argument leaves the optional slot empty.
        SoundManager.PlaySFX(clip, isLoop, 0.0f, Single.MaxValue, Single.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0.0f, 1.0f);
    }

    private static void PlaySoundEffect(GameObject go, AudioClip clip, bool looping)
    {
        AudioSource audioSource = SoundManager.PlaySFX(go, clip, looping, 0, Single.MaxValue, Single.MaxValue, null, SoundDuckingSetting.DoNotDuck, 0, 1.0f);
    }
}
