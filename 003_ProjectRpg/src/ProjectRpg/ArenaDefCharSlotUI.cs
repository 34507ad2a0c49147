/*
 * Inventory slot in the arena defence character list. SetUpArenaDefCharInfo fills the base card,
 * tooltip, selection mark and leader skill icon from a GameCharacterInfo and keeps its uid, and
 * OnSelectSlot reports that uid through OnActionSelectSlot. The leader skill icon is tinted by
 * whether the skill type suits the arena's world type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaDefCharSlotUI : CharacterBaseSlotUI
    {
        [SerializeField] private Image m_leaderIcon;        //캐릭터 리더 뱃지 이미지 
        [SerializeField] private Image m_selctIcon;  //선택 이미지 
        [SerializeField] private RawImage m_leaderSkillIcon;

        private long m_uId = 0L;

        public event Action<long> OnActionSelectSlot;

        public override void Initialize()
        {
            base.Initialize();

            // Initialize resets the slot, so a new slot shows no leader badge, selection mark or
            // skill icon.
            ResetUI();
        }

        public override void ResetUI()
        {
            base.ResetUI();

            m_leaderIcon.gameObject.SetActive(false);
            m_selctIcon.gameObject.SetActive(false);
            m_leaderSkillIcon.gameObject.SetActive(false);
        }
        
        //아레나 방어덱 UI 내용을 셋팅한다.
        public void SetUpArenaDefCharInfo(GameCharacterInfo characterInfo, bool isSelect)
        {
            if(characterInfo == null)
            {
                // A null character clears the tooltip and all handlers, then returns without
                // touching the card.
                TooltipUtil.SetTooltip(this.gameObject, null);
                OnActionSelectSlot = null;
                return;
            }

            SetCharacterInfo(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken);
            m_selctIcon.gameObject.SetActive(isSelect);
            m_uId = characterInfo.UID;
            // The leader skill is judged against the world type of the arena dungeon.
            SetLeaderSkill(characterInfo, DungeonID.DungeonArena);

            TooltipUtil.SetTooltip(this.gameObject, characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, characterInfo.GetCharacterEquipmentDatas());           
            // Handlers are cleared after every setup, and ArenaDefenceCharListUI.SetItemData
            // subscribes right after this call, so a reused slot does not collect one more handler
            // each time it is bound.
            OnActionSelectSlot = null;
        }

        /// <summary> 선택 여부 </summary>
        public void Select(bool isSelect)
        {
            m_selctIcon.gameObject.SetActive(isSelect);
        }

        /// <summary> 선택버튼 클릭시 호출됨 </summary>
        public void OnSelectSlot()
        {
            if (OnActionSelectSlot != null)
                OnActionSelectSlot(m_uId);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            OnActionSelectSlot = null;
        }

        //리더 스킬 세팅
        private void SetLeaderSkill(GameCharacterInfo characterInfo, DungeonID dungeonId)
        {
            // The icon is hidden and reset to the enabled color first, so a slot reused for a
            // character without a leader skill keeps no old icon.
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.EnableColor;

            if (characterInfo == null || characterInfo.CharacterData == null)
                return;

            SkillData leaderSkill = characterInfo.GetLeaderSkill();

            if (leaderSkill == null)
                return;

            m_leaderSkillIcon.gameObject.SetActive(true);
            SkillResourceData skillResourceData = GameData.Instance.GetSkillResourceData(leaderSkill.Id);
            ModelData modelData = GameData.Instance.GetModelData(characterInfo.CharacterData.ModelDataID);
            // Without model data the icon is fetched for ElementalType.None.
            ElementalType eType = modelData == null ? ElementalType.None : modelData.Elemental;
            m_leaderSkillIcon.texture = GameData.Instance.GetSkillIcon(skillResourceData, eType);
            WorldType worldType = GameData.Instance.GetWorldType(dungeonId);
            // A mismatch keeps the icon visible but shows it in the disabled color.
            bool isMatch = GameLogic.CharacterAttributeCalculator.IsMatchLeaderSkillType(leaderSkill.LeaderSkillType, worldType);

            if (isMatch)
                m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.EnableColor;
            else
                m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.DisableColor;
        }
    }
}
