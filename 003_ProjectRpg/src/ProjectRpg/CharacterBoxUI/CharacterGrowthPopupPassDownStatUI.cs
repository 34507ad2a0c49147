/*
 * Shows a character's level and exp change in two modes. Pass-down animates an exp gauge from the
 * current to the target level and exp. It runs one-second segments: Update lerps the shown exp
 * each frame, and the timer's finish callback snaps the value, levels up if needed and starts the
 * next segment until the targets are met. It then raises OnActionFinishedPassDownAction, and a
 * skip jumps straight to the end state. Evolution hides the gauge and compares the max level of
 * the current rank with the next.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg.CharacterBoxUI {
    using ProjectRpg.CharacterBoxUI;

    public class CharacterGrowthPopupPassDownStatUI : BaseUI {
        #region .. Private variable
        [SerializeField] private GameObject m_maxLevelObject;
        [SerializeField] private Text m_curMaxLevelText;
        [SerializeField] private Text m_nextMaxLevelText;

        [SerializeField] private Text m_levelText;
        [SerializeField] private GameObject m_expGaugeObject;
        [SerializeField] private Image m_expGauge;
        [SerializeField] private Text m_expPercenText;

        [SerializeField] private CharacterCommonGrowthInfoUI m_commonGrowthInfoUI;

        private GameCharacterInfo m_targetInfo;

        private int m_rank;

        private int m_curLevel;
        private int m_curExp;

        private int m_nextLevel;
        private int m_nextExp;

        private int m_displayMaxExp;

        private int m_displayBeginExp;
        private int m_displayEndExp;

        private bool m_isLevelUpOnActionProcess;

        /// <summary>
        /// Drives each one-second segment; its finish delegate is OnLevelExpUpPostProcess.
        /// </summary>
        private readonly Timer m_expUpTimer = new Timer();
        #endregion

        //========================================

        #region ..  Property
        public bool IsPlayingPassDownAction {
            get; private set;
        }
        /// <summary>
        /// True once both the shown level and the shown exp have reached their targets.
        /// </summary>
        private bool IsFinishedPassDownAction { get { return (m_curLevel == m_nextLevel) && (m_curExp == m_nextExp); } }
        #endregion

        #region ..  Event
        /// <summary>
        /// Raised when the animation ends on its own or by skip, but not when setup finds the
        /// targets already met.
        /// </summary>
        public event Action OnActionFinishedPassDownAction;
        #endregion


        #region .. BaseUI override
        public override void Initialize() {
            base.Initialize();
            ResetUI();
        }
        #endregion


        #region ..  Public
        public void SetPassDownStatInfo(GameCharacterInfo targetInfo, int curLevel, int curExp, int nextLevel, int nextExp) {
            ResetUI();

            m_targetInfo = targetInfo;
            m_maxLevelObject.SetActive(false);
            m_curMaxLevelText.text = string.Empty;
            m_nextMaxLevelText.text = string.Empty;
            m_expGaugeObject.SetActive(true);

            m_rank = targetInfo.Rank;

            m_curLevel = curLevel;
            m_curExp = curExp;
            m_nextLevel = nextLevel;
            m_nextExp = nextExp;

            // Rank and strengthen level are the same before and after; only the level differs.
            m_commonGrowthInfoUI.SetTargetInfo(targetInfo, m_rank, m_curLevel, targetInfo.StrengthenLevel, m_rank, m_nextLevel, targetInfo.StrengthenLevel);

            // Already at the target, so the final state is drawn without raising the finished
            // event.
            if (IsFinishedPassDownAction) {
                // <Skip> Exp Bar Action 없이 마지막상태로 셋팅
                SetFinishPassDownAction(false);
            } else {
                // Exp Bar Action 시작
                StartPassDownAction();
            }
        }

        /// <summary>
        /// Ignored unless animating; otherwise it jumps to the end and raises the finished event.
        /// </summary>
        public void SkipPassDownSuccessAction() {
            if (!IsPlayingPassDownAction) {
                return;
            }

            SetFinishPassDownAction(true);
        }

        public void SetEvolutionStatInfo(GameCharacterInfo targetInfo, int curRank, int curLevel, int curStrengthenLevel) {
            ResetUI();

            m_targetInfo = targetInfo;
            m_expGaugeObject.SetActive(false);
            m_maxLevelObject.SetActive(true);

            // Evolution shows the next rank as current plus one, with level shown as 1 and
            // strengthen level as 0.
            int nextRank = curRank + 1;

            m_commonGrowthInfoUI.SetTargetInfo(targetInfo, curRank, curLevel, curStrengthenLevel, nextRank, 1, 0);

            m_curMaxLevelText.text = Singleton<GameData>.Instance.GetMaxLevel(curRank).ToString();
            m_nextMaxLevelText.text = Singleton<GameData>.Instance.GetMaxLevel(nextRank).ToString();
        }
        #endregion

        
        #region .. Private
        protected override void OnWillBeClosed() {
            base.OnWillBeClosed();

            ResetUI();
        }

        /// <summary>
        /// Cancelling the timer keeps a pending finish callback from firing after close or reuse.
        /// The m_display* values and the level-up flag are not cleared here; they are rewritten
        /// before each segment.
        /// </summary>
        private void ResetUI() {
            m_targetInfo = null;

            IsPlayingPassDownAction = false;

            m_rank = 0;

            m_curLevel = m_nextLevel = 0;
            m_curExp = m_nextExp = 0;

            m_expUpTimer.Cancel();

            m_commonGrowthInfoUI.Reset();
        }

        private void StartPassDownAction() {
            if (IsFinishedPassDownAction) {
                DalnoTix.LogError("failed start passdown action : already finished.");
                return;
            }

            IsPlayingPassDownAction = true;

            // The finish delegate is set before the first segment starts, so every segment ends in
            // OnLevelExpUpPostProcess.
            m_expUpTimer.SetFinishDelegate(OnLevelExpUpPostProcess);
            StartPassDownActionProcess();

            RefreshLevelTextForPassDownAction();
            RefreshExpBarForPassDownAction();
        }

        /// <summary>
        /// Plans one segment. With current level 5 and exp 40, target level 6 and exp 30, and 100
        /// needed at level 5, it animates 40→100 and flags a level-up. The next segment uses level
        /// 6's requirement and animates 0→30, and then the targets are met.
        /// </summary>
        private void StartPassDownActionProcess() {
            m_displayMaxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(m_curLevel, m_rank);

            // 현재 레벨과 다음 레벨이 같을 경우,
            if (m_curLevel == m_nextLevel) {
                // At the same level with exp already at or past the target, no timer is started.
                if (m_curExp >= m_nextExp) {
                    return;
                }
                m_displayBeginExp = m_curExp;
                m_displayEndExp = m_nextExp;
                m_isLevelUpOnActionProcess = false;
            } else {
                // 이 경우는 발생하면 안됩니다.
                if (m_curLevel > m_nextLevel) { DalnoTix.LogError("invalid next level : " + m_nextLevel); }

                // 현재 레벨보다 다음 레벨이 높을 경우,
                m_displayBeginExp = m_curExp;
                m_displayEndExp = m_displayMaxExp;

                m_isLevelUpOnActionProcess = true;
            }

            // Each segment lasts one second regardless of how much exp it covers.
            m_expUpTimer.Start(1.0f);
        }

        private void OnLevelExpUpPostProcess() {
            // Snaps to the exact end value, since the per-frame lerp truncates to int and can stop
            // short.
            m_curExp = m_displayEndExp;

            if (m_isLevelUpOnActionProcess) {
                // A level-up starts the next level from 0 exp.
                ++m_curLevel;
                m_curExp = 0;

                RefreshLevelTextForPassDownAction();
            }

            RefreshExpBarForPassDownAction();


            if (!IsFinishedPassDownAction) {
                StartPassDownActionProcess();
            } else {
                OnFinishedPassDownAction(true);
            }
        }

        private void OnFinishedPassDownAction(bool isInvokeFinishedAction) {
            IsPlayingPassDownAction = false;

            if (isInvokeFinishedAction) {
                if (OnActionFinishedPassDownAction != null) {
                    OnActionFinishedPassDownAction();
                }
            }
        }

        // 바로 Action Set Finish
        private void SetFinishPassDownAction(bool isInvokeFinishedAction) {
            m_expUpTimer.Cancel();

            m_curLevel = m_nextLevel;
            m_curExp = m_nextExp;

            // Recomputed for the final level so the gauge fill matches it after a skip.
            m_displayMaxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(m_curLevel, m_rank);

            RefreshLevelTextForPassDownAction();
            RefreshExpBarForPassDownAction();

            OnFinishedPassDownAction(isInvokeFinishedAction);
        }

        private void RefreshLevelTextForPassDownAction() {
            m_levelText.text = string.Format("{0}{1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), m_curLevel);
        }

        private void RefreshExpBarForPassDownAction() {
            // A zero requirement gives an empty gauge. The text truncates the unclamped ratio, so
            // 30 of 120 shows 25%, while only the gauge fill is clamped to 0–1.
            float fill = m_displayMaxExp > 0 ? (float)m_curExp / (float)m_displayMaxExp : 0.0f;
            m_expGauge.fillAmount = Mathf.Clamp01(fill);

            m_expPercenText.text = string.Format("{0}%", (int)(fill * 100));
        }

        private void Update() {
            if (IsPlayingPassDownAction) {
                m_expUpTimer.Update(Time.deltaTime);

                if (m_expUpTimer.IsStart) {
                    // TimeRate moves the shown exp from begin to end across the segment, truncated
                    // to an int each frame.
                    m_curExp = (int)Mathf.Lerp(m_displayBeginExp, m_displayEndExp, m_expUpTimer.TimeRate);
                    RefreshExpBarForPassDownAction();
                }
            }
        }
        #endregion
    }
}
