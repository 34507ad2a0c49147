/*
 * Drives the deck side of the battle preparation screen. It places the player's deck slots into a
 * layout chosen by deck size, creates enemy slots and fills one leader-skill panel. SetupUI should
 * run first because SetSlot reads the battle type and dungeon it stores. SetupDeckSlotUI follows;
 * it sets the deck that SetSlot and the toggles use. Every SetSlot call re-evaluates the leader
 * panel in Mine or GuildMember mode and moves the "now turn" marker to the first empty slot. Slot
 * clicks are forwarded while actions are chained.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// 전투 셀렉트 덱 UI
    /// </summary>
    public class SelectBattleCharacterDeckUI : BaseUI
    {
        /// <summary>
        /// Raised with the index of the clicked deck slot, forwarded from each slot's own click
        /// event.
        /// </summary>
        public event System.Action<int> OnActionSlotClick;

        [System.Serializable]
        public class SlotGroup
        {
            /// <summary>
            /// These are layout anchors: slot i is reparented under SlotTr[i], so a group needs as
            /// many entries as the slots it places.
            /// </summary>
            public Transform[] SlotTr;
        }
        /// <summary>
        /// Own-deck layouts, where deck sizes 2 to 6 map to entries 0 to 4 in
        /// GetSlotGroupBySlotNum.
        /// </summary>
        [SerializeField] private SlotGroup[] m_slotTrGroups;
        [SerializeField] private SlotGroup m_guildDungeonSlotGroup;
        /// <summary>
        /// Enemy layouts, where enemy counts 1 to 5 map to entries 0 to 4 and six enemies also use
        /// entry 4.
        /// </summary>
        [SerializeField] private SlotGroup[] m_enemySlotTrGroups;
        [SerializeField] private SelectBattleCharacterDeckSlotUI[] m_deckSlotUIs;
        [SerializeField] private GameObject m_guildSlotBgObject;
        [SerializeField] private GameObject m_enemySlotPrefab;
        [SerializeField] private RawImage m_leaderSkillIcon;
        [SerializeField] private Text m_leaderSkillText;
        /// <summary>
        /// These are text colors for a leader-skill description that suits or does not suit the
        /// dungeon; the icon uses GameConstant colors instead.
        /// </summary>
        [SerializeField] private Color m_canUseLeaderSkillClr;
        [SerializeField] private Color m_canNotUseLeaderSkillClr;

        [SerializeField] private ToggleGroup m_leaderSkillToggleGroup;
        [SerializeField] private Toggle m_myLeaderToggle;

        private SelectBattleCharacterUI.BattleType m_battleType = SelectBattleCharacterUI.BattleType.Battle_None;
        private DungeonID m_dungeonID = DungeonID.None;
        private CharacterDeckInfo m_deckInfo = null;

        /// <summary>
        /// Chooses whose leader skill the panel shows, and every SetupUI call resets it to Mine.
        /// </summary>
        private LeaderSkillType m_leaderSkillType = LeaderSkillType.Mine;
        /// <summary>
        /// Holds the enemy slots created by the enemy setups. It is cleared only when the UI
        /// closes, so each setup call adds to it.
        /// </summary>
        private List<SelectBattleEnemySlotUI> m_enemySlotList = new List<SelectBattleEnemySlotUI>();

        public override void Initialize()
        {
            base.Initialize();
            m_deckInfo = null;
            foreach (var deckSlotUI in m_deckSlotUIs)
            {
                deckSlotUI.Initialize();
            }
            m_guildSlotBgObject.SetActive(false);
            ClearLeaderSkill();
        }

        public void SetupUI(SelectBattleCharacterUI.BattleType battleType, DungeonID dungeonID)
        {
            m_battleType = battleType;
            m_dungeonID = dungeonID;

            // Only guild dungeons offer a choice between the player's own leader skill and a guild
            // member's.
            bool isGuildMode = (m_battleType == SelectBattleCharacterUI.BattleType.Battle_GuildDungeon);
            m_leaderSkillToggleGroup.gameObject.SetActive(isGuildMode);
            m_leaderSkillType = LeaderSkillType.Mine;
            if (isGuildMode)
            {
                // All active toggles are switched off before the own toggle is switched on, so the
                // toggle state matches the Mine mode just set.
                foreach (var toggle in m_leaderSkillToggleGroup.ActiveToggles())
                {
                    toggle.isOn = false;
                }
                m_myLeaderToggle.isOn = true;
            }
        }

        public void SetupDeckSlotUI(CharacterDeckInfo characterDeckInfo)
        {
            m_deckInfo = characterDeckInfo;
            // The array has one entry per deck slot. A UID the character manager does not know
            // gives a null entry, which SetSlot treats as an empty slot.
            GameCharacterInfo[] characterInfos = new GameCharacterInfo[m_deckInfo.Count];

            for (int i = 0; i < m_deckInfo.Count; i++)
            {
                characterInfos[i] = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(m_deckInfo.GetSlot(i));
            }

            DeckData deckData = Singleton<GameData>.Instance.GetDeckData(m_deckInfo.Type);
            // A missing deck definition is logged and the Scenario3 definition is used instead, so
            // the layout code below always has deck data.
            if (deckData == null)
            {
                DalnoTix.LogErrorFormat(true, "BattleCharacterDeckUI::SetupUI - not found DeckData : {0}", m_deckInfo.Type);
                deckData = Singleton<GameData>.Instance.GetDeckData(DeckType.Scenario3);
            }

            // 길드던전 슬롯 배경
            m_guildSlotBgObject.SetActive(deckData.ID == DeckType.GuildDungeon);

            // Example: a deck with SlotNum 4 uses m_slotTrGroups[2]. Slots 0 to 3 are moved under
            // its anchors and shown, and slots 4 and up are hidden.
            SlotGroup slotTrGroup = GetSlotGroupbyDeckType(deckData);
            for (int i = 0; i < m_deckSlotUIs.Length; i++)
            {
                m_deckSlotUIs[i].SetSlotIndex(i);
                SetSlotState(i, deckData.SlotNum, slotTrGroup);
                // Slots past the deck's count are reset to empty. Each SetSlot call updates the
                // leader panel and turn marker, so their final state comes from the last slot
                // processed.
                SetSlot(i, i < characterInfos.Length ? characterInfos[i] : null);
            }
        }

        // 기존 RespawnDatas 방식
        public void SetupEnemyUI(RespawnData[] respawnDatas)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(m_dungeonID);
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
            bool isSecretDungeon = (worldData.WorldType == WorldType.Secret);   // 시크릿 던전이면 슬롯 개수를 1으로 고정

            // In a secret dungeon only the awakened secret boss is placed, so the single-enemy
            // layout is used whatever the respawn count.
            SlotGroup enemySlotGroup = GetSlotGroupBySlotNum(isSecretDungeon ? 1 : respawnDatas.Length, true);

            int respawnIndex = 0;
            foreach (var respawnData in respawnDatas)
            {
                if (isSecretDungeon && respawnData.ChrId != ChrID.SecretEnemyAwkBoss)
                    continue;
                // Enemies beyond the layout's anchors are dropped. Example: eight respawns hit the
                // default case, which logs an error, and only the anchors of enemy layout 4 are
                // filled.
                if (respawnIndex >= enemySlotGroup.SlotTr.Length)
                    break;
                SelectBattleEnemySlotUI selectBattleEnemySlotUI = UIManager.Instance.LoadUI<SelectBattleEnemySlotUI>(m_enemySlotPrefab, enemySlotGroup.SlotTr[respawnIndex].gameObject);
                // Only the first placed enemy gets true for the last argument. Skipped
                // secret-dungeon entries do not advance the index.
                selectBattleEnemySlotUI.SetCharacter(respawnData, worldData, dungeonData, respawnIndex == 0);
                m_enemySlotList.Add(selectBattleEnemySlotUI);

                respawnIndex++;
            }
        }

        // 아레나 상대로 나온 리스트로 생성하기
        public void SetupArenaEnemyUI(List<GameCharacterInfo> characterInfos)
        {
            // Arena opponents follow the same anchor rules as SetupEnemyUI, placed in list order
            // with only the first one passing true.
            SlotGroup enemySlotGroup = GetSlotGroupBySlotNum(characterInfos.Count, true);
            for (var npcIdx = 0; npcIdx < characterInfos.Count; npcIdx++)
            {
                if (npcIdx >= enemySlotGroup.SlotTr.Length)
                    break;
                var npc = characterInfos[npcIdx];
                SelectBattleEnemySlotUI selectBattleEnemySlotUI = UIManager.Instance.LoadUI<SelectBattleEnemySlotUI>(m_enemySlotPrefab, enemySlotGroup.SlotTr[npcIdx].gameObject);
                selectBattleEnemySlotUI.SetArenaEnemy(npc, m_dungeonID, npcIdx == 0);
                m_enemySlotList.Add(selectBattleEnemySlotUI);
            }
        }

        /// <summary>
        /// 소환수 미리 로딩만 함
        /// </summary>
        public void SetSmonSlotUI(SummonedCreatureID smonId)
        {
            if (smonId == SummonedCreatureID.None)
                return;

            // No slot is drawn here: the summon's model is only queued for preloading, and None is
            // ignored.
            ResourceManager.Instance.PredictPreloadModelAsset(smonId);
        }

        public void SetSlot(int slotIndex, GameCharacterInfo characterInfo)
        {
            // Indexes outside the slot array are ignored without any change to the panel or
            // marker.
            if (slotIndex < 0 || slotIndex >= m_deckSlotUIs.Length)
                return;
            ModelData modelData = null;
            if (characterInfo != null)
            {
                bool isLeader = slotIndex == 0;
                // Slot 0 is always a leader slot, and in guild dungeons the friend slot also shows
                // its leader-skill icon.
                if (!isLeader && m_battleType == SelectBattleCharacterUI.BattleType.Battle_GuildDungeon)
                {
                    isLeader = m_deckInfo.IsFriendSlot(slotIndex);
                }
                m_deckSlotUIs[slotIndex].SetCharacter(characterInfo, m_dungeonID, isLeader);
                ResourceManager.Instance.PredictPreloadModelAsset(characterInfo);
                modelData = characterInfo.ModelData;
            }
            else
            {
                // A null character clears the slot. modelData stays null, so the leader check
                // below clears the panel if this is the slot it follows.
                m_deckSlotUIs[slotIndex].ResetUI();
            }

            // 현재 타입에 따라, 리더 스킬 검사 다르게 함.
            switch (m_leaderSkillType)
            {
                // In Mine mode only slot 0 drives the panel, and changes to other slots leave it
                // as it is.
                case LeaderSkillType.Mine:
                    if (slotIndex == 0)
                        CheckLeaderSkill(modelData);
                    break;
                case LeaderSkillType.GuildMember:
                    // In GuildMember mode the friend slot drives the panel. With no friend in the
                    // deck, any slot change clears it; when a friend exists, other slots leave it
                    // alone.
                    if (m_deckInfo.IsFriendSlot(slotIndex))
                    {
                        CheckLeaderSkill(modelData);
                    }
                    else if (!m_deckInfo.IsExistFriend)
                    {
                        ClearLeaderSkill();
                    }
                    break;
            }

            // 현재 Turn 캐릭터 하나만 표기함.
            SetNowTurnEffect();
        }

        /// <summary>
        /// 내 캐릭터의 리더 스킬 토글
        /// </summary>
        public void OnToggleMyLeaderSkill(bool isOn)
        {
            // The handler ignores calls before a deck is set and on switch-off events. The toggle
            // being turned off therefore does not overwrite the mode the other toggle just chose.
            if (m_deckInfo == null || !isOn)
                return;
            m_leaderSkillType = LeaderSkillType.Mine;
            RefreshLeaderSkill();
        }

        /// <summary>
        /// 길드원 캐릭터의 리더 스킬 토글
        /// </summary>
        public void OnToggleGuildMemberLeaderSkill(bool isOn)
        {
            if (m_deckInfo == null || !isOn)
                return;
            m_leaderSkillType = LeaderSkillType.GuildMember;
            RefreshLeaderSkill();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_deckInfo = null;
            foreach (var deckSlotUI in m_deckSlotUIs)
            {
                // Deck slots are only hidden for reuse, while the enemy slots that the enemy
                // setups created are destroyed and the list emptied.
                deckSlotUI.SetActive(false);
            }
            foreach (var selectBattleEnemySlotUI in m_enemySlotList)
            {
                selectBattleEnemySlotUI.DestroyUI();
            }
            m_enemySlotList.Clear();
            m_dungeonID = DungeonID.None;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            foreach (var deckSlotUI in m_deckSlotUIs)
            {
                // The same handler is removed in OnUnchainActions, so each chain and unchain pair
                // leaves one subscription per slot.
                deckSlotUI.OnActionClickItem += OnEventSlotClick;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            foreach (var deckSlotUI in m_deckSlotUIs)
            {
                deckSlotUI.OnActionClickItem -= OnEventSlotClick;
            }
        }

        private void OnEventSlotClick(int slotIndex)
        {
            if (OnActionSlotClick != null)
                OnActionSlotClick(slotIndex);
        }

        private void SetSlotState(int slotIndex, int maxSlotCount, SlotGroup slotTrGroup)
        {
            if (m_deckSlotUIs[slotIndex] == null)
                return;

            // Example: with maxSlotCount 3, slot index 3 gives 4 > 3 and is hidden before the
            // layout is read.
            if (slotIndex + 1 > maxSlotCount)
            {
                m_deckSlotUIs[slotIndex].SetActive(false);
                return;
            }

            // A null anchor leaves the slot where it is, but the slot is still shown.
            if (slotTrGroup.SlotTr[slotIndex] != null)
                m_deckSlotUIs[slotIndex].transform.SetParent(slotTrGroup.SlotTr[slotIndex].transform, false);
            m_deckSlotUIs[slotIndex].SetActive(true);
        }

        private void SetNowTurnEffect()
        {
            bool isSetNowTurn = false;

            foreach (var deckSlotUI in m_deckSlotUIs)
            {
                // Once one slot is marked, every later slot is forced off, so at most one marker
                // is visible.
                if (isSetNowTurn)
                {
                    deckSlotUI.SetNowTurn(false);
                }
                else
                {
                    // The marker goes on the first slot without character data. Example: with
                    // slots 0 and 1 filled and slots 2 and 3 empty, slot 2 is marked and slot 3 is
                    // not. A full deck marks none.
                    bool setNowTurn = deckSlotUI.CharacterData == null;
                    deckSlotUI.SetNowTurn(setNowTurn);
                    if (setNowTurn)
                    {
                        isSetNowTurn = true;
                    }
                }
            }

        }

        private SlotGroup GetSlotGroupbyDeckType(DeckData deckData)
        {
            // Guild dungeon decks use their own layout whatever their slot count.
            if (deckData.ID == DeckType.GuildDungeon)
                return m_guildDungeonSlotGroup;

            return GetSlotGroupBySlotNum(deckData.SlotNum);
        }

        private SlotGroup GetSlotGroupBySlotNum(int enemyNum, bool isEnemy = false)
        {
            switch (enemyNum)
            {
                case 1:
                    // A count of 1 gives no own-slot layout, and a count of 6 uses the 5-enemy
                    // layout. Any other count logs an error and uses the 5-enemy or 5-slot layout.
                    return isEnemy ? m_enemySlotTrGroups[0] : null;
                case 2:
                    return isEnemy? m_enemySlotTrGroups[1] : m_slotTrGroups[0];
                case 3:
                    return isEnemy ? m_enemySlotTrGroups[2] : m_slotTrGroups[1];
                case 4:
                    return isEnemy ? m_enemySlotTrGroups[3] : m_slotTrGroups[2];
                case 5:
                    return isEnemy ? m_enemySlotTrGroups[4] : m_slotTrGroups[3];
                case 6:
                    return isEnemy ? m_enemySlotTrGroups[4] : m_slotTrGroups[4];
                default:
                    DalnoTix.LogErrorFormat(true, "BattleCharacterDeckUI::GetSlotGroupbyDeckType - deck count over!!");
                    return isEnemy ? m_enemySlotTrGroups[4] : m_slotTrGroups[3];
            }
        }

        private void RefreshLeaderSkill()
        {
            SelectBattleCharacterDeckSlotUI slotUI = null;
            switch (m_leaderSkillType)
            {
                case LeaderSkillType.Mine:
                    slotUI = m_deckSlotUIs[0];
                    break;
                case LeaderSkillType.GuildMember:
                    // Without a friend, or with a friend index past the slot array, slotUI stays
                    // null and the panel is cleared.
                    if (m_deckInfo.IsExistFriend && m_deckInfo.FriendSlotIdx < m_deckSlotUIs.Length)
                    {
                        slotUI = m_deckSlotUIs[m_deckInfo.FriendSlotIdx];
                    }
                    break;
            }

            // The model comes from the character data the slot currently shows, and an empty slot
            // gives null, which clears the panel.
            ModelData modelData = (slotUI != null && slotUI.CharacterData != null) ? 
                Singleton<GameData>.Instance.GetModelData(slotUI.CharacterData.ModelDataID) : null;
            CheckLeaderSkill(modelData);
        }

        private void CheckLeaderSkill(ModelData modelData)
        {
            // Clearing first means a model without a displayable leader skill leaves the panel in
            // its empty state.
            ClearLeaderSkill();

            if (modelData == null)
                return;

            SetLeaderSkillInfo(modelData);
        }

        private void SetLeaderSkillInfo(ModelData modelData)
        {
            // Skill indices 0 to 4 of the model are checked, and each leader skill found redraws
            // the panel, so the last one found wins.
            for (int skillIndex = 0; skillIndex < 5; skillIndex++)
            {
                SkillID skillID = GameData.GetCharacterSkillID(modelData, skillIndex);
                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillID);
                if (skillData == null || skillID == SkillID.None)
                    continue;
                // 리더 스킬 표기
                if (skillData.SkillType == SkillType.LeaderSkill)
                {
                    SkillResourceData skillResource = Singleton<GameData>.Instance.GetSkillResourceData(skillData.Id);
                    // A missing skill resource stops the scan and leaves the panel cleared.
                    if (skillResource == null)
                        return;
                    WorldType currWorldType = Singleton<GameData>.Instance.GetWorldType(m_dungeonID);
                    bool isMatch = GameLogic.CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, currWorldType);
                    SetLeaderSkill(skillResource, modelData.Elemental, isMatch);
                }
            }
        }

        private void ClearLeaderSkill()
        {
            m_leaderSkillIcon.gameObject.SetActive(false);
            // The empty state shows the leader-skill label followed by the empty text, in the
            // not-usable color.
            m_leaderSkillText.text = string.Format("{0} {1}",
                Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyReaderSkill),
                Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyReaderSkillEmpty)
                );
            m_leaderSkillText.color = m_canNotUseLeaderSkillClr;
        }

        private void SetLeaderSkill(SkillResourceData skillResourceData, ElementalType elementalType, bool isMatch)
        {
            m_leaderSkillIcon.gameObject.SetActive(true);
            m_leaderSkillIcon.texture = Singleton<GameData>.Instance.GetSkillIcon(skillResourceData, elementalType);
            m_leaderSkillIcon.color = isMatch ? GameConstant.LeaderSkillIconColor.EnableColor :
                GameConstant.LeaderSkillIconColor.DisableColor;
            m_leaderSkillText.text = Singleton<GameData>.Instance.GetString(skillResourceData.Desc);
            m_leaderSkillText.color = isMatch ? m_canUseLeaderSkillClr :
                m_canNotUseLeaderSkillClr;
        }

        public enum LeaderSkillType
        {
            Mine,
            GuildMember,
        }

        [System.Serializable]
        public class SmonDeckSlot
        {
            public RawImage SmonIcon;
            public Image FrameImage;

            public void Clear()
            {
                SmonIcon.gameObject.SetActive(false);
                FrameImage.gameObject.SetActive(false);
            }

            public void SetUp(SummonedCreatureID smonId)
            {
                if (smonId == SummonedCreatureID.None)
                {
                    Clear();
                    return;
                }

                SmonIcon.gameObject.SetActive(true);
                FrameImage.gameObject.SetActive(true);

                SummonedCreatureData smonData = Singleton<GameData>.Instance.GetSummonedCreatureData(smonId);
                SmonIcon.texture = Singleton<GameData>.Instance.GetSmonBattleIcon(smonData);
                // A missing creature definition falls back to the None element frame.
                ElementalType element = ElementalType.None;
                if (smonData != null)
                    element = smonData.Elemental;
                FrameImage.sprite = ElementalTypeExtention.GetCharacterSlotElementalFrame(element);
            }
        }
    } // class SelectBattleCharacterDeckUI
} // namespace ProjectRpg
