/*
 * Treasure box that opens once each time it is enabled. OnEnable marks it closed and plays Idle.
 * TouchTreasurebox returns false while Idle is playing or once the box is open. Otherwise it plays
 * Action, marks the box open and returns true.
 */
namespace ProjectRpg
{
    using TouchScript.Gestures;
    using UnityEngine;

    public class Treasurebox : MonoBehaviour
    {
        private Animation m_animation;

        private TapGesture m_tapGesture;

        private bool m_isOpen;

        public bool TouchTreasurebox()
        {
            // Taps are rejected while the Idle clip is still playing.
            if(m_animation.IsPlaying("Idle"))
            {
                return false;
            }

            if (!m_isOpen)
            {
                m_animation.Play("Action");
                m_isOpen = true;

                return true;
            }

            return false;
        }

        private void Awake()
        {
            m_animation = GetComponent<Animation>();
        }

        private void OnEnable()
        {
            m_isOpen = false;
            m_animation.Play("Idle");
        }
    }
}
