using UnityEngine;

namespace antilunchbox {
    /// <summary>
    /// What an audio source does when its trigger event fires.
    /// </summary>
    public enum AudioSourceAction {
        None,
        /// <summary>
        /// Play clip
        /// </summary>
        Play,
        /// <summary>
        /// Autoloop clip
        /// </summary>
        PlayLoop,
        /// <summary>
        /// Circumvent Unity's AudioSource Component limitation of only being able to play 16 sound effects at the same time.
        /// </summary>
        PlayCapped,
        Stop,
    }

    /// <summary>
    /// Unity callbacks that can trigger an audio action.
    /// </summary>
    public enum AudioSourceStandardEvent {
        OnStart,
        OnVisible,
        OnInvisible,
        OnCollisionEnter,
        OnCollisionExit,
        OnTriggerEnter,
        OnTriggerExit,
        OnMouseEnter,
        OnMouseClick,
        OnEnable,
        OnDisable,
        OnCollisionEnter2D,
        OnCollisionExit2D,
        OnTriggerEnter2D,
        OnTriggerExit2D,
        OnParticleCollision,
    }
    
    /// <summary>
    /// Where the clip comes from: a clip set directly, a sound manager or a clip group.
    /// </summary>
    public enum ClipType {
        
        AudioClip,
        ClipFromSoundManager,
        ClipFromGroup,        
    }
}
