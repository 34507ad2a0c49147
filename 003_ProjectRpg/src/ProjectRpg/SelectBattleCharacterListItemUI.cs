/*
 * A row of the battle character list draws a character with its stats, lock icon, leader-skill
 * icon and tooltip, plus a select mark and a dim overlay. When clicked, it reports its UID.
 * Selection exists only as the select mark's active state, which both IsSelected and
 * RefreshDisableImage read, so Select must run before the overlay is refreshed. SetupUI drops
 * every click subscriber, so an owner has to subscribe again after each setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 전투 캐릭터 리스트 아이템 UI
    /// </summary>
    public class SelectBattleCharacterListItemUI : CharacterBaseSlotUI
    {
        public event System.Action<long> OnActionClickItem;

        [SerializeField] private RawImage m_leaderSkillIcon;
        [SerializeField] private Image m_selectMark;
        [SerializeField] private Image m_lockIcon;
        [SerializeField] private GameObject m_disableImage;

        private long m_uid;
        /// <summary>
        /// No separate flag is kept: the select mark's visibility is the selection state.
        /// </summary>
        public bool IsSelected
        {
            get { return m_selectMark.gameObject.activeSelf; }
        }
        public override void ResetUI()
        {
            base.ResetUI();
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_lockIcon.gameObject.SetActive(false);
            m_disableImage.SetActive(false);
        }

        public void SetupUI(GameCharacterInfo characterInfo, DungeonID dungeonId, bool isSelect, bool deckIsFull = false)
        {
            // Clearing here means a reused row never keeps handlers from an earlier owner or
            // character.
            OnActionClickItem = null;

            // A null character empties the row and leaves no click handler.
            if (characterInfo == null)
            {
                ResetUI();
                return;
            }
            
            // The character data is fetched from game data by CharacterID and used for both the
            // slot picture and the tooltip.
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(characterInfo.CharacterID);
            this.SetCharacterInfo(characterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, true);
            Select(isSelect);

            m_uid = characterInfo.UID;

            SetLeaderSkill(characterInfo, dungeonId);
            m_lockIcon.gameObject.SetActive(characterInfo.IsLock);

            // This runs after Select because it reads the select mark to decide the overlay.
            RefreshDisableImage(deckIsFull);
            TooltipUtil.SetTooltip(gameObject, characterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, characterInfo.GetCharacterEquipmentDatas());
        }

        public void RefreshDisableImage(bool deckIsFull)
        {
            // Example: a full deck with this row selected gives no overlay, and a full deck with
            // the row unselected shows it. A deck that is not full never shows it.
            if (m_selectMark.gameObject.activeSelf)
            {
                m_disableImage.SetActive(false);
                return;
            }
            m_disableImage.SetActive(deckIsFull);
        }

        public void Select(bool isSelect)
        {
            m_selectMark.gameObject.SetActive(isSelect);
        }

        public void OnClickItem()
        {
            if (OnActionClickItem != null)
                OnActionClickItem(m_uid);
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            OnActionClickItem = null;
        }
        private void SetLeaderSkill(GameCharacterInfo characterInfo, DungeonID dungeonId)
        {
            // The icon is hidden and its tint reset first, so each early return leaves no icon.
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.EnableColor;

            if (characterInfo == null || characterInfo.CharacterData == null)
                return;
            // Unlike the deck slot, any character with a leader skill shows the icon here, not
            // only the one in the leader slot.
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
            // A skill that does not suit the dungeon's world type is still shown, but tinted with
            // DisableColor.
            bool isMatch = GameLogic.CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, currWorldType);
            Color leaderColor = isMatch ? GameConstant.LeaderSkillIconColor.EnableColor :
                GameConstant.LeaderSkillIconColor.DisableColor;

            m_leaderSkillIcon.color = leaderColor;
        }
    } // class SelectBattleCharacterListItemUI
} // namespace ProjectRpg
