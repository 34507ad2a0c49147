/*
 * Battle pause popup. Initialize pauses TimeScaleManager and OnWillBeClosed resumes it, so the
 * battle is stopped for as long as the popup exists. Initialize also sets the give-up text by
 * replay mode, shows the boss AI button when the world type allows it, and shows the arena draw
 * toggle when a draw can be requested. Give up goes through a confirm dialog to
 * OnFuncReqGiveUpBattle. A true result from that handler sets m_isWaitRes, which then blocks
 * close, back, give-up and boss-battle clicks. Refresh events from the boss AI sub-UI are
 * forwarded through OnActionRefreshBossBattleAi, and both handlers are cleared on close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleOptionPopupUI : PopupBaseUI
    {
        /// <summary>
        /// Set when the give-up handler returns true; only Initialize resets it here.
        /// </summary>
        bool m_isWaitRes = false;

        [SerializeField] private Text m_giveUpButtonText;
        [SerializeField] private Button m_bossBattleButton;
        [SerializeField] private GameObject m_arenaDrawObject;
        [SerializeField] private Toggle m_arenaDrawToggle;
        [SerializeField] private BattleOptionBossBattleAiUI m_bossBattleAiUI;

        public event Func<bool> OnFuncReqGiveUpBattle;
        public event Action OnActionRefreshBossBattleAi;

        public override void Initialize()
        {
            // BattleOptionMenuUI가 RectTransform인데 타 PopupBaseUI들이 CreationRect를 사용해서 제어하지 않아도 되게 고정함.
            m_cameraAspectUIScaleRevert.m_forceDisabled = true;

            base.Initialize();

            // The boss AI sub-UI is prepared during popup setup and closed in OnWillBeClosed.
            m_bossBattleAiUI.Initialize();
            
            // In a replay the button leaves the replay instead of forfeiting the battle.
            if (Singleton<BattleInfo>.Instance.IsReplayMode)
            {
                m_giveUpButtonText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonOut);
            }
            else
            {
                m_giveUpButtonText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonGameGiveUp);
            }

            // The boss AI button appears only when GameOptionInfo allows boss AI for the current
            // world type.
            m_bossBattleButton.gameObject.SetActive(Singleton<GameOptionInfo>.Instance.IsCanSetBossBattleAi(Singleton<BattleInfo>.Instance.WorldType));

            InitAutoArenaDrawFlag();

            // Paired with Pause(false) in OnWillBeClosed.
            Singleton<TimeScaleManager>.Instance.Pause(true);

            m_isWaitRes = false;
        }

        public void OnClickCloseButton()
        {
            if (m_isWaitRes)
            {
                return;
            }

            // An open boss AI panel is disabled before the popup is destroyed.
            if (m_bossBattleAiUI.IsActive())
            {
                m_bossBattleAiUI.DisableUI();
            }
            
            DestroyUI();
        }

        public void OnClickGiveUpButton()
        {
            if (m_isWaitRes)
            {
                return;
            }

            string giveUpMessage = string.Empty;
            // The confirm text matches the button: leave the replay or give up the battle.
            if(Singleton<BattleInfo>.Instance.IsReplayMode)
            {
                giveUpMessage = Singleton<GameData>.Instance.GetString(StringID.UiAlertReplayOut);
            }                
            else
            {
                giveUpMessage = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGameGiveUp);                
            }

            UIManager.Instance.OpenSystemDialog(giveUpMessage, () =>
            {
                if (OnFuncReqGiveUpBattle != null)
                {
                    // Runs only after the dialog is confirmed; a true result freezes the popup's
                    // buttons while the request is pending.
                    m_isWaitRes = this.OnFuncReqGiveUpBattle();
                }
            }, null);
        }

        public void OnClickBossBattleButton()
        {
            if (m_isWaitRes)
            {
                return;
            }

            m_bossBattleAiUI.EnableUI();
        }

        public void OnToggleAutoArenaDraw(bool isOn)
        {
            // When called with the value already stored, for example after InitAutoArenaDrawFlag
            // sets the toggle to the saved flag, nothing is saved.
            if (isOn == Singleton<GameOptionInfo>.Instance.IsAutoArenaDraw)
            {
                return;
            }

            Singleton<GameOptionInfo>.Instance.SaveAutoArenaDrawFlag(isOn);
        }

        void OnEventRefreshBossBattleAi()
        {
            if (OnActionRefreshBossBattleAi != null)
            {
                OnActionRefreshBossBattleAi();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            this.m_bossBattleAiUI.CloseUI();
            this.OnFuncReqGiveUpBattle = null;
            this.OnActionRefreshBossBattleAi = null;

            // Resumes time only if the TimeScaleManager instance still exists.
            if (Singleton<TimeScaleManager>.Instance != null)
            {
                Singleton<TimeScaleManager>.Instance.Pause(false);
            }
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // Paired with the removal in OnUnchainActions, so the sub-UI's refresh event is
            // forwarded only while the popup is wired up.
            this.m_bossBattleAiUI.OnActionRefreshBossBattleAi += OnEventRefreshBossBattleAi;            
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            this.m_bossBattleAiUI.OnActionRefreshBossBattleAi -= OnEventRefreshBossBattleAi;
        }

        protected override void OnEventBackButton()
        {
            if (m_isWaitRes)
            {
                return;
            }

            // Any other back-button handling is skipped; the popup simply closes unless a request
            // is pending.
            DestroyUI(); // 기존 BackButton Flow를 무시하고 닫기로 한다. 
        }

        /// <summary>
        /// 자동전진 무승부 토글이 있는지 체크하고 셋팅한다.
        /// </summary>
        private void InitAutoArenaDrawFlag()
        {
            // The toggle row is shown only when a draw can be requested, and only then is the
            // toggle loaded from the saved option.
            m_arenaDrawObject.SetActive(Singleton<BattleInfo>.Instance.IsBattleCanReqDraw);

            if (!Singleton<BattleInfo>.Instance.IsBattleCanReqDraw)
            {
                return;
            }

            m_arenaDrawToggle.isOn = Singleton<GameOptionInfo>.Instance.IsAutoArenaDraw;
        }
    }
}
