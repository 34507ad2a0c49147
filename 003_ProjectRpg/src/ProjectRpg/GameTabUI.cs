/*
 * Drives the game-settings tab. On the first Initialize it turns on the toggle in each group that
 * matches the saved GameOptionInfo value, and afterwards each toggle handler writes the newly
 * chosen value back to GameOptionInfo. m_refreshUI is raised while the code itself flips toggles,
 * and every handler returns while it is set, so loading the UI never writes options or opens
 * dialogs. Initialize also initializes the nested SoundTabUI every time; that tab keeps its own
 * first-load state.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;


namespace ProjectRpg {
    public class GameTabUI : BaseUI {
        [SerializeField] private Toggle[] m_graphicOptionToggles;
        [SerializeField] private Toggle[] m_frameOptionToggles;
        [SerializeField] private Toggle[] m_characterSfxToggles;
        [SerializeField] private Toggle[] m_friendOptionToggles;
        [SerializeField] private GameObject m_applyImage;
        [SerializeField] private SoundTabUI m_soundTabUI;

        /// <summary>
        /// True only inside RefreshUIbyLoadedOption; the handlers check it to ignore toggle changes
        /// made by code.
        /// </summary>
        private bool m_refreshUI = false;


        public override void Initialize() {
            base.Initialize();

            m_refreshUI = false;
            m_applyImage.SetActive(false);

            // Toggle state is loaded from saved options only on the first Initialize; later opens
            // keep whatever the toggles already show.
            if(m_isFirstLoad) {
                // NOTE: 메모리 부족기기 High 옵션 비활성화
                m_graphicOptionToggles[1].interactable = SystemInfo.systemMemorySize >= 550;
                RefreshUIbyLoadedOption();
                m_isFirstLoad = false;
            }
            
            m_soundTabUI.Initialize();
        }


        /// <summary>
        /// Clears every toggle in each group, then turns on the one whose index equals the stored
        /// option, so each stored value must lie within its array's bounds; for example
        /// GraphicQuality 1 turns on m_graphicOptionToggles[1].
        /// </summary>
        private void RefreshUIbyLoadedOption() {
            m_refreshUI = true;

            foreach (var toggle in m_graphicOptionToggles) {
                toggle.isOn = false;
            }

            foreach (var toggle in m_frameOptionToggles) {
                toggle.isOn = false;
            }
            
            foreach (var toggle in m_characterSfxToggles) {
                toggle.isOn = false;
            }

            var graphicOnToggle = m_graphicOptionToggles[Singleton<GameOptionInfo>.Instance.GraphicQuality];
            graphicOnToggle.isOn = true;
            var frameOnToggle = m_frameOptionToggles[Singleton<GameOptionInfo>.Instance.GameFrameOption];
            frameOnToggle.isOn = true;
            var characterSfxOnToggle = m_characterSfxToggles[Singleton<GameOptionInfo>.Instance.CharacterSfxOption];
            characterSfxOnToggle.isOn = true;

            m_refreshUI = false;
        }


        /// <summary>
        /// Stores the new quality through SetGraphicQuality with false as its second argument, then
        /// opens the graphic-option-change alert as a system dialog.
        /// </summary>
        private void SetGraphicOptionDelayed(GameOptionInfo.EnumGameOption gameOption) {
            Singleton<GameOptionInfo>.Instance.SetGraphicQuality(gameOption, false);
            NoticeResetOption();
        }


        private void NoticeResetOption() {
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertGraphicOptionChange), null);
        }
        

        /// <summary>
        /// Each handler ignores off events and changes made during a refresh, so only a toggle
        /// being switched on writes a value.
        /// </summary>
        public void OnClickGraphicOptionLow(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            SetGraphicOptionDelayed(GameOptionInfo.EnumGameOption.Low);
        }


        public void OnClickGraphicOptionHigh(bool isOn) {
            if(!isOn || m_refreshUI) {
                return;
            }
            SetGraphicOptionDelayed(GameOptionInfo.EnumGameOption.High);
        }


        public void OnClickFrameOptionLow(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetFrameOption(GameOptionInfo.EnumGameOption.Low);
        }


        public void OnClickFrameOptionHigh(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetFrameOption(GameOptionInfo.EnumGameOption.High);
        }
        
        public void OnClickCharacterSfxOff(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetCharacterSfxOption(false);
        }

        public void OnClickCharacterSfxOn(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetCharacterSfxOption(true);
        }

        public void OnClickAcceptInviteFriend(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
        }

        /// <summary>
        /// No option is stored for rejecting invitations; the handler shows the preparing-update
        /// notice and then forces the toggle at index 1 of m_friendOptionToggles on.
        /// </summary>
        public void OnClickRejectInviteFriend(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupPreparingUpdate), null);
            m_friendOptionToggles[1].isOn = true;
        }
    }
}
