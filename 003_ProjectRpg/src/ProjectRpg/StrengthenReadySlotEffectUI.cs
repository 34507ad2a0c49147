/*
 * Play shows this effect and plays its sound; Stop only hides the object and does not touch the
 * sound.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class StrengthenReadySlotEffectUI : BaseUI
    {
        [SerializeField]
        private UISound m_sfxSound = null;


        public void Play()
        {
            SetActive(true);

            m_sfxSound.Play();
        }

        public void Stop()
        {
            SetActive(false);
        }
    }
}
