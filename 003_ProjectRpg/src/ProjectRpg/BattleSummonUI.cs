/*
 * Runs the in-battle summon control: a gauge filled from the summon point, an icon grayed until a
 * summon is ready, a reservation mark, and a skip button for a summon in progress. Summon point
 * changes reach the gauge through the BattleInfo event joined in OnChainActions. Battle-state
 * callbacks set the stage-process and summoned flags, and RefreshUIActivate turns those flags, the
 * skip result and the empty-creature flag into which roots are visible. Button clicks are passed
 * on through OnActionClickSummonButton and the skip Func set by SetSummonedActionSkipFunc.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectRpg
{
    public class BattleSummonUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField]
        private RawImage m_summonIcon;
        [SerializeField]
        private Image m_summonPointGauge;
        [SerializeField]
        private Button m_summonButton;
        [SerializeField]
        private GameObject m_readySummonMark;
        [SerializeField]
        private GameObject m_reserveMark;
        [SerializeField]
        private DOTweenAnimation m_readySummonEffectTween;
        [SerializeField]
        private GameObject m_summonRootObject;
        [SerializeField]
        private GameObject m_skipRootObject;

        private Material m_materialGrayscale;
        private bool m_isReadySummon;
        private bool m_isSummoned;
        private bool m_isStageProcess;

        private bool m_isSummonedEmpty;
        private bool m_isSkipped;

        public event Action OnActionClickSummonButton;
        public override void Initialize()
        {
            base.Initialize();

            // Captured before SetReadySummon so that its first call can write the gray factor.
            m_materialGrayscale = m_summonIcon.material;

            SetSummonPointGauge(Singleton<BattleInfo>.Instance.SummonPoint);
            SetReadySummon(false);
            m_isSummoned = false;
            m_isStageProcess = false;
            m_isSkipped = false;

            RefreshUIActivate();
            SetReserveMark(false);

            m_isSummonedEmpty = false;
        }

        /// <summary>
        /// Returns whether the skip took effect; its result becomes m_isSkipped.
        /// </summary>
        event Func<bool> OnFuncSummonedActionSkip;
        public void SetSummonedActionSkipFunc(Func<bool> onFunc)
        {
            OnFuncSummonedActionSkip = onFunc;
        }

        // 소환될 소환수 설정
        public void SetSummonedCreature(SummonedCreatureID summonedCreatureID)
        {
            // No creature clears the icon and sets m_isSummonedEmpty, which keeps the summon root
            // hidden; only Initialize sets the flag back to false.
            if (summonedCreatureID == SummonedCreatureID.None)
            {
                m_summonIcon.texture = null;

                // 소환수 정보가 없는 경우
                m_isSummonedEmpty = true;
                return;
            }
            m_summonIcon.texture = Singleton<GameData>.Instance.GetSmonBattleIcon(summonedCreatureID);
        }

         // 준비 됨
        public void SetReadySummon(bool isReady)
        {
            m_isReadySummon = isReady;

            if (m_readySummonMark != null)
            {
                m_readySummonMark.SetActive(isReady);
            }


            if (m_materialGrayscale != null)
            {
                // Gray factor 0 when ready and 1 when not.
                m_materialGrayscale.SetFloat("_GrayFactor", isReady == true ? 0.0f : 1.0f);
            }

            if (m_readySummonEffectTween != null)
            {
                if (isReady == true)
                {
                    m_readySummonEffectTween.DOPlay();
                }
                else
                {
                    // Rewinding before pausing returns the effect to its start rather than
                    // freezing it mid-play.
                    m_readySummonEffectTween.DORewind();
                    m_readySummonEffectTween.DOPause();
                }
            }

            // 소환수 소환가능시 호출
            if (m_isReadySummon == true)
            {
                // Sent on every call with true, not only when the state changes from false.
                Singleton<ScenarioManager>.Instance.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.ReadySummon, -1);
            }
        }

        // 소환수 예약여부 UI 표시
        public void SetReservedSummonCreature(bool isReserve)
        {
            SetReserveMark(isReserve);
        }

        // 소환수 소환 버튼을 터치했을때
        public void OnClickSummonButton()
        {
            // Clicks before a summon is ready are ignored.
            if (m_isReadySummon == false)
            {
                return;
            }

            // Cleared so the skip button can appear for the summon this click starts.
            m_isSkipped = false;
            if (OnActionClickSummonButton != null)
            {
                OnActionClickSummonButton();
            }
        }

        // 소환수 스킵 버튼을 터치 했을때
        public void OnClickSkipButton()
        {
            // Skip works only while a summon is in progress; with no Func set, the click does
            // nothing.
            if (m_isSummoned == false)
            {
                return;
            }

            if (OnFuncSummonedActionSkip != null)
            {
                m_isSkipped = OnFuncSummonedActionSkip();
                RefreshUIActivate();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Drops both callbacks so the closed UI holds no references to its owners' handlers.
            OnActionClickSummonButton = null;
            OnFuncSummonedActionSkip = null;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<BattleInfo>.Instance.OnActionChangedSummonPoint += OnEventChangedSummonPoint;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Skipped while the application quits, so BattleInfo.Instance is not accessed during
            // shutdown.
            if (Singleton<BattleInfo>.IsApplicationIsQuitting == false)
            {
                Singleton<BattleInfo>.Instance.OnActionChangedSummonPoint -= OnEventChangedSummonPoint;
            }
        }
        void OnEventChangedSummonPoint(int point)
        {
            SetSummonPointGauge(point);
        }

        // 소환 포인터 게이지에 수치 반영
        void SetSummonPointGauge(int point)
        {
            // Float division keeps the fraction, and Clamp01 caps the fill at 1 and floors it at
            // 0. Example: a point equal to half of MaxSummonPoint gives 0.5.
            m_summonPointGauge.fillAmount = Mathf.Clamp01((float)point / (float)GameLogic.BattleFormula.MaxSummonPoint);
        }

        // 소환수 버튼 활성화 여부
        void SetActiveSummonButton(bool isActive)
        {
            m_summonRootObject.SetActive(isActive);
            // 소환할 소환수가 없다면 ui 비활성화
            if (m_isSummonedEmpty)
            {
                // m_isSummonedEmpty overrides the requested state.
                m_summonRootObject.SetActive(false);
            }
        }

        // 버튼 나타나는 조건이 변할 때 호출해줘야 함.
        void RefreshUIActivate()
        {
            // The summon root shows only during a stage and before a summon; the skip root shows
            // only during a summon that has not been skipped.
            SetActiveSummonButton(m_isStageProcess == true && m_isSummoned == false);

            m_skipRootObject.SetActive(m_isSummoned == true && m_isSkipped == false);
        }

        // 예약 마크를 표시한다.
        void SetReserveMark(bool isReserve)
        {
            m_reserveMark.SetActive(isReserve);
            // Each direct child is toggled too, so a child left inactive elsewhere follows the
            // mark.
            for (int i = 0; i < m_reserveMark.transform.childCount; ++i)
            {
                Transform childObj = m_reserveMark.transform.GetChild(i);
                if (childObj != null)
                {
                    childObj.gameObject.SetActive(isReserve);
                }
            }
        }

        // 전투 상태 처리
        public void OnHandleStateStartStageProcess(bool isActive)
        {
            // The stage process counts as started once the start-stage phase reports it is no
            // longer active.
            if (false == isActive)
            {
                m_isStageProcess = true;
                RefreshUIActivate();
            }
        }

        public void OnHandleStatePlayerTurnReady(bool isActive)
        { }

        public void OnHandleStateAutoBattleMode(bool isAuto)
        { }

        public void OnHandleStateTurnProcess(bool isActive)
        { }

        public void OnHandleStateSummonProcess(bool isActive)
        {
            // While a summon runs, the summon root is hidden and the skip root can show; when it
            // ends, the reserve mark is cleared.
            m_isSummoned = isActive;
            RefreshUIActivate();

            if (false == isActive)
            {
                // 소환수 예약 마크 처리
                SetReserveMark(false);
            }
        }

        public void OnHandleStateEndStage()
        {
            // Ending the stage hides the summon root, and OnHandleBattleResurrection brings it
            // back.
            m_isStageProcess = false;
            RefreshUIActivate();
        }

        public void OnHandleBattleResurrection()
        {
            m_isStageProcess = true;
            RefreshUIActivate();
        }
    }
}
