/*
 * Shows floating combat labels and a skill-target mark above one boss battle object. SetupUI
 * stores the target, subscribes handlers to its events and to its Status buff actions, and resets
 * the mark flags. After that, the target's damage, recovery, battle-process, buff and
 * skill-casting events each add a label through m_battleLabelContainerUI near the target's hud
 * dummy. The mark depends on three flags set by separate callers (skill-target selection, summon
 * state and auto mode), and RefreshTargetMark combines them. OnWillBeClosed unsubscribes and drops
 * the target, and the target's remove event destroys this UI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

namespace ProjectRpg
{
    public class BossHudUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField] private BattleLabelContainerUI m_battleLabelContainerUI;
        /// <summary>
        /// Mark drawn over the boss when it can be picked as a skill target; its sprite follows the
        /// stored correlation type.
        /// </summary>
        [SerializeField] private Image m_targetMark;

        // 하이라이트 마크 활성화 여부
        private bool m_isActiveTargetMark = false;
        // 하이라이트 마크 상성
        private CorrelationType m_targetMarkCorrelationType;

        // 데미지 UI height offset
        private const float hudHeightSpace = 0.3f;
        // 소환 연출 여부
        private bool m_isSummonState = false;
        // 자동 모드
        private bool m_isAutoMode = false;

        // 타겟 전투 오브젝트
        private readonly WeakReference<BattleObjectComponent> m_weakTargetBattleObject = new WeakReference<BattleObjectComponent>(null);
        /// <summary>
        /// Every handler and SetChainToTargetBattleObject reach the target through this property.
        /// It must therefore be set before subscribing and cleared only after unsubscribing.
        /// </summary>
        private BattleObjectComponent TargetBattleObject
        {
            get { return m_weakTargetBattleObject.Target; }
            set { m_weakTargetBattleObject.Target = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
            m_battleLabelContainerUI.Initialize();
        }

        /// <summary>
        /// The target must be non-null because SetChainToTargetBattleObject dereferences it at
        /// once. The flags are reset here so a reused instance carries no mark state over from an
        /// earlier target. The camera goes to the label container, which is later given world
        /// positions for its labels.
        /// </summary>
        public void SetupUI(Camera targetCamera, BattleObjectComponent targetBattleObject)
        {
            TargetBattleObject = targetBattleObject;
            SetChainToTargetBattleObject(true);

            m_battleLabelContainerUI.SetCamera(targetCamera);

            m_isActiveTargetMark = false;
            m_targetMarkCorrelationType = CorrelationType.Equivalent;
            m_isSummonState = false;
            m_isAutoMode = false;

            // Applying the reset flags hides the mark until a skill-target selection event turns
            // it on.
            RefreshTargetMark();

            // @NGUI. FollowTransformUI에서의 컨트롤로 변경
            if (GetComponent<FollowTransformUI>() != null)
            {
                // This UI tracks the hud dummy only when a FollowTransformUI is attached, and it
                // is lifted by the same hudHeightSpace (0.3) used for the labels.
                GetComponent<FollowTransformUI>().SetFollowTarget(TargetBattleObject.GetHudDummy().gameObject, hudHeightSpace);
            }
        }

        public void OnHandleStateStartStageProcess(bool isActive)
        {

        }

        public void OnHandleStatePlayerTurnReady(bool isActive)
        {

        }

        public void OnHandleStateAutoBattleMode(bool isAuto)
        {
            // Auto mode suppresses the mark without clearing m_isActiveTargetMark. Turning auto
            // off therefore shows the mark again if the target is still selectable.
            m_isAutoMode = isAuto;
            RefreshTargetMark();
        }

        public void OnHandleStateTurnProcess(bool isActive)
        {

        }

        public void OnHandleStateSummonProcess(bool isActive)
        {
            // Like auto mode, a summon only hides the mark for its duration and keeps the
            // selection state for afterwards.
            m_isSummonState = isActive;
            RefreshTargetMark();
        }

        public void OnHandleStateEndStage()
        {

        }

        public void OnHandleBattleResurrection()
        {

        }

        private void OnEventTargetEnable()
        {
            SetActive(true);
        }

        private void OnEvnetTargetDisable()
        {
            SetActive(false);
        }

        /// <summary>
        /// Death hides the HUD the same way a disable does; in this class only the target's enable
        /// event shows it again.
        /// </summary>
        private void OnEventTargetStartDeath()
        {
            SetActive(false);
        }

        private void OnEventAddBuff(int buffHandle, BuffID buffID, int buffLevel, bool isPermanent, int remainTime)
        {
            AddBuffLabel(buffID);
        }

        private void OnEventBuffExecute(BuffID buffID)
        {
            AddBuffLabel(buffID);
        }

        private void OnEventDamage(int damage)
        {
            // Damage labels spawn 0.3 units above the hud dummy. For example, a dummy at (0, 2, 0)
            // puts the label at (0, 2.3, 0).
            Vector3 worldPosition = TargetBattleObject.GetHudDummy().transform.position + (Vector3.up * hudHeightSpace);
            m_battleLabelContainerUI.AddDamageLabel(damage, worldPosition);
        }

        private void OnEventRecovery(int amount, bool isVamp)
        {
            Vector3 worldPosition = TargetBattleObject.GetHudDummy().transform.position + (Vector3.up * hudHeightSpace);
            m_battleLabelContainerUI.AddRecoveryLabel(amount, isVamp, worldPosition);
        }

        private void OnEventBattleProcess(BattleProcessorEvent ev, int param)
        {
            Vector3 worldPosition = TargetBattleObject.GetHudDummy().transform.position + (Vector3.up * hudHeightSpace);
            m_battleLabelContainerUI.AddBattleEventLabel(ev, worldPosition);
        }

        private void OnEventSkillCasting(SkillID skillId, ElementalType elementalType)
        {
            // Unlike the other labels, the casting label is given this UI's own transform instead
            // of a computed world position.
            m_battleLabelContainerUI.AddSkillCastingLabel(skillId, elementalType, transform);
        }

        /// <summary>
        /// Both visibility and correlation type are stored, so the latest event decides the sprite
        /// even while summon or auto mode suppresses the mark.
        /// </summary>
        private void OnEventSelectableStateForSkillTarget(bool isShow, CorrelationType type)
        {
            m_isActiveTargetMark = isShow;
            m_targetMarkCorrelationType = type;
            RefreshTargetMark();
        }

        private void OnEventTargetRemoveObject()
        {
            // The target is being removed, so this UI destroys itself instead of waiting to be
            // closed.
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_battleLabelContainerUI.CloseUI();

            // Unsubscribing needs the target, so it runs before the property is cleared. The null
            // check covers a close when SetupUI never ran.
            if (TargetBattleObject != null)
            {
                SetChainToTargetBattleObject(false);
                TargetBattleObject = null;
            }
        }

        /// <summary>
        /// Adds or removes the same eleven handlers on the target and its Status. Both branches
        /// must list identical events so that closing leaves no handler behind.
        /// </summary>
        private void SetChainToTargetBattleObject(bool isChain)
        {
            if (isChain)
            {
                TargetBattleObject.OnEventEnabled += OnEventTargetEnable;
                TargetBattleObject.OnEventDisabled += OnEvnetTargetDisable;
                TargetBattleObject.OnEventStartDeath += OnEventTargetStartDeath;
                TargetBattleObject.OnEventDamage += OnEventDamage;
                TargetBattleObject.OnEventRecovery += OnEventRecovery;
                TargetBattleObject.OnEventBattleProcess += OnEventBattleProcess;
                TargetBattleObject.OnEventSkillCasting += OnEventSkillCasting;
                TargetBattleObject.OnEventSetSelectableStateForSkillTarget += OnEventSelectableStateForSkillTarget;
                TargetBattleObject.OnEventRemoveObject += OnEventTargetRemoveObject;
                TargetBattleObject.Status.OnActionAddBuff += OnEventAddBuff;
                TargetBattleObject.Status.OnActionEventBuffExecute += OnEventBuffExecute;
            }
            else
            {
                TargetBattleObject.OnEventEnabled -= OnEventTargetEnable;
                TargetBattleObject.OnEventDisabled -= OnEvnetTargetDisable;
                TargetBattleObject.OnEventStartDeath -= OnEventTargetStartDeath;
                TargetBattleObject.OnEventDamage -= OnEventDamage;
                TargetBattleObject.OnEventRecovery -= OnEventRecovery;
                TargetBattleObject.OnEventBattleProcess -= OnEventBattleProcess;
                TargetBattleObject.OnEventSkillCasting -= OnEventSkillCasting;
                TargetBattleObject.OnEventSetSelectableStateForSkillTarget -= OnEventSelectableStateForSkillTarget;
                TargetBattleObject.OnEventRemoveObject -= OnEventTargetRemoveObject;
                TargetBattleObject.Status.OnActionAddBuff -= OnEventAddBuff;
                TargetBattleObject.Status.OnActionEventBuffExecute -= OnEventBuffExecute;
            }
        }

        private void RefreshTargetMark()
        {
            // The mark shows only when the target is selectable and neither summon nor auto mode
            // is on. For example, a target that is selectable during a summon gives false and
            // stays hidden.
            bool isShowMark = m_isActiveTargetMark && !m_isSummonState && !m_isAutoMode;

            m_targetMark.gameObject.SetActive(isShowMark);
            // The sprite is looked up only when the mark is shown, so a hidden mark keeps whatever
            // sprite it last had.
            if (isShowMark)
            {
                // 하이라이트 마크 상성에 따른 아이콘 설정
                m_targetMark.sprite = Singleton<GameData>.Instance.GetElementalCorrelationIcon(m_targetMarkCorrelationType);
            }
        }

        // 버프 아이콘 추가 : 샘플 UI
        private void AddBuffLabel(BuffID buffId)
        {
            // Both the add-buff action and the buff-execute event come here, so a buff gets a
            // label when applied and again whenever it executes.
            Vector3 worldPosition = TargetBattleObject.GetHudDummy().transform.position + (Vector3.up * hudHeightSpace);
            m_battleLabelContainerUI.AddBuffLabel(buffId, worldPosition);
        }
    }
}
