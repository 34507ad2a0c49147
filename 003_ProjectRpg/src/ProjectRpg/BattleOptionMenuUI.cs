/*
 * Battle HUD option bar that opens the option popup, cycles game speed, toggles auto play, asks
 * for an arena draw, and ends battle auto restart. It holds the auto flag, replay mode and
 * scenario button locks. It reports auto changes through OnActionClickAutoPlayButton and draw
 * requests through OnFuncReqDrawBattle, and a draw request that returned true is tracked by
 * m_isWaitRes until a leave-dungeon response arrives. Battle state callbacks show or hide the bar.
 * The back button and the application resuming also lead into OpenBattleOptionPopupUI. SetupUI
 * should come first, because the refresh helpers read the mode flags it sets.
 */
using System;
using DG.Tweening;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleOptionMenuUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField] private GameObject m_popupUiPrefab;

        [SerializeField] private Button m_optionButton;

        [SerializeField] private Button m_autoModeButton; // 자동 진행 온오프 버튼
        [SerializeField] private Text m_gameSpeedText;    // 배율 조정 버튼의 배율 표기
        [SerializeField] private Button m_arenaDrawButton;      // 아레나 경기 무승부 버튼
        [SerializeField] private Button m_offAutoRestartButton; // 전투 자동 재시작 종료 버튼
        [SerializeField] private DOTweenAnimation m_autoBattleTweenAnimation; // 자동 진행 버튼 애니메이션

        /// <summary>
        /// Non-null only while a popup opened here is alive; OnActionBack clears it when the popup
        /// reports closing.
        /// </summary>
        BattleOptionPopupUI m_popupUI;
        /// <summary>
        /// True while a draw request is pending, which blocks further draw clicks; cleared by
        /// SetupUI and OnResLeaveDungeon.
        /// </summary>
        bool m_isWaitRes = false;

        /// <summary>
        /// Receives the new auto state every time it changes here.
        /// </summary>
        public event Action<bool> OnActionClickAutoPlayButton;
        /// <summary>
        /// The handler's return value says whether to wait for a response before allowing another
        /// draw request.
        /// </summary>
        public event Func<bool> OnFuncReqDrawBattle;

        private bool IsOpenPopupUI
        {
            get
            {
                return m_popupUI != null;
            }
        }

        /// <summary>
        /// Flipped by the auto button, forced true by StopBattleAutoRestart, and forced false by
        /// StopAutoPlayForManualBossBattle.
        /// </summary>
        private bool m_isAuto;
        public bool IsActiveArenaDrawButton
        {
            get
            {
                return m_arenaDrawButton.gameObject.activeSelf;
            }
        }

        /// <summary>
        /// Set by SetupUI; in replay mode both the auto button and the auto restart stop button
        /// stay hidden.
        /// </summary>
        private bool m_isReplayMode;
        /// <summary>
        /// While true, resuming the application does not open the popup.
        /// </summary>
        private bool m_isPlayingOpeningCamera;

        /// <summary>
        /// When true, the bar is hidden for the whole of the start stage process.
        /// </summary>
        private bool m_isChangeBattleResource = false;
        private bool m_isOptionButtonScenarioRestrictionInteractable = true;     // 옵션 버튼 시나리오 제어 활성화 여부
        private bool m_isAutoModeButtonScenarioRestrictionInteractable = true;   // 자동 모드 버튼 시나리오 제어 활성화 여부

        public void SetupUI(bool isReplayMode,
                            bool isAuto)
        {
            // A new battle starts with no pending draw request.
            m_isWaitRes = false;
            m_isReplayMode = isReplayMode;
            m_isAuto = isAuto;

            // Restore to their original state.
            m_arenaDrawButton.gameObject.SetActive(false);

            // The speed text reads the option indexes, while the two button refreshes depend on
            // the replay and auto flags set just above.
            RefreshGameSpeedText();
            RefreshAutoModeButton();
            RefreshOffBattleAutoRestartButton();
        }

        public void SetChangeBattleResource(bool isChangeBattleResource)
        {
            m_isChangeBattleResource = isChangeBattleResource;
        }

        public void SetActiveArenaDrawButton(bool isEnable)
        {
            m_arenaDrawButton.gameObject.SetActive(isEnable);
        }

        public void StopBattleAutoRestart()
        {
            if (Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
                Singleton<BattleInfo>.Instance.BattleAutoRestart.Reset();

            // Ending auto restart switches on auto play and notifies subscribers, so the battle
            // keeps running without input.
            m_isAuto = true;
            RefreshAutoModeButton();
            RefreshOffBattleAutoRestartButton();

            InvokeActionClickAutoPlayButton();
        }

        public void RefreshCurrentGameSpeed()
        {
            // Replay and normal battle keep separate speed settings, and the one in use is
            // reapplied to TimeScaleManager.
            float curSpeed = Singleton<BattleInfo>.Instance.IsReplayMode
                           ? Singleton<GameOptionInfo>.Instance.GetReplayTimeScale()
                           : Singleton<GameOptionInfo>.Instance.GetBattleTimeScale();
            Singleton<TimeScaleManager>.Instance.ChangeOriginalTimeScale(curSpeed);

            RefreshGameSpeedText();
        }

        /// <summary>
        /// 튜토리얼용 보스전은 연출 중 보스전의 다른 연출과는 다르게 들어온다.
        /// (해당 보스의 인트로 연출이 없이 시전/우측에서 튜토리얼 안내창이 출력된다.)
        /// 그런 까닭에 자동진행이 사용되면 안된다.(조지웰의 대사 진행중 갑자기 몹이 스킬 시전하면 이상)
        /// 연출에 의해서 수동 전환이 된다.
        /// </summary>
        public void StopAutoPlayForManualBossBattle()
        {
            // Returns early when already manual, so subscribers are not told about a change that
            // did not happen.
            if (! m_isAuto)
            {
                return;
            }

            m_isAuto = false;
            // Only the animation is refreshed; the auto button stays visible.
            RefreshAutoBattleAnimation();

            InvokeActionClickAutoPlayButton();
        }

        public void OnPlayIntoCamera()
        {
            SetActive(true);
            m_isPlayingOpeningCamera = true;
        }

        public void OnFinishIntroCamera()
        {
            m_isPlayingOpeningCamera = false;
        }

        public void OnHandleStateStartStageProcess(bool isActive)
        {
            // Hidden only while the start stage process is active and the battle resource is
            // changing; shown in every other case.
            SetActive(!isActive || ! m_isChangeBattleResource);
        }

        public void OnHandleStatePlayerTurnReady(bool isActive)
        {
            // Do nothing.
        }

        public void OnHandleStateAutoBattleMode(bool isAuto)
        {
            // Do nothing.
        }

        public void OnHandleStateTurnProcess(bool isActive)
        {
            // Do nothing.
        }

        public void OnHandleStateSummonProcess(bool isActive)
        {
            // Hidden while the summon process runs and shown again afterwards.
            SetActive(!isActive);
        }

        public void OnHandleStateEndStage()
        {
            // Do nothing.
        }

        public void OnHandleBattleResurrection()
        {
            RefreshAutoModeButton();
            RefreshOffBattleAutoRestartButton();
        }

        public void OnMsgScenarioRestrictionInteractable(ScenarioControlUI.NotifyMsg msg)
        {
            // 버튼 중첩 기능이 되어있어서 따로 저장하여 관리함.
            ScenarioControlUiID controlUiId = msg.ControlUiID;
            // An IntParam1 of 0 locks the button; any other value unlocks it.
            bool isInteractable = !(0 == msg.IntParam1);

            // Other control IDs are ignored.
            switch (controlUiId)
            {
                case ScenarioControlUiID.BattleOptionMenuButton:    // 옵션 버튼
                    m_isOptionButtonScenarioRestrictionInteractable = isInteractable;
                    break;

                case ScenarioControlUiID.BattleOptionAutoButton:    // 자동 모드 버튼
                    m_isAutoModeButtonScenarioRestrictionInteractable = isInteractable;
                    break;
            }
        }

        public void CloseBattleOptionPopupUI()
        {
            if(m_popupUI != null)
            {
                // m_popupUI is cleared through OnActionBack, which OpenBattleOptionPopupUI
                // subscribes to the popup's close event.
                m_popupUI.DestroyUI();
            }
        }

        public void OnClickOptionButton()
        {
            if (! m_isOptionButtonScenarioRestrictionInteractable)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSetButtonLock), null);
                return;
            }

            // 전투가 활성화된 상태가 아니면 동작하지 않는다.
            if (! Singleton<BattleInfo>.Instance.IsActiveBattle)
                return;

            OpenBattleOptionPopupUI();
        }

        public void OnClickGameSpeedButton()
        {
            RefreshNextGameSpeed();
        }

        public void OnClickAutoBattleButton()
        {
            if (! m_isAutoModeButtonScenarioRestrictionInteractable)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupAutoBattleLock), null);
                return;
            }

            // Ignored in replay mode and during auto restart, the same cases in which
            // RefreshAutoModeButton hides the button.
            if (m_isReplayMode || Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
                return;

            m_isAuto = !m_isAuto;
            RefreshAutoBattleAnimation();

            InvokeActionClickAutoPlayButton();
        }

        public void OnClickArenaDrawButton()
        {
            if (m_isWaitRes)
            {
                return;
            }

            if (!Singleton<BattleInfo>.Instance.IsBattleCanReqDraw ||
                 !Singleton<BattleInfo>.Instance.IsActiveBattle)
            {
                return;
            }

            // The popup is opened first, as in OnClickOffAutoRestartButton, so the battle is
            // paused while the notice dialog is shown.
            OpenBattleOptionPopupUI();

            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaDrawNoticeDesc), () =>
            {
                if (OnFuncReqDrawBattle != null)
                {
                    // Runs only after the dialog is confirmed; a true result blocks repeat draw
                    // clicks until the leave-dungeon response.
                    m_isWaitRes = this.OnFuncReqDrawBattle();
                }
            }, null);
        }

        public void OnClickOffAutoRestartButton()
        {
            // Does nothing unless a battle is active and auto restart is running.
            if (!Singleton<BattleInfo>.Instance.IsActiveBattle)
                return;

            if (!Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
                return;

            // BattleOptionPopupUI을 열어야 바깥을 터치하여 BattleOptionMenuUI창 닫기 기능이 동작하도록 한다.
            OpenBattleOptionPopupUI(); 

            // Confirming calls StopBattleAutoRestart.
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAutoBattleStopPopUpDesc),
                                                () => StopBattleAutoRestart(),
                                                null,
                                                UILayer.None);
        }

        void OnResLeaveDungeon(PkResLeaveDungeon pkResLeaveDungeon)
        {
            // A leave-dungeon response ends the wait, so draw requests are allowed again.
            m_isWaitRes = false;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Handlers are dropped and both scenario locks reset to unlocked, so a reopened menu
            // starts with no subscribers and no restrictions.
            OnActionClickAutoPlayButton = null;
            OnFuncReqDrawBattle = null;

            m_isOptionButtonScenarioRestrictionInteractable = true;
            m_isAutoModeButtonScenarioRestrictionInteractable = true;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<GameRequest>.Instance.OnResLeaveDungeon += OnResLeaveDungeon;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            
            // Unsubscribes only when the GameRequest singleton reports that the application is not
            // quitting.
            if(Singleton<GameRequest>.IsApplicationIsQuitting == false)
                Singleton<GameRequest>.Instance.OnResLeaveDungeon -= OnResLeaveDungeon;
        }

        /// <summary>
        /// Applies the same lock and battle checks as the option button, but during auto restart it
        /// offers to stop the restart instead of opening the popup.
        /// </summary>
        private void OnEventBackButton()
        {
            if (!m_isOptionButtonScenarioRestrictionInteractable)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSetButtonLock), null);
                return;
            }

            // 전투가 활성화된 상태가 아니면 동작하지 않는다.
            if (!Singleton<BattleInfo>.Instance.IsActiveBattle)
                return;

            if (Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
                OnClickOffAutoRestartButton();
            else
                OpenBattleOptionPopupUI();
        }

        private void OpenBattleOptionPopupUI()
        {
            // Keeps a second popup from being opened on top of the first.
            if (IsOpenPopupUI == true)
            {
                return;
            }

            m_popupUI = UIManager.Instance.LoadUI<BattleOptionPopupUI>(m_popupUiPrefab);
            // OnActionBack clears m_popupUI when the popup closes, which lets it be opened again.
            m_popupUI.OnActionCloseUI += OnActionBack;
        }

        private void RefreshNextGameSpeed()
        {
            // 다음 배율을 설정
            float nextSpeed = Singleton<BattleInfo>.Instance.IsReplayMode
                            ? Singleton<GameOptionInfo>.Instance.SetNextReplayTimeScale()
                            : Singleton<GameOptionInfo>.Instance.SetNextBattleTimeScale();
            Singleton<TimeScaleManager>.Instance.ChangeOriginalTimeScale(nextSpeed);
            RefreshGameSpeedText();
        }

        /// <summary> 현재 전투 배율 출력 </summary>
        private void RefreshGameSpeedText()
        {
            int gameSpeedIndex = Singleton<BattleInfo>.Instance.IsReplayMode
                                 ? Singleton<GameOptionInfo>.Instance.ReplayTimeScaleIndex
                                 : Singleton<GameOptionInfo>.Instance.BattleTimeScaleIndex;
            // For example, index 0 shows "x1" and index 2 shows "x3".
            int speedRate = gameSpeedIndex + 1; // 0배속(1.0) -> 1배로 표기
            m_gameSpeedText.text = string.Format("x{0}", speedRate);
        }

        /// <summary> 자동진행 버튼 애니메이션 갱신 + 버튼 활성화/비활성화 갱신 </summary>
        void RefreshAutoModeButton()
        {
            // 다시하거나 재도전 상황일 때는 자동 버튼을 막는다.
            bool isEnableButton = ! m_isReplayMode && ! Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive;
            // The button is hidden in replay mode and during auto restart.
            m_autoModeButton.gameObject.SetActive(isEnableButton);
            if (isEnableButton)
            {
                RefreshAutoBattleAnimation();
            }
            else
            {
                // The animation is paused while the button is hidden, whatever the auto state.
                m_autoBattleTweenAnimation.DOPause();
            }
        }

        /// <summary> 자동진행 버튼 애니메이션 갱신 </summary>
        private void RefreshAutoBattleAnimation()
        {
            // The playing animation marks auto mode as on, and the paused animation marks it as
            // off.
            if (m_isAuto)
                m_autoBattleTweenAnimation.DOPlay();
            else
                m_autoBattleTweenAnimation.DOPause();
        }

        /// <summary> btnOffABR 버튼 활성화/비활성화 갱신 </summary>
        private void RefreshOffBattleAutoRestartButton()
        {
            // Shown only outside replay mode while auto restart is running, which is when the auto
            // button is hidden.
            bool isActive = ! m_isReplayMode && Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive;
            m_offAutoRestartButton.gameObject.SetActive(isActive);
        }

        /// <summary> 팝업창 닫힘 </summary>
        void OnActionBack()
        {
            if (m_popupUI != null)
            {
                m_popupUI = null;
            }
        }

        private void InvokeActionClickAutoPlayButton()
        {
            if (OnActionClickAutoPlayButton != null)
            {
                OnActionClickAutoPlayButton(m_isAuto);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The back button is handled only while the bar is enabled; OnDisable removes the
            // handler.
            UIManager.BackButtonEvent += OnEventBackButton;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIManager.BackButtonEvent -= OnEventBackButton;
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // When the app resumes (pauseStatus false) during an active battle and no intro camera
            // is playing, the popup opens so the battle comes back paused.
            bool isSafe = ! pauseStatus && Singleton<BattleInfo>.Instance.IsActiveBattle
                        && ! m_isPlayingOpeningCamera;
            if (isSafe)
                OpenBattleOptionPopupUI();
        }
    }
}
