/*
 * List item for choosing a friend's representative character in battle selection. SetupUI stores
 * the click callback and the selection state, draws the character through the base slot, and
 * records the character and friend UIDs. It also shows the friend's name, the leader skill and a
 * tooltip with equipment. A click reports the friend UID and character info to the owner, which
 * decides what becomes selected and calls Select and RefreshDisableImage back.
 */
using System;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 選択バトルフレンドキャラクターリストItemUI
    /// </summary>
    public class SelectBattleFriendCharacterListItemUI : CharacterBaseSlotUI
    {
        [SerializeField] private Image m_selectMark;
        [SerializeField] private RawImage m_leaderSkillIcon; // リーダースキルアイコン.
        [SerializeField] private Text m_friendName;
        [SerializeField] private GameObject m_disableImage;
        private long m_uid;
        /// <summary>
        /// The friend's UID, passed as the first argument of the click callback.
        /// </summary>
        private long m_friendUid;


        /// <summary>
        /// Selection state is stored only in the select mark's active flag, so Select, IsSelected
        /// and RefreshDisableImage all read the same value.
        /// </summary>
        public bool IsSelected {
            get { return m_selectMark.gameObject.activeSelf; } 
        }
        public GameCharacterInfo CharacterInfo { get; private set; }
        public event Action<long, GameCharacterInfo> OnActionClickItem;


        public override void Initialize()
        {
            base.Initialize();

            m_selectMark.gameObject.SetActive(false);
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_disableImage.SetActive(false);
        }

        public void SetupUI(RepresentativeCharacterInfo representativeCharInfo, DungeonID dungeonId, Action<long, GameCharacterInfo> onSelectItem, bool isSelect, bool deckIsFull = false)
        {
            // Plain assignment replaces any handler added earlier instead of adding another.
            OnActionClickItem = onSelectItem;
            // Must run before RefreshDisableImage, which reads the select mark set here.
            Select(isSelect);
            
            CharacterInfo = representativeCharInfo.CharacterInfo;
            var characterData = CharacterInfo.CharacterData;
            SetCharacterInfo(characterData, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel, CharacterInfo.IsAwaken, false);
            
            m_uid = CharacterInfo.UID;
            m_friendUid = representativeCharInfo.Uid;
            m_friendName.text = representativeCharInfo.Nickname;

            SetLeaderSkill(CharacterInfo, dungeonId);
            RefreshDisableImage(deckIsFull);

            // Unlike the enemy slot, the tooltip here includes the character's equipment.
            TooltipUtil.SetTooltip(gameObject, characterData,
                                   CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel,
                                   CharacterInfo.IsAwaken, CharacterInfo.GetCharacterEquipmentDatas());
        }

        /// <summary>
        /// 2人目のフレンドのslotを置き換えることができるように、deckIsFullでチェック.
        /// </summary>
        /// <param name="deckIsFull"></param>
        public void RefreshDisableImage(bool deckIsFull)
        {
            // A selected item is never covered, so it stays usable while the deck is full.
            // Unselected items are covered only while deckIsFull is true.
            if (m_selectMark.gameObject.activeSelf) {
                m_disableImage.SetActive(false);
            }
            else {
                m_disableImage.SetActive(deckIsFull);
            }
        }

        public void Select(bool isSelect)
        {
            m_selectMark.gameObject.SetActive(isSelect);
        }

        public void OnClickItem()
        {
            if (OnActionClickItem != null) {
                OnActionClickItem(m_friendUid, CharacterInfo);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Clearing the event removes every subscriber, so a closed item no longer calls back
            // its owner.
            OnActionClickItem = null;
        }

        /// <summary>
        /// リーダースキル情報設定.
        /// </summary>
        private void SetLeaderSkill(GameCharacterInfo characterInfo, DungeonID dungeonId)
        {
            // Follows the same steps as the enemy slot's leader-skill setup, with two differences.
            // The skill comes from the character info, and there is no leader-slot flag, so every
            // friend item whose character has a leader skill shows it.
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.EnableColor;
            if (characterInfo == null || characterInfo.CharacterData == null) {
                return;
            }

            SkillData skillData = characterInfo.GetLeaderSkill();
            if (skillData == null) {
                return;
            }
            m_leaderSkillIcon.gameObject.SetActive(true);
            SkillResourceData skillResourceData = Singleton<GameData>.Instance.GetSkillResourceData(skillData.Id);
            ModelData modelData = Singleton<GameData>.Instance.GetModelData(characterInfo.CharacterData.ModelDataID);
            ElementalType elemental = modelData == null ? ElementalType.None : (ElementalType)modelData.Elemental;
            m_leaderSkillIcon.texture = Singleton<GameData>.Instance.GetSkillIcon(skillResourceData, elemental);
            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonId);
            var isEnableLeaderSkill = CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, worldType);
            var iconColor = isEnableLeaderSkill ? GameConstant.LeaderSkillIconColor.EnableColor : GameConstant.LeaderSkillIconColor.DisableColor;
            m_leaderSkillIcon.color = iconColor;
        }

    }
}
