/*
 * Screen-space boss panel with HP and attack-point bars, a buff row, skill status and, in guild
 * dungeons, a running damage total. SetupUI stores the target, passes it to the skill status UI,
 * and subscribes the bar, buff, visibility and damage handlers to the target, its Attribute and
 * its Status. It then hides the panel until the target's enable event or the end of the
 * stage-start process shows it. The buff methods only forward to m_buffContainerUI. OnWillBeClosed
 * closes the child UIs and unsubscribes before dropping the target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

namespace ProjectRpg
{
    public class BossScreenHudUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField] private Image m_hpBar;
        [SerializeField] private Image m_attackPointBar;
        [SerializeField] private BuffContainerUI m_buffContainerUI;
        [SerializeField] private BattleBossSkillStatusUI m_skillStatusUI;
        [SerializeField] private GuildBossHudDamageUI m_guildBossHudDamageUI;

        private readonly WeakReference<BattleObjectComponent> m_weakTargetBattleObject = new WeakReference<BattleObjectComponent>(null);
        /// <summary>
        /// Returns -1 to mean no target is held; OnEventBossTotalDamage compares this value against
        /// incoming boss handles.
        /// </summary>
        public int Handle
        {
            get
            {
                if (null == TargetBattleObject)
                {
                    return -1;
                }

                return TargetBattleObject.Handle;
            }
        }
        private BattleObjectComponent TargetBattleObject
        {
            get { return m_weakTargetBattleObject.Target; }
            set { m_weakTargetBattleObject.Target = value; }
        }

        public override void Initialize()
        {
            base.Initialize();

            // 연출 UI 보다 하단에 위치시킨다.
            if (!m_isPreloadUI)
            {
                // Skipped for preloaded UI. This panel takes the mini chat's index and the chat
                // moves one step after it, which makes the chat a later sibling that Unity UI
                // draws on top. For example, with the chat at 5, this panel becomes 5 and the chat
                // becomes 6.
                BattleMiniChattingUI battleMiniChattingUI = UIManager.Instance.GetOpenedUI<BattleMiniChattingUI>(UILayer.RuntimeLayer, true);
                if (battleMiniChattingUI != null)
                {
                    int miniChattingUiIndex = battleMiniChattingUI.transform.GetSiblingIndex();
                    transform.SetSiblingIndex(miniChattingUiIndex);
                    battleMiniChattingUI.transform.SetSiblingIndex(miniChattingUiIndex + 1);
                }
            }
            
            m_buffContainerUI.Initialize();
            m_skillStatusUI.Initialize();
            m_guildBossHudDamageUI.Initialize();
        }

        public void SetupUI(BattleObjectManager battleObjectManager, BattleObjectComponent targetBattleObject)
        {
            TargetBattleObject = targetBattleObject;
            m_skillStatusUI.SetupUI(battleObjectManager, targetBattleObject);

            SetChainToTargetBattleObject(true);

            // Starts hidden; OnEventTargetEnable or OnHandleStateStartStageProcess(false) makes it
            // visible.
            SetActive(false);
        }

        /// <summary>
        /// Fill is hp / maxHp clamped to 0..1. So 750 of 1000 gives 0.75, an overheal of 1200 gives
        /// 1, and a maxHp of 0 or less gives an empty bar.
        /// </summary>
        public void SetHpBar(int hp, int maxHp)
        {
            float hpRate = maxHp > 0 ? (float)hp / maxHp : 0;
            m_hpBar.fillAmount = Mathf.Clamp01(hpRate);
        }

        /// <summary>
        /// Same rule as SetHpBar: 30 of 120 fills a quarter of the bar.
        /// </summary>
        public void SetAttackPointBar(int attackPoint, int maxAttackPoint)
        {
            float attackPointRate = maxAttackPoint > 0 ? (float)attackPoint / maxAttackPoint : 0;
            m_attackPointBar.fillAmount = Mathf.Clamp01(attackPointRate);
        }

        /// <summary>
        /// Subscribed directly to Status.OnActionAddBuff; the container drops permanent buffs.
        /// </summary>
        public void AddBuff(int buffHandle, BuffID buffID, int buffLevel, bool isPermanent, int remainTime)
        {
            m_buffContainerUI.AddBuff(buffHandle, buffID, buffLevel, isPermanent, remainTime);
        }

        public void RemoveBuff(int buffHandle)
        {
            m_buffContainerUI.RemoveBuff(buffHandle);
        }

        public void RefreshBuff(int buffHandle, int remainTime)
        {
            m_buffContainerUI.RefreshBuff(buffHandle, remainTime);
        }

        public void SetSkillStatus(EnemySkillInfo[] enemySkillInfos)
        {
            m_skillStatusUI.SetSkillStatus(enemySkillInfos);
        }

        public bool IsExistRightSideSkillSlot()
        {
            return m_skillStatusUI.IsExistRightSideSkillSlot();
        }

        /// <summary>
        /// Hidden while the stage-start process runs and shown when it ends.
        /// </summary>
        public void OnHandleStateStartStageProcess(bool isActive)
        {
            SetActive(!isActive);
        }

        public void OnHandleStatePlayerTurnReady(bool isActive)
        {

        }

        public void OnHandleStateAutoBattleMode(bool isAuto)
        {

        }

        public void OnHandleStateTurnProcess(bool isActive)
        {

        }

        public void OnHandleStateSummonProcess(bool isActive)
        {

        }

        public void OnHandleStateEndStage()
        {

        }

        public void OnHandleBattleResurrection()
        {

        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_buffContainerUI.CloseUI();
            m_skillStatusUI.CloseUI();

            // The target is still needed for unsubscribing, so it is cleared last.
            if (TargetBattleObject != null)
            {
                SetChainToTargetBattleObject(false);
                TargetBattleObject = null;
            }
        }

        /// <summary>
        /// Ten subscriptions across the target, its Attribute and its Status, and the removal
        /// branch must mirror them. The remove event calls DestroyUI directly.
        /// </summary>
        private void SetChainToTargetBattleObject(bool isChain)
        {
            if (isChain)
            {
                TargetBattleObject.OnEventEnabled += OnEventTargetEnable;
                TargetBattleObject.OnEventDisabled += OnEvnetTargetDisable;
                TargetBattleObject.OnEventStartDeath += OnEventTargetStartDeath;
                TargetBattleObject.OnEventBossTotalDamage += OnEventBossTotalDamage;
                TargetBattleObject.Attribute.OnActionSetHp += SetHpBar;
                TargetBattleObject.Attribute.OnActionSetAttackPoint += SetAttackPointBar;
                TargetBattleObject.Status.OnActionAddBuff += AddBuff;
                TargetBattleObject.Status.OnActionRemoveBuff += RemoveBuff;
                TargetBattleObject.Status.OnActionRefreshBuff += RefreshBuff;
                TargetBattleObject.OnEventRemoveObject += DestroyUI;
            }
            else
            {
                TargetBattleObject.OnEventEnabled -= OnEventTargetEnable;
                TargetBattleObject.OnEventDisabled -= OnEvnetTargetDisable;
                TargetBattleObject.OnEventStartDeath -= OnEventTargetStartDeath;
                TargetBattleObject.OnEventBossTotalDamage -= OnEventBossTotalDamage;
                TargetBattleObject.Attribute.OnActionSetHp -= SetHpBar;
                TargetBattleObject.Attribute.OnActionSetAttackPoint -= SetAttackPointBar;
                TargetBattleObject.Status.OnActionAddBuff -= AddBuff;
                TargetBattleObject.Status.OnActionRemoveBuff -= RemoveBuff;
                TargetBattleObject.Status.OnActionRefreshBuff -= RefreshBuff;
                TargetBattleObject.OnEventRemoveObject -= DestroyUI;
            }
        }

        private void OnEventTargetEnable()
        {
            SetActive(true);
        }

        private void OnEvnetTargetDisable()
        {
            SetActive(false);
        }

        private void OnEventTargetStartDeath()
        {
            SetActive(false);
        }

        private void OnEventBossTotalDamage(int bossHandle, int damage)
        {
            // Totals from other bosses are ignored, as is any total while the damage panel is
            // inactive, which is every world but the guild dungeon.
            if (Handle != bossHandle || !m_guildBossHudDamageUI.IsActive())
            {
                return;
            }

            m_guildBossHudDamageUI.RefreshBossTotalDamage(damage);
        }
    }
}
