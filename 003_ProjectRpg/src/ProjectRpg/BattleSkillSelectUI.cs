/*
 * Shows the player's skill slots during a battle and turns presses on them into slot selection and
 * tooltips. SetSkillStatusList fills the slots with regular skills, then passive ones, and parks
 * the unused slots. Pointer events from each slot arrive through the handlers hooked in
 * OnChainActions. Visibility comes from three flags fed by the battle-state callbacks: the panel
 * shows only when the turn is ready, no summon is running and auto battle is off. Choosing a
 * selectable slot raises OnActionSelectSlot with its index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
    public class BattleSkillSelectUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField] private Transform m_deactiveContainer;
        [SerializeField] private Transform m_activeContainer;
        [SerializeField] private BattleSkillTooltip m_skillTooltip;
        [SerializeField] private BattleSkillSlotUI[] m_skillSlotUIs;

        private bool m_isActiveSkillSlot = false;
        private bool m_isSummoned = false;      // 소환되었는지 여부
        private bool m_isAutoBattle = false;    // 자동 전투 중인지 여부

        /// <summary>
        /// Holds the selectable slot that is highlighted. A press on a non-selectable slot
        /// highlights it only until release, after which this slot's highlight and tooltip come
        /// back.
        /// </summary>
        private int m_selectSlotIndex;          // 현재 선택한 스킬의 인덱스


        public event System.Action<int> OnActionSelectSlot;


        public override void Initialize()
        {
            base.Initialize();

            // 스킬슬롯 테이블 인덱스 초기화
            foreach (var skillSlot in m_skillSlotUIs)
            {
                skillSlot.Initialize();
            }

            // 배틀 내부 상태 플래그 값 초기화
            m_isActiveSkillSlot = false;
            m_isSummoned = false;
            m_isAutoBattle = false;

            // All three flags are false at this point, so the panel starts hidden.
            RefreshUIActivate();

            // 설명 팝업 초기화
            m_skillTooltip.Initialize();
            m_skillTooltip.HideTooltip();
        }

        /// <summary>
        /// Slots are filled in order: regular skills first, then passive ones until the slots run
        /// out, then the rest are reset and moved to the inactive container. For example, with four
        /// slots, two skills and one passive, slots 0 and 1 get skills, slot 2 gets the passive and
        /// slot 3 is reset. The select index is applied last, and an out-of-range index is ignored.
        /// </summary>
        public void SetSkillStatusList(ElementalType elementalType, GameLogic.SkillStatus[] skillStatusList, SkillID[] passiveSkillIds, int selectIndex)
        {
            // 기본 스킬
            int index = 0;
            for (; index < skillStatusList.Length; ++index)
            {
                m_skillSlotUIs[index].transform.SetParent(m_activeContainer);
                m_skillSlotUIs[index].SetSkill(index, skillStatusList[index], elementalType);
            }

            // 패시브 스킬
            if (passiveSkillIds != null)
            {
                for (int i = 0; i < passiveSkillIds.Length; ++i)
                {
                    if (index >= m_skillSlotUIs.Length)
                    {
                        break;
                    }
                    m_skillSlotUIs[index].transform.SetParent(m_activeContainer);
                    m_skillSlotUIs[index].SetPassiveSkill(index, passiveSkillIds[i], elementalType);
                    ++index;
                }
            }

            // 없는 스킬들 ui 비활성화
            for (; index < m_skillSlotUIs.Length; ++index)
            {
                m_skillSlotUIs[index].transform.SetParent(m_deactiveContainer);
                m_skillSlotUIs[index].ResetUI();
            }

            SelectSlot(selectIndex);
        }
    
        #region IBattleUIStateHandler implement
        public void OnHandleStateStartStageProcess(bool isActive)
        {
            // This only hides the panel and leaves the flags untouched, so the next turn-ready or
            // summon callback decides visibility again.
            if (isActive)
            {
                SetActive(false);
            }
        }
        public void OnHandleStatePlayerTurnReady(bool isActive)
        {
            SetActiveSkillSlotFlag(isActive);
        }
        public void OnHandleStateAutoBattleMode(bool isAuto)
        {
            m_isAutoBattle = isAuto;
            // Switching auto off does not show the panel at once; it comes back on the next
            // RefreshUIActivate call from a turn-ready or summon callback.
            if (m_isAutoBattle == true)
            {
                SetActive(false);
            }
        }
        public void OnHandleStateTurnProcess(bool isActive) { }
        public void OnHandleStateSummonProcess(bool isActive)
        {
            SetSummonedFlag(isActive);
        }
        public void OnHandleStateEndStage() { }
        public void OnHandleBattleResurrection() { }
        #endregion


        #region Event Action Handler
        protected override void OnChainActions()
        {
            base.OnChainActions();

            foreach (var skillSlot in m_skillSlotUIs)
            {
                skillSlot.OnEventPointerDown += OnShowTooltipbyEvent;
                skillSlot.OnEventPointerUp += OnHideTooltipbyEvent;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            foreach (var skillSlot in m_skillSlotUIs)
            {
                skillSlot.OnEventPointerDown -= OnShowTooltipbyEvent;
                skillSlot.OnEventPointerUp -= OnHideTooltipbyEvent;
            }
        }
        #endregion

        #region BaseUI implement
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Drops every subscriber so no listener is called after close.
            OnActionSelectSlot = null;

            foreach (var skillSlot in m_skillSlotUIs)
            {
                skillSlot.CloseUI();
            }
        }
        #endregion


        // 툴팁출력(스킬설명) 이벤트 핸들러
        private void OnShowTooltipbyEvent(int index, SkillID skillID, int coolTime, bool isSelectable)
        {
            // A non-selectable slot, such as a passive one, gets a temporary highlight only. The
            // stored selection index and OnActionSelectSlot are left untouched.
            if (isSelectable == false)
            {
                m_skillSlotUIs[m_selectSlotIndex].SetSelect(false);
                m_skillSlotUIs[index].SetSelect(true);
            }
            else
            {
                SelectSlot(index);
            }
            // The tooltip is shown without auto-hide while the pointer is held.
            OnShowTooltip(skillID, coolTime, false);
        }

        // 툴팁 숨기기(스킬설명) 이벤트 핸들러
        private void OnHideTooltipbyEvent(int index, bool isSelectable)
        {
            // Moves the highlight and tooltip back to the stored selection, this time with
            // auto-hide.
            if (isSelectable == false)
            {
                m_skillSlotUIs[index].SetSelect(false);
                m_skillSlotUIs[m_selectSlotIndex].SetSelect(true);
                OnShowTooltip(m_skillSlotUIs[m_selectSlotIndex].SkillID, m_skillSlotUIs[m_selectSlotIndex].CoolTime, true);
            }
            else
            {
                // The tooltip already shows this slot's skill from pointer down; it is shown again
                // with auto-hide switched on.
                m_skillTooltip.ShowTooltip(gameObject, true);
            }
        }

        // 스킬슬롯 선택(팝업표시)
        private void SelectSlot(int slotIndex)
        {
            // A negative or too-large index leaves the selection, the event and the stored index
            // unchanged.
            if (slotIndex < 0 || slotIndex >= m_skillSlotUIs.Length)
            {
                return;
            }

            for (int i = 0; i < m_skillSlotUIs.Length; i++)
            {
                m_skillSlotUIs[i].SetSelect(i == slotIndex);
            }

            // 모든 슬롯을 선택 해제하고 선택한 것만 선택함.
            if (OnActionSelectSlot != null)
            {
                // The event is raised before m_selectSlotIndex is updated.
                OnActionSelectSlot(slotIndex);
            }

            // 현재 선택한 스킬의 인덱스
            m_selectSlotIndex = slotIndex;
        }

        // 스킬설명 툴팁 출력 호출
        private void OnShowTooltip(SkillID skillID, int coolTime, bool isAutoHide)
        {
            m_skillTooltip.SetData(skillID, coolTime);
            m_skillTooltip.ShowTooltip(gameObject, isAutoHide);
        }

        // 스킬 슬롯 UI 활성화
        private void RefreshUIActivate()
        {
            SetActive(m_isActiveSkillSlot == true && m_isSummoned == false && m_isAutoBattle == false);
        }

        // 스킬선택 가능 여부에 따른 스킬슬롯 활성화
        private void SetActiveSkillSlotFlag(bool isActive)
        {
            m_isActiveSkillSlot = isActive;

            RefreshUIActivate();

            // 스킬선택 불가상태라면 설명창 닫기
            if (isActive == false)
            {
                // The tooltip closes whenever skill choice is turned off.
                m_skillTooltip.HideTooltip();
            }
        }

        // 소환 연출 중인지 여부에 따른 스킬슬롯 활성화
        private void SetSummonedFlag(bool isSummoned)
        {
            m_isSummoned = isSummoned;

            RefreshUIActivate();
        }
    }
}
