/*
 * Keeps the BGM and sound-effect on/off toggles in step with the mute flags in GameOptionInfo. The
 * first Initialize reads the flags into the toggles, and each handler writes a new mute flag when
 * its toggle turns on. m_refreshUI stops the handlers from writing while the code sets the
 * toggles.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg {
    public class SoundTabUI : BaseUI {
        [SerializeField] private Toggle[] m_bgmOptionToggles;
        [SerializeField] private Toggle[] m_sfxSoundOptionToggles;

        private bool m_refreshUI = false;


        public override void Initialize() {
            base.Initialize();
            
            m_refreshUI = false;

            if (m_isFirstLoad) {
                RefreshUIbyLoadedOption();
                m_isFirstLoad = false;
            }
        }


        private void RefreshUIbyLoadedOption() {
            m_refreshUI = true;

            foreach (var toggle in m_bgmOptionToggles) {
                toggle.isOn = false;
            }

            foreach (var toggle in m_sfxSoundOptionToggles) {
                toggle.isOn = false;
            }

            // The index is one minus the mute flag, so index 1 is the sound-on toggle: BgmMute 0
            // selects index 1 and BgmMute 1 selects index 0. A flag outside 0 or 1 would index
            // outside a two-toggle array.
            var bgmOnToggle = m_bgmOptionToggles[1 - Singleton<GameOptionInfo>.Instance.BgmMute];
            bgmOnToggle.isOn = true;
            var sfxSoundOnToggle = m_sfxSoundOptionToggles[1 - Singleton<GameOptionInfo>.Instance.SfxSoundMute];
            sfxSoundOnToggle.isOn = true;

            m_refreshUI = false;
        }


        public void OnClickTurnOnBgm(bool isOn) {
            if(!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetBgmMute(false);
        }


        public void OnClickTurnOffBgm(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetBgmMute(true);
        }


        public void OnClickTurnOnSfxSound(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetSfxSoundMute(false);
        }


        public void OnClickTurnOffSfxSound(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetSfxSoundMute(true);
        }
    }
}
