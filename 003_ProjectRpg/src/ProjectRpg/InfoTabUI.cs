/*
 * Shows the info tab of the options screen: version and server labels, account-dependent buttons,
 * and entry points to other popups. Start builds the version label once. OnEnable refreshes the
 * server label and button states each time the tab appears and subscribes to account-type and
 * Google Play Games login events, which OnDisable removes again so the hidden tab stops reacting.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg {
    public class InfoTabUI : BaseUI {
        [SerializeField] private Text m_gameVersion;
        [SerializeField] private Text m_server;
        [SerializeField] private GameOptionCheckPatchVerUI m_checkPatchVerUI;
        [SerializeField] private Button m_memberRegisterButton;
        [SerializeField] private GameObject m_changeLanguageBtn;
        [SerializeField] private GameObject m_googleLoginBtnObject;
        [SerializeField] private GameObject m_googleLogoutBtnObject;


        public void OnClickCheckPatchVer() {
            m_checkPatchVerUI.gameObject.SetActive(true);
        }


        public void OnClickLanguageOption() {
        }


        public void OnClickResetGameData() {
            UIManager.Instance.LoadUI<GameOptionResetPopupUI>();
        }


        public void OnClickInquiry() {
        }


        public void OnClickStoveSetting() {
        }

        public void OnClickFaq() {
        }

        public void OnClickRegisterMember() {
        }


        public void OnClickGoogleLogin() {
            if (!Singleton<DaGooglePlayGamesManager>.Instance.IsAvailable) {
                return;
            }
        }


        public void OnClickGoogleLogout() {
            
        }


        public void OnClickServerOption() {
            UIManager.Instance.LoadUI<ServerListUI>();
        }

        public void OnClickHelp() {
            UIManager.Instance.LoadUI<HelpUI>();
        }
        
        /// <summary>
        /// With the service unavailable both buttons are hidden; when it is available, at most one
        /// shows and only if the service is active: login while logged out, logout while logged in.
        /// </summary>
        private void SetGoogleLoginBtnObject(bool isLogin) {
            if (Singleton<DaGooglePlayGamesManager>.Instance.IsAvailable) {
                m_googleLoginBtnObject.SetActive(Singleton<DaGooglePlayGamesManager>.Instance.IsActive && !isLogin);
                m_googleLogoutBtnObject.SetActive(Singleton<DaGooglePlayGamesManager>.Instance.IsActive && isLogin);
            }
            else {
                m_googleLoginBtnObject.SetActive(false);
                m_googleLogoutBtnObject.SetActive(false);
            }
        }


        /// <summary>
        /// Only guest accounts can press the register button; for any other account type the label
        /// keeps its colour but drops to half opacity. The label is the first Text found under the
        /// button.
        /// </summary>
        private void SetInteractableMemberRegisterButton(DaStoveManager.AccountType type) {
            m_memberRegisterButton.interactable = type == DaStoveManager.AccountType.Guest;
            
            var text = m_memberRegisterButton.GetComponentInChildren<Text>();
            text.color = new Color(text.color.r, text.color.g, text.color.b, type == DaStoveManager.AccountType.Guest ? 1f : 0.5f);
        }


        /// <summary>
        /// Runs when the platform reports a new account type: it notifies the player, then updates
        /// the register button for that type.
        /// </summary>
        private void ChangeLoginAccount(DaStoveManager.AccountType type) {
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertStoveRegularMemberChange), null);
            SetInteractableMemberRegisterButton(type);
        }

        private void Start() {
            // The label reads appVersion, followed by ":" and the commit hash when a BuildOption
            // asset exists under Resources; the asset is unloaded once read.
            m_gameVersion.text = BuildConfig.inst.appVersion;
            BuildOption option = Resources.Load<BuildOption>("BuildOption");
            if (option != null) {
                m_gameVersion.text += ":" + option.GitCommitHash;
                Resources.UnloadAsset(option);
            }

            m_changeLanguageBtn.SetActive(false);
        }


        void OnEnable() {
            // An empty or missing server name falls back to the localized UiCommonAsia string.
            if(string.IsNullOrEmpty(Singleton<GameOptionInfo>.Instance.ServerName)) {
                m_server.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonAsia);
            }
            else {
                m_server.text = Singleton<GameOptionInfo>.Instance.ServerName;
            }

            SetInteractableMemberRegisterButton(Singleton<PlatformManager>.Instance.LoginAccountType);
            SetGoogleLoginBtnObject(Singleton<DaGooglePlayGamesManager>.Instance.IsLogin);

            Singleton<PlatformManager>.Instance.OnActionSetAccountType += ChangeLoginAccount;
            // Login events are subscribed only when the service is active, the same condition
            // OnDisable checks before unsubscribing.
            if (Singleton<DaGooglePlayGamesManager>.Instance.IsActive) {
                Singleton<DaGooglePlayGamesManager>.Instance.OnLogin += SetGoogleLoginBtnObject;
            }
        }


        private void OnDisable() {
            Singleton<PlatformManager>.Instance.OnActionSetAccountType -= ChangeLoginAccount;
            if (Singleton<DaGooglePlayGamesManager>.Instance.IsActive) {
                Singleton<DaGooglePlayGamesManager>.Instance.OnLogin -= SetGoogleLoginBtnObject;
            }
        }
    }
}
