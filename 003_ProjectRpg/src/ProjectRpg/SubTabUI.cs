/*
 * Runs the notification and convenience settings tab. The local push, auto close and battle-end
 * alarm toggles are read from GameOptionInfo on every Initialize and written back by their
 * handlers, guarded by m_refreshUI. The m_enableStovePushOptionToggles group works through
 * requests to PlatformManager instead. While logged in, Initialize and each click send a request,
 * m_isWaitStovePushInfo blocks further clicks until a result callback runs, and the callback
 * redraws the toggles from PlatformManager's state. When not logged in, those toggles are forced
 * to index 0.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg {
    public class SubTabUI : BaseUI {
        [SerializeField] private Toggle[] m_enableStovePushOptionToggles;
        [SerializeField] private Toggle[] m_enableGameLocalPushOptionToggles;
        [SerializeField] private Toggle[] m_autoCloseOptionToggles;
        [SerializeField] private Toggle[] m_alarmBattleEndOptionToggles;

        private bool m_refreshUI = false;
        /// <summary>
        /// Set while a get or set push request is pending; only the two result callbacks clear it.
        /// </summary>
        private bool m_isWaitStovePushInfo = false;
        /// <summary>
        /// Raised during RefreshStovePushOptionToggles so the push click handlers ignore the toggle
        /// changes the code makes.
        /// </summary>
        private bool m_isRefreshStovePush = false;

        /// <summary>
        /// Fixed to true, so the stored local push value always decides which local push toggle is
        /// on.
        /// </summary>
        private bool IsEnableDevicePush => true;
        
        
        public override void Initialize() {
            base.Initialize();

            m_refreshUI = false;
            // Unlike the game and sound tabs, saved options are reloaded into the toggles on every
            // Initialize, not only the first.
            RefreshUIbyLoadedOption();

            // When logged in, the push toggles wait for the request's result before being drawn;
            // when logged out, they are drawn at once at index 0.
            if (EGLSManager.IsLogin) {
                m_isWaitStovePushInfo = true;
                Singleton<PlatformManager>.Instance.InvokeRequestGetPushInfo(OnResultGetStovePushInfo);
            } else {
                RefreshStovePushOptionToggles();
            }
        }


        private void RefreshUIbyLoadedOption() {
            m_refreshUI = true;

            foreach (var toggle in m_enableGameLocalPushOptionToggles) {
                toggle.isOn = false;
            }

            foreach (var toggle in m_autoCloseOptionToggles) {
                toggle.isOn = false;
            }

            foreach (var toggle in m_alarmBattleEndOptionToggles) {
                toggle.isOn = false;
            }

            // Index 0 is shown when IsEnableDevicePush is false; otherwise the stored
            // EnableGameLocalPush value is the index.
            int enableGameLocalPushOption = IsEnableDevicePush ? Singleton<GameOptionInfo>.Instance.EnableGameLocalPush : 0;
            var gameLocalPushOnToggle = m_enableGameLocalPushOptionToggles[enableGameLocalPushOption];
            gameLocalPushOnToggle.isOn = true;
            var autoCloseOnToggle = m_autoCloseOptionToggles[Singleton<GameOptionInfo>.Instance.ScreenAutoClose];
            autoCloseOnToggle.isOn = true;
            var alarmBattleEndOnToggle = m_alarmBattleEndOptionToggles[Singleton<GameOptionInfo>.Instance.BattleEndAlarm];
            alarmBattleEndOnToggle.isOn = true;

            m_refreshUI = false;
        }

        private void RefreshStovePushOptionToggles() {
            m_isRefreshStovePush = true;

            foreach (var toggle in m_enableStovePushOptionToggles) {
                toggle.isOn = false;
            }

            // NOTE: Off 상태에서 GLS 미입장 시 Off로 돌아가지 못하기 떄문에 예외처리 해둠
            int idx = 0;
            // Index 1 needs login, device push and PlatformManager's IsEnableStovePush all at
            // once; if any one is missing, index 0 is shown.
            if (EGLSManager.IsLogin &&
                IsEnableDevicePush && Singleton<PlatformManager>.Instance.IsEnableStovePush) {
                idx = 1;
            }
            
            var stovePushOnToggle = m_enableStovePushOptionToggles[idx];
            stovePushOnToggle.isOn = true;

            m_isRefreshStovePush = false;
        }

        
        /// <summary>
        /// Both result callbacks ignore isEnable and redraw from PlatformManager's
        /// IsEnableStovePush instead.
        /// </summary>
        private void OnResultGetStovePushInfo(bool isEnable) {
            m_isWaitStovePushInfo = false;
            RefreshStovePushOptionToggles();
        }

        private void OnResultSetStovePushInfo(bool isEnable) {
            m_isWaitStovePushInfo = false;
            RefreshStovePushOptionToggles();
        }

        public void OnClickTurnOffStovePush(bool isOn) {
            // Clicks are dropped while a request is pending or while the toggles are being
            // redrawn; when not logged in, turning off sends nothing, since the toggles already
            // rest at index 0.
            if (!isOn || m_isRefreshStovePush || m_isWaitStovePushInfo) {
                return;
            }

            if (EGLSManager.IsLogin) {
                m_isWaitStovePushInfo = true;
                Singleton<PlatformManager>.Instance.InvokeRequestSetPushInfo(false, OnResultSetStovePushInfo);
            }
        }

        public void OnClickTurnOnStovePush(bool isOn) {
            if (!isOn || m_isRefreshStovePush || m_isWaitStovePushInfo) {
                return;
            }

            if (EGLSManager.IsLogin) {
                m_isWaitStovePushInfo = true;
                Singleton<PlatformManager>.Instance.InvokeRequestSetPushInfo(true, OnResultSetStovePushInfo);
            } else {
                // Without a login no request is sent, so the redraw is queued through
                // CoroutineUtil.AfterUpdate and turns index 0 back on.
                StartCoroutine(CoroutineUtil.AfterUpdate(RefreshStovePushOptionToggles));
            }
        }
        
        public void OnClickTurnOffGameLocalPush(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetEnableGameLocalPush(false);
        }

        public void OnClickTurnOnGameLocalPush(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetEnableGameLocalPush(true);

            if (!IsEnableDevicePush) {
                // 코루틴 프레임 대기 후 토글 원상 복귀
                StartCoroutine(CoroutineUtil.AfterUpdate(
                    () => {
                        RefreshUIbyLoadedOption();
                    }
                ));
            }
        }



        public void OnClickTurnOffAutoClose(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetAutoClose(false);
        }


        public void OnClickTurnOnAutoClose(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetAutoClose(true);
        }


        public void OnClickTurnOffAlarmBattleEnd(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetBattleEndAlarm(false);
        }


        public void OnClickTurnOnAlarmBattleEnd(bool isOn) {
            if (!isOn || m_refreshUI) {
                return;
            }
            Singleton<GameOptionInfo>.Instance.SetBattleEndAlarm(true);
        }
    }
}
