/*
 * One deck slot of the battle preparation screen draws a character with its stats, a tooltip, an
 * optional leader-skill icon and a "now turn" marker. When clicked, it reports its own slot index.
 * The owning deck UI assigns the index with SetSlotIndex, fills the slot with SetCharacter and
 * clears it with ResetUI. ResetUI also runs on Initialize and on close, so a reopened slot starts
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 전투 셀렉트 캐릭터 슬롯 UI
    /// </summary>
    public class SelectBattleCharacterDeckSlotUI : CharacterBaseSlotUI
    {
        [SerializeField] private RawImage m_leaderSkillIcon;
        [SerializeField] private GameObject m_nowTurn;

        /// <summary>
        /// This stays 0 until SetSlotIndex is called, so an unassigned slot reports index 0 when
        /// clicked.
        /// </summary>
        private int m_slotIndex = 0;    // 선택한 슬롯 인덱스
        public event System.Action<int> OnActionClickItem;

        public override void Initialize()
        {
            base.Initialize();
            ResetUI();
        }

        public override void ResetUI()
        {
            base.ResetUI();
            m_leaderSkillIcon.gameObject.SetActive(false);
            SetNowTurn(false);
            // Clearing the tooltip with no character data keeps an emptied slot from showing the
            // previous character's details.
            TooltipUtil.SetTooltip(gameObject, null, 0, 0, 0, false, null);
        }

        public void SetSlotIndex(int slotIndex)
        {
            this.m_slotIndex = slotIndex;
        }

        public void SetNowTurn(bool isNowTurn)
        {
            m_nowTurn.SetActive(isNowTurn);
        }

        public void SetCharacter(GameCharacterInfo characterInfo, DungeonID dungeonId, bool isLeaderSlot)
        {
            this.SetCharacterInfo(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, false);
            // The leader-skill icon is decided after the character is drawn, using the same info
            // plus the dungeon and leader flag.
            SetLeaderSkill(characterInfo, dungeonId, isLeaderSlot);
            TooltipUtil.SetTooltip(gameObject, characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, characterInfo.GetCharacterEquipmentDatas());
        }

        public void OnClickItem()
        {
            if (OnActionClickItem != null)
                OnActionClickItem(m_slotIndex);
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            ResetUI();
        }

        private void SetLeaderSkill(GameCharacterInfo characterInfo, DungeonID dungeonId, bool isLeaderSlot)
        {
            // The icon is hidden and reset to the enabled color first, so every early return below
            // leaves no icon and no leftover dim tint.
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.EnableColor;

            if (characterInfo == null || characterInfo.CharacterData == null)
                return;

            // Only a leader slot shows a leader skill, and other slots keep the icon hidden even
            // when the character has one.
            if (!isLeaderSlot)
                return;

            SkillData skillData = characterInfo.GetLeaderSkill();
            if (skillData == null)
                return;

            m_leaderSkillIcon.gameObject.SetActive(true);
            SkillResourceData skillResource = Singleton<GameData>.Instance.GetSkillResourceData(skillData.Id);
            ModelData modelData = Singleton<GameData>.Instance.GetModelData(characterInfo.CharacterData.ModelDataID);
            // No element is used for the icon when the model data is missing.
            ElementalType elementalType = modelData == null ? ElementalType.None : modelData.Elemental;
            m_leaderSkillIcon.texture = Singleton<GameData>.Instance.GetSkillIcon(skillResource, elementalType);

            // 던전에 적합한 리더 스킬인지 체크
            WorldType currWorldType = Singleton<GameData>.Instance.GetWorldType(dungeonId);
            // Example: a leader skill whose type does not suit the dungeon's world type is still
            // shown, but tinted with DisableColor.
            bool isMatch = GameLogic.CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, currWorldType);
            Color leaderColor = isMatch ? GameConstant.LeaderSkillIconColor.EnableColor :
                GameConstant.LeaderSkillIconColor.DisableColor;

            m_leaderSkillIcon.color = leaderColor;
        }
    } // class SelectBattleCharacterDeckSlotUI
} // namespace ProjectRpg
