// Stand-in for the sound manager plugin's SoundConnection, kept beside the plugin's other files in
// the game's sources.
using UnityEngine;

/// <summary>
/// A named piece of music and how it plays.
/// </summary>
public class SoundConnection
{
    public string level;
    public SoundManager.PlayMethod playMethod;
    public AudioClip[] soundsToPlay;

    public SoundConnection(string connectionName, SoundManager.PlayMethod method, params AudioClip[] clips)
    {
        level = connectionName;
        playMethod = method;
        soundsToPlay = clips;
    }
}
