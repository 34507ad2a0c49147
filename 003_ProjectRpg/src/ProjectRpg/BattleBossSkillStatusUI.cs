/*
 * Fills the battle skill-slot widgets for one boss and up to two other enemies, and shows a
 * press-and-hold tooltip for them. SetupUI must run first: it stores the object manager and the
 * boss handle, reads the boss element from character and model data, and clears every slot. Each
 * SetSkillStatus call then sends entries whose handle matches the boss to the boss row and passes
 * the rest, in order, to the two enemy rows. In every row, skills are written from slot 0 upward
 * and any leftover slots are cleared. Pointer events from the slots, wired in OnChainActions,
 * drive the boss tooltip and one shared enemy tooltip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using System.Collections.Generic;

namespace ProjectRpg
{

    public class BattleBossSkillStatusUI : BaseUI
    {
        /// <summary>
        /// Container whose HorizontalLayoutGroup child alignment decides the boss slot fill order
        /// and the IsExistRightSideSkillSlot result; the alignment is read again on every call,
        /// never cached.
        /// </summary>
        [SerializeField]
        private Transform m_bossActiveContainer;
        [SerializeField]
        private BattleSkillTooltip m_bossSkillTooltip;
        /// <summary>
        /// Boss slots; their count caps how many boss active and passive skills are shown, and
        /// entries past the last slot are dropped.
        /// </summary>
        [SerializeField]
        private BattleSkillSlotUI[] m_bossSkillSlotUIs;


        /// <summary>
        /// One tooltip shared by both enemy rows, so pressing a slot in either row replaces
        /// whatever data it held.
        /// </summary>
        [SerializeField]
        private BattleSkillTooltip m_enemySkillTooltip;
        /// <summary>
        /// Slots for the first non-boss entry passed to SetSkillStatus; m_enemy2_skillSlotUIs take
        /// the second.
        /// </summary>
        [SerializeField]
        private BattleSkillSlotUI[] m_enemy1_skillSlotUIs;
        [SerializeField]
        private BattleSkillSlotUI[] m_enemy2_skillSlotUIs;


        private BattleObjectManager m_battleObjectManager;
        /// <summary>
        /// Handle of the boss object, compared against each EnemySkillInfo.Handle to decide which
        /// entries go to the boss row.
        /// </summary>
        private int m_bossHandle;
        /// <summary>
        /// Element passed to every boss slot; enemy rows instead take the element from their own
        /// battle object.
        /// </summary>
        private ElementalType m_bossElementalType;

        /// <summary>
        /// Runs Initialize on every slot before the tooltips; the tooltips are null-checked, so
        /// either may be left unassigned, while the slot arrays are iterated without a check and
        /// must be assigned.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            foreach(var slotUI in m_bossSkillSlotUIs)
            {
                slotUI.Initialize();
            }

            foreach (var slotUI in m_enemy1_skillSlotUIs)
            {
                slotUI.Initialize();
            }

            foreach (var slotUI in m_enemy2_skillSlotUIs)
            {
                slotUI.Initialize();
            }

            // Tooltips start hidden until a slot is pressed.
            if (m_bossSkillTooltip != null)
            {
                m_bossSkillTooltip.Initialize();
                m_bossSkillTooltip.HideTooltip();
            }


            if (m_enemySkillTooltip != null)
            {
                m_enemySkillTooltip.Initialize();
                m_enemySkillTooltip.HideTooltip();
            }
        }

        /// <summary>
        /// Must be called before SetSkillStatus, because SetEnemySkillSlotUIs looks enemies up
        /// through the stored manager.
        /// </summary>
        public void SetupUI(BattleObjectManager battleObjectManager, BattleObjectComponent battleObjectComponent)
        {
            m_battleObjectManager = battleObjectManager;

            // Stored before the data lookups, so the handle is updated even when a lookup fails
            // and the method returns early.
            m_bossHandle = battleObjectComponent.Handle;

            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(battleObjectComponent.CharacterID);
            if (characterData == null)
            {
                DalnoTix.LogError(
                    "failed BattleBossSkillStatusUI setup : not found character data : " + battleObjectComponent.CharacterID, true);
                return;
            }

            ModelData modelData = Singleton<GameData>.Instance.GetModelData(characterData.ModelDataID);
            // On a missing model the method returns quietly, keeping the previous element type and
            // not clearing the slots.
            if (modelData == null)
            {
                return;
            }

            m_bossElementalType = modelData.Elemental;

            // Clears all three rows so slots from an earlier battle stay empty until
            // SetSkillStatus fills them.
            foreach(var slotUI in m_bossSkillSlotUIs)
            {
                slotUI.ResetUI();
            }

            foreach (var slotUI in m_enemy1_skillSlotUIs)
            {
                slotUI.ResetUI();
            }


            foreach (var slotUI in m_enemy2_skillSlotUIs)
            {
                slotUI.ResetUI();
            }
        }

        /// <summary>
        /// Splits one status update by owner. Every entry whose handle equals the boss handle goes
        /// to SetBossSkillStatus, and a second such entry would overwrite the first; the rest keep
        /// their order. Example: handles [7, boss, 9, 11] send the boss entry to its row, 7 to
        /// enemy row 1 and 9 to row 2, and 11 is not shown. An empty array leaves the boss row
        /// untouched but clears both enemy rows.
        /// </summary>
        public void SetSkillStatus(EnemySkillInfo[] enemySkillInfos)
        {
            List<EnemySkillInfo> enemySkillInfoList = new List<EnemySkillInfo>();
            foreach(var enemySkillInfo in enemySkillInfos)
            {
                if(m_bossHandle == enemySkillInfo.Handle)
                {
                    SetBossSkillStatus(enemySkillInfo);
                    continue;
                }
                enemySkillInfoList.Add(enemySkillInfo);
            }
            SetEnemySkillStatus(enemySkillInfoList);
        }

        /// <summary>
        /// Returns true when any of the three rows holds a slot with a valid skill and the boss
        /// container is aligned UpperRight; the alignment check uses the boss container for the
        /// enemy rows too. Returns false when no slot is filled, the container has no
        /// HorizontalLayoutGroup, or its alignment is anything else.
        /// </summary>
        public bool IsExistRightSideSkillSlot() 
        { 
            foreach(var slotUI in m_bossSkillSlotUIs)
            {
                if (SkillID.Invalid != slotUI.SkillID)
                {
                    var horizontalGrouop = this.m_bossActiveContainer.GetComponent<HorizontalLayoutGroup>();
                    if(null != horizontalGrouop && TextAnchor.UpperRight == horizontalGrouop.childAlignment)
                    {
                        return true;
                    }
                    // The first filled slot decides for this row, since the alignment would be the
                    // same for later slots.
                    break;
                }
            }

            foreach (var slotUI in this.m_enemy1_skillSlotUIs)
            {
                if (SkillID.Invalid != slotUI.SkillID)
                {
                    var horizontalGrouop = this.m_bossActiveContainer.GetComponent<HorizontalLayoutGroup>();
                    if (null != horizontalGrouop && TextAnchor.UpperRight == horizontalGrouop.childAlignment)
                    {
                        return true;
                    }
                    break;
                }
            }


            foreach (var slotUI in this.m_enemy2_skillSlotUIs)
            {
                if (SkillID.Invalid != slotUI.SkillID)
                {
                    var horizontalGrouop = this.m_bossActiveContainer.GetComponent<HorizontalLayoutGroup>();
                    if (null != horizontalGrouop && TextAnchor.UpperRight == horizontalGrouop.childAlignment)
                    {
                        return true;
                    }
                    break;
                }
            }
            return false; 
        }


        /// <summary>
        /// Boss slots drive the boss tooltip, and both enemy rows share the enemy tooltip handlers.
        /// OnUnchainActions removes exactly the same pairs, so any handler added here must be
        /// removed there too.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            foreach (var slotUI in m_bossSkillSlotUIs)
            {
                slotUI.OnEventPointerDown += OnShowBossTooltipbyEvent;
                slotUI.OnEventPointerUp += OnHideBossTooltipbyEvent;
            }

            foreach (var slotUI in m_enemy1_skillSlotUIs)
            {
                slotUI.OnEventPointerDown += OnShowEnemyTooltipbyEvent;
                slotUI.OnEventPointerUp += OnHideEnemyTooltipbyEvent;
            }


            foreach (var slotUI in m_enemy2_skillSlotUIs)
            {
                slotUI.OnEventPointerDown += OnShowEnemyTooltipbyEvent;
                slotUI.OnEventPointerUp += OnHideEnemyTooltipbyEvent;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            foreach (var slotUI in m_bossSkillSlotUIs)
            {
                slotUI.OnEventPointerDown -= OnShowBossTooltipbyEvent;
                slotUI.OnEventPointerUp -= OnHideBossTooltipbyEvent;
            }

            foreach (var slotUI in m_enemy1_skillSlotUIs)
            {
                slotUI.OnEventPointerDown -= OnShowEnemyTooltipbyEvent;
                slotUI.OnEventPointerUp -= OnHideEnemyTooltipbyEvent;
            }


            foreach (var slotUI in m_enemy2_skillSlotUIs)
            {
                slotUI.OnEventPointerDown -= OnShowEnemyTooltipbyEvent;
                slotUI.OnEventPointerUp -= OnHideEnemyTooltipbyEvent;
            }
        }

        /// <summary>
        /// Closes every slot and drops the manager reference, so SetupUI has to run again before
        /// enemy rows can be filled.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            foreach (var slotUI in m_bossSkillSlotUIs)
            {
                slotUI.CloseUI();
            }

            foreach (var slotUI in m_enemy1_skillSlotUIs)
            {
                slotUI.CloseUI();
            }

            foreach (var slotUI in m_enemy2_skillSlotUIs)
            {
                slotUI.CloseUI();
            }

            m_battleObjectManager = null;
        }


        /// <summary>
        /// Pointer-down on a boss slot: loads the pressed skill and its cool time into the boss
        /// tooltip, then shows it for this UI object.
        /// </summary>
        private void OnShowBossTooltipbyEvent(int index, SkillID skillID, int coolTime, bool isSelectable)
        {
            if (m_bossSkillTooltip == null)
            {
                return;
            }
        
            m_bossSkillTooltip.SetData(skillID, coolTime);
            m_bossSkillTooltip.ShowTooltip(this.gameObject, false);
        }
        
        /// <summary>
        /// Pointer-up calls ShowTooltip again, this time with true, rather than HideTooltip; that
        /// boolean is the only difference from the pointer-down call.
        /// </summary>
        private void OnHideBossTooltipbyEvent(int index, bool isSelectable)
        {
            if (m_bossSkillTooltip == null)
            {
                return;
            }

            m_bossSkillTooltip.ShowTooltip(this.gameObject, true);
        }

        /// <summary>
        /// Same as the boss handler, but for the shared enemy tooltip.
        /// </summary>
        private void OnShowEnemyTooltipbyEvent(int index, SkillID skillID, int coolTime, bool isSelectable)
        {
            if (m_enemySkillTooltip == null)
            {
                return;
            }

            m_enemySkillTooltip.SetData(skillID, coolTime);
            m_enemySkillTooltip.ShowTooltip(this.gameObject, false);
        }

        private void OnHideEnemyTooltipbyEvent(int index, bool isSelectable)
        {
            if (m_enemySkillTooltip == null)
            {
                return;
            }

            m_enemySkillTooltip.ShowTooltip(this.gameObject, true);
        }

        /// <summary>
        /// Fills boss slots from slot 0. With an UpperLeft container, the passive list and then the
        /// active list are walked backwards; with any other alignment, or no layout group, actives
        /// then passives are walked forwards. A skill with no SkillData is skipped without using a
        /// slot. Example with 4 slots, actives [A, B] and passive [P]: UpperLeft gives P, B, A and
        /// clears slot 3; otherwise it gives A, B, P and clears slot 3.
        /// </summary>
        private void SetBossSkillStatus(EnemySkillInfo skillInfo)
        {
            // With no boss slots there is nothing to fill or clear.
            if (m_bossSkillSlotUIs.Length == 0)
            {
                return;
            }

            int slot = 0;

            var bHorizontalGrouop = this.m_bossActiveContainer.GetComponent<HorizontalLayoutGroup>();
            //좌측 정렬이라면,
            if (null != bHorizontalGrouop && TextAnchor.UpperLeft == bHorizontalGrouop.childAlignment)
            {
                if (0 < skillInfo.PassiveSkillIDList.Length)
                {
                    for (int iIndex = skillInfo.PassiveSkillIDList.Length - 1; iIndex >= 0; iIndex--)
                    {
                        var passiveSkillID = skillInfo.PassiveSkillIDList[iIndex];
                        // Once every slot is used, the rest of this list is dropped, and the
                        // active loop below stops at once as well.
                        if (slot >= m_bossSkillSlotUIs.Length)
                        {
                            break;
                        }

                        // A false result means the skill had no SkillData; the slot index stays
                        // put, so the next skill takes this slot.
                        if (false == SetPassiveSkillSlotUI(m_bossSkillSlotUIs[slot], slot, passiveSkillID, m_bossElementalType))
                        {
                            continue;
                        }

                        slot++;
                    }
                }

                if (0 < skillInfo.EnemySkillStatusList.Length)
                {
                    for (int iIndex = skillInfo.EnemySkillStatusList.Length - 1; iIndex >= 0; iIndex--)
                    {
                        var enemySkillStatus = skillInfo.EnemySkillStatusList[iIndex];
                        if (slot >= m_bossSkillSlotUIs.Length)
                        {
                            break;
                        }

                        if (false == SetBossSkillSlotUI(m_bossSkillSlotUIs[slot], slot, enemySkillStatus, m_bossElementalType))
                        {
                            continue;
                        }

                        slot++;
                    }
                }
            }
            else
            {
                foreach (EnemySkillStatus enemySkillStatus in skillInfo.EnemySkillStatusList)
                {
                    if (slot >= m_bossSkillSlotUIs.Length)
                    {
                        break;
                    }

                    if (false == SetBossSkillSlotUI(m_bossSkillSlotUIs[slot], slot, enemySkillStatus, m_bossElementalType))
                    {
                        continue;
                    }

                    slot++;
                }

                foreach (var passiveSkillID in skillInfo.PassiveSkillIDList)
                {
                    if (slot >= m_bossSkillSlotUIs.Length)
                    {
                        break;
                    }

                    if (false == SetPassiveSkillSlotUI(m_bossSkillSlotUIs[slot], slot, passiveSkillID, m_bossElementalType))
                    {
                        continue;
                    }

                    slot++;
                }
            }

            // Clears every slot after the last one filled, hiding the boss tooltip if it shows the
            // skill that slot held.
            for (; slot < m_bossSkillSlotUIs.Length; ++slot)
            {
                ResetBossSkillSlotUI(m_bossSkillSlotUIs[slot]);
            }
        }

        /// <summary>
        /// Only the first two non-boss entries are shown; a missing entry becomes null, which
        /// clears that row.
        /// </summary>
        private void SetEnemySkillStatus(List<EnemySkillInfo> enemySkillInfoList)
        {
            EnemySkillInfo skillInfo_1 = enemySkillInfoList.Count <= 0 ? null : enemySkillInfoList[0];
            EnemySkillInfo skillInfo_2 = enemySkillInfoList.Count <= 1 ? null : enemySkillInfoList[1];

            SetEnemySkillSlotUIs(skillInfo_1, m_enemy1_skillSlotUIs);
            SetEnemySkillSlotUIs(skillInfo_2, m_enemy2_skillSlotUIs);
        }

        /// <summary>
        /// Writes active skills and then passives from slot 0, using the element of the enemy's
        /// battle object, then clears the rest. If the info is null, or the manager finds no object
        /// for its handle, no skill is written and every slot is cleared. Example: with 3 slots,
        /// one active skill and one passive give slot 0 the active, slot 1 the passive, and slot 2
        /// is cleared.
        /// </summary>
        private void SetEnemySkillSlotUIs(EnemySkillInfo enemySkillInfo, BattleSkillSlotUI[] skillSlotUIs)
        {
            int slot = 0;
            // Uses the manager stored by SetupUI whenever the info is non-null.
            BattleObjectComponent battleObjectComponent = enemySkillInfo != null ? m_battleObjectManager.GetBattleObjectComponent(enemySkillInfo.Handle) : null;
            if (battleObjectComponent != null)
            {
                foreach (EnemySkillStatus skillStatus in enemySkillInfo.EnemySkillStatusList)
                {
                    if (slot >= skillSlotUIs.Length)
                    {
                        break;
                    }

                    if (false == SetBossSkillSlotUI(skillSlotUIs[slot], slot, skillStatus, battleObjectComponent.Elemental))
                    {
                        continue;
                    }

                    slot++;
                }

                foreach (var passiveSkillID in enemySkillInfo.PassiveSkillIDList)
                {
                    if (slot >= skillSlotUIs.Length)
                    {
                        break;
                    }

                    if (false == SetPassiveSkillSlotUI(skillSlotUIs[slot], slot, passiveSkillID, battleObjectComponent.Elemental))
                    {
                        continue;
                    }

                    slot++;
                }
            }

            for (; slot < skillSlotUIs.Length; ++slot)
            {
                ResetEnemySkillSlotUI(skillSlotUIs[slot]);
            }
        }

        /// <summary>
        /// Shared by the boss and enemy rows; returns false without touching the slot when the
        /// skill ID has no SkillData, so callers keep the same slot index.
        /// </summary>
        private bool SetBossSkillSlotUI(BattleSkillSlotUI slotUI, int slot, EnemySkillStatus enemySkillStatus, ElementalType emementalType)
        {
            SkillData skillData = Singleton<GameData>.Instance.GetSkillData(enemySkillStatus.SkillId);
            if (skillData == null)
            {
                return false;
            }
            slotUI.SetBossSkill(slot, skillData, enemySkillStatus, emementalType);
            return true;
        }

        /// <summary>
        /// Only checks that the passive has SkillData; the slot receives the ID, not the data.
        /// </summary>
        private bool SetPassiveSkillSlotUI(BattleSkillSlotUI slotUI, int slot, SkillID passiveSkillID, ElementalType emementalType)
        {
            SkillData skillData = Singleton<GameData>.Instance.GetSkillData(passiveSkillID);
            if (skillData == null)
            {
                return false;
            }

            slotUI.SetPassiveSkill(slot, passiveSkillID, emementalType);
            return true;
        }

        /// <summary>
        /// The tooltip is compared with the slot's skill before ResetUI runs, so a tooltip showing
        /// the skill that leaves the slot is hidden.
        /// </summary>
        private void ResetBossSkillSlotUI(BattleSkillSlotUI slotUI)
        {
            if (m_bossSkillTooltip != null && m_bossSkillTooltip.SkillID == slotUI.SkillID)
            {
                this.m_bossSkillTooltip.HideTooltip();
            }
            
            ResetSkillSlotUI(slotUI);
        }

        private void ResetEnemySkillSlotUI(BattleSkillSlotUI slotUI)
        {
            if (m_enemySkillTooltip != null && m_enemySkillTooltip.SkillID == slotUI.SkillID)
            {
                this.m_enemySkillTooltip.HideTooltip();
            }

            ResetSkillSlotUI(slotUI);
        }

        void ResetSkillSlotUI(BattleSkillSlotUI slotUI)
        {
            slotUI.ResetUI();
        }
    }
}
