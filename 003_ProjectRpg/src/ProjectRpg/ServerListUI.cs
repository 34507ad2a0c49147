/*
 * Popup for choosing a game server. Initialize shows the common button group, hides the OK-only
 * group and initializes the embedded list. SetBackBtnActive swaps which group is shown and decides
 * whether back closes the popup or quits the game. On OK, a changed server with back enabled asks
 * for confirmation and restarts the game after saving; otherwise the selected name is saved and
 * the popup closes.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class ServerListUI : PopupBaseUI
    {
        [SerializeField]
        private ServerListBoxUI m_serverListBoxUI = null;
        [SerializeField]
        private GameObject m_cummonGroup;
        [SerializeField]
        private GameObject m_onlyOkGruop;


        /// <summary>
        /// This flag mirrors which button group is visible and gates both the confirmation dialog
        /// and the behaviour of the back button.
        /// </summary>
        private bool m_activeBackBtn;


        public override void Initialize()
        {
            base.Initialize();

            m_cummonGroup.SetActive(true);
            m_onlyOkGruop.SetActive(false);

            m_serverListBoxUI.Initialize();
            m_activeBackBtn = true;
        }


        public void SetBackBtnActive(bool bActive)
        {
            m_activeBackBtn = bActive;
            m_cummonGroup.SetActive(bActive);
            m_onlyOkGruop.SetActive(!bActive);
        }


        /// <summary>
        /// When the back button is disabled, even a changed server is saved directly, without the
        /// dialog and without a restart.
        /// </summary>
        public void OnClickOk()
        {
            if (IsChangedServer() == true && m_activeBackBtn == true)
            {
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupOptionChange), ServerChangeAndRestartGame);
                return;
            }

            GameOptionInfo.Instance.SetServerName(m_serverListBoxUI.SelectedServerName);
            DestroyUI();
        }


        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_serverListBoxUI.CloseUI();
        }

        /// <summary>
        /// With back disabled, the back event requests a game quit instead of closing, so the
        /// player cannot leave without choosing.
        /// </summary>
        protected override void OnEventBackButton()
        {
            if (m_activeBackBtn == true)
            {
                DestroyUI();
            }
            else
            {
                SystemErrorHandler.RequestQuitGame();
            }
        }

        /// <summary>
        /// An empty selection counts as unchanged. Otherwise the server counts as changed only when
        /// the stored name does not contain the selection as a substring. For example, stored
        /// "ASIA-1" with selected "ASIA" is unchanged, and because Contains is case-sensitive,
        /// "asia-1" with "ASIA" counts as changed.
        /// </summary>
        private bool IsChangedServer()
        {
            if (string.IsNullOrEmpty(m_serverListBoxUI.SelectedServerName) == true)
            {
                return false;
            }

            return GameOptionInfo.Instance.ServerName.Contains(m_serverListBoxUI.SelectedServerName) == false;
        }

        private void ServerChangeAndRestartGame()
        {
            GameOptionInfo.Instance.SetServerName(m_serverListBoxUI.SelectedServerName);
            // 서버주소 변경 후 게임 재실행 (로그인 단계로 이동)
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
        }
    }
}
