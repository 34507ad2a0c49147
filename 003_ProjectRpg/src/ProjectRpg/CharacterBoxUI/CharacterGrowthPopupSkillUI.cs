/*
 * Fills a row of skill slots from a character's skills and marks those in a level-up set. Leader
 * skills are held back and placed in the last slot only when that slot is still empty after the
 * other skills are laid out. Unused slots are reset and their tooltips cleared, here and on close.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace ProjectRpg.CharacterBoxUI {
    public class CharacterGrowthPopupSkillUI : BaseUI {
        [SerializeField] private CharacterSkillSlotUI[] m_skillSlotUIs;


        #region .. Public - BaseUI Override
        public override void Initialize() {
            base.Initialize();

            foreach (var ui in m_skillSlotUIs) {
                ui.Initialize();
            }
        }
        #endregion


        #region .. Public
        public void SetupUI(GameCharacterInfo characterInfo, HashSet<SkillID> levelUpSkillSet) {
            CharacterSkillInfo leaderSkillInfo = null;

            int skillSlotIndex = 0;
            // Walks every skill index in order, skipping empty entries. Non-leader skills beyond
            // the slot count are dropped, and if several leader skills exist only the last one
            // found is kept.
            for (int i = 0; i < (int)CharacterSkillIndex.MAX; ++i) {
                var skillInfo = characterInfo.GetSkillInfo(i);
                if (skillInfo == null) { continue; }

                var skillData = Singleton<GameData>.Instance.GetSkillData(skillInfo.SkillID);
                if(skillData.SkillType == SkillType.LeaderSkill) {
                    leaderSkillInfo = skillInfo;
                } else if (skillSlotIndex < m_skillSlotUIs.Length) {
                    m_skillSlotUIs[skillSlotIndex].SetSkillInfo(skillInfo.Index, skillInfo.SkillID, skillInfo.Level, characterInfo.ModelData.Elemental);
                    // A slot is marked selected when its skill is in levelUpSkillSet, which must
                    // be non-null.
                    m_skillSlotUIs[skillSlotIndex].Select(levelUpSkillSet.Contains(skillInfo.SkillID));
                    TooltipUtil.SetTooltip(m_skillSlotUIs[skillSlotIndex].gameObject, skillInfo.SkillID);
                    skillSlotIndex++;
                }
            }

            // reset remained skill ui
            for (; skillSlotIndex < m_skillSlotUIs.Length; ++skillSlotIndex) {
                m_skillSlotUIs[skillSlotIndex].ResetUI();
                TooltipUtil.SetTooltip(m_skillSlotUIs[skillSlotIndex].gameObject, SkillID.None);
            }

            // 리더스킬 강제 넣기
            var leaderSkillSlotUI = m_skillSlotUIs[m_skillSlotUIs.Length - 1];
            if(leaderSkillInfo != null && leaderSkillSlotUI.SkillID == SkillID.None) {
                leaderSkillSlotUI.SetSkillInfo(leaderSkillInfo.Index, leaderSkillInfo.SkillID, leaderSkillInfo.Level, characterInfo.ModelData.Elemental);
                leaderSkillSlotUI.Select(false);
                TooltipUtil.SetTooltip(leaderSkillSlotUI.gameObject, leaderSkillInfo.SkillID);
            }
        }
        #endregion


        #region .. Private
        protected override void OnWillBeClosed() {
            base.OnWillBeClosed();

            foreach (var ui in m_skillSlotUIs) {
                ui.CloseUI();
                TooltipUtil.SetTooltip(ui.gameObject, SkillID.None);
            }
        }
        #endregion
    }
}
