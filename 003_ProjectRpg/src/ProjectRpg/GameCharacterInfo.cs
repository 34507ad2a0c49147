using System.Collections.Generic;
using GameLogic;
using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// One hero as the client holds it: its ids, rank, level, experience and strengthen level in
    /// Secure wrappers, its skills by slot and the equipment it wears. Table data follows the
    /// character ID, so awakening to another ID also switches its model and skills.
    /// </summary>
    public class GameCharacterInfo
    {
        private readonly SecureInteger m_secureCharacterID = new SecureInteger(SecureID.CharacterInfoID);
        private readonly SecureInteger m_secureLevel = new SecureInteger(SecureID.CharacterInfoLevel);
        private readonly SecureInteger m_secureExp = new SecureInteger(SecureID.CharacterInfoExp);
        private readonly SecureInteger m_secureRank = new SecureInteger(SecureID.CharacterInfoRank);
        private readonly SecureInteger m_secureStrengthenLevel = new SecureInteger(SecureID.CharacterInfoStrengthenLevel);

        // Index is the skill slot (CharacterSkillIndex); a slot without a skill holds null.
        private readonly CharacterSkillInfo[] m_skillInfos = new CharacterSkillInfo[(int)CharacterSkillIndex.MAX];
        private readonly Dictionary<EquipType, EquipmentInfo> m_equipmentInfoDictionary = new Dictionary<EquipType, EquipmentInfo>();

        /// <summary>
        /// From the server. Equipment already held by EquipmentController is shared with it, so
        /// both sides see the same equip state.
        /// </summary>
        public GameCharacterInfo(PkCharacterInfo pkCharacterInfo)
        {
            UID = pkCharacterInfo.Uid;
            IsLock = pkCharacterInfo.IsLock;
            Setup((ChrID)pkCharacterInfo.CharacterId, pkCharacterInfo.Rank, pkCharacterInfo.Lv, pkCharacterInfo.Exp, pkCharacterInfo.StrengthenLv, pkCharacterInfo.SkillLvList);

            if (pkCharacterInfo.EquipItemList != null)
            {
                foreach (PkEquipItemInfo pkEquipItemInfo in pkCharacterInfo.EquipItemList)
                {
                    EquipmentInfo equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(pkEquipItemInfo.Uid);
                    if (equipmentInfo == null)
                    {
                        equipmentInfo = new EquipmentInfo(pkEquipItemInfo);
                    }
                    SetEquipmentInfo(equipmentInfo);
                }
            }
        }

        /// <summary>
        /// A character of the tables alone, such as an arena rival: birth rank, level 1.
        /// </summary>
        public GameCharacterInfo(ChrID chrID)
        {
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            Setup(chrID, characterData != null ? characterData.BirthRank : 1, 1, 0, 0, null);
        }

        public GameCharacterInfo(ChrID chrID, int rank, int level, int strengthenLv)
        {
            Setup(chrID, rank, level, 0, strengthenLv, null);
        }

        /// <summary>
        /// 0 for a character that exists only on the client.
        /// </summary>
        public long UID { get; private set; }

        public ChrID CharacterID
        {
            get { return (ChrID)m_secureCharacterID.GetValue(); }
            private set { m_secureCharacterID.SetValue((int)value); }
        }

        public CharacterData CharacterData { get; private set; }

        public ModelData ModelData { get; private set; }

        public int Rank
        {
            get { return m_secureRank.GetValue(); }
            private set { m_secureRank.SetValue(value); }
        }

        public int Level
        {
            get { return m_secureLevel.GetValue(); }
            private set { m_secureLevel.SetValue(value); }
        }

        public int Exp
        {
            get { return m_secureExp.GetValue(); }
            private set { m_secureExp.SetValue(value); }
        }

        public int StrengthenLevel
        {
            get { return m_secureStrengthenLevel.GetValue(); }
            private set { m_secureStrengthenLevel.SetValue(value); }
        }

        public bool IsLock { get; private set; }

        /// <summary>
        /// False once Clear has run or when the character ID is not in the tables.
        /// </summary>
        public bool IsValid
        {
            get { return CharacterID != ChrID.None && CharacterData != null; }
        }

        public bool IsAwaken
        {
            get { return GameData.IsAwaken(CharacterData); }
        }

        public bool CanAwaken
        {
            get { return CharacterData != null && CharacterAwaken.GetAwakeningState(CharacterData) == CharacterAwaken.AwakeningState.StandBy; }
        }

        public bool IsMaxLevel
        {
            get { return Singleton<GameData>.Instance.IsMaxLevel(Level, Rank); }
        }

        #region Update
        public void SetLock(bool isLock)
        {
            IsLock = isLock;
        }

        public void UpdateLevelExp(int level, int exp)
        {
            Level = level;
            Exp = exp;
        }

        public void UpdateStrengthenLevel(int level)
        {
            StrengthenLevel = level;
        }

        /// <summary>
        /// Evolution starts the new rank over at level 1, with no experience and no strengthen
        /// level.
        /// </summary>
        public void Evolution(int rank)
        {
            Rank = rank;
            Level = 1;
            Exp = 0;
            StrengthenLevel = 0;
        }

        /// <summary>
        /// The awakened ID brings its own model and skills; each slot keeps its skill level.
        /// </summary>
        public void Awakening(ChrID characterID)
        {
            int[] skillLevels = new int[m_skillInfos.Length];
            for (int i = 0; i < m_skillInfos.Length; ++i)
            {
                skillLevels[i] = m_skillInfos[i] != null ? m_skillInfos[i].Level : 1;
            }

            SetCharacterID(characterID);
            SetupSkillInfos(skillLevels);
        }

        /// <summary>
        /// Each index in the list raises that slot's skill by one level, so an index listed twice
        /// rises twice. Every step is reported in skillLevelUpdateInfos when it is given.
        /// </summary>
        public void UpdateSkillLevels(List<int> levelUpskillIndexList, List<SkillLevelUpdateInfo> skillLevelUpdateInfos = null)
        {
            if (levelUpskillIndexList == null)
            {
                return;
            }

            foreach (int skillIndex in levelUpskillIndexList)
            {
                CharacterSkillInfo skillInfo = GetSkillInfo(skillIndex);
                if (skillInfo == null)
                {
                    DalnoTix.LogError("not found skill info : uid(" + UID + "), index(" + skillIndex + ")");
                    continue;
                }

                skillInfo.UpdateLevel(skillInfo.Level + 1);

                if (skillLevelUpdateInfos != null)
                {
                    skillLevelUpdateInfos.Add(new SkillLevelUpdateInfo(skillInfo.SkillID, skillInfo.Level));
                }
            }
        }

        /// <summary>
        /// Leaves the character invalid; instances still held elsewhere read as removed.
        /// </summary>
        public void Clear()
        {
            UID = 0;
            CharacterID = ChrID.None;
            CharacterData = null;
            ModelData = null;
            IsLock = false;

            for (int i = 0; i < m_skillInfos.Length; ++i)
            {
                m_skillInfos[i] = null;
            }

            m_equipmentInfoDictionary.Clear();
        }
        #endregion

        #region Skill
        public CharacterSkillInfo GetSkillInfo(int index)
        {
            if (index < 0 || index >= m_skillInfos.Length)
            {
                return null;
            }
            return m_skillInfos[index];
        }

        /// <summary>
        /// Null when none of the character's skills is a leader skill.
        /// </summary>
        public SkillData GetLeaderSkill()
        {
            foreach (CharacterSkillInfo skillInfo in m_skillInfos)
            {
                if (skillInfo != null && skillInfo.Data != null && skillInfo.Data.SkillType == SkillType.LeaderSkill)
                {
                    return skillInfo.Data;
                }
            }
            return null;
        }

        /// <summary>
        /// Levels still to gain over all active skills.
        /// </summary>
        public int GetRemainSkillLevelCount()
        {
            int remainCount = 0;
            foreach (CharacterSkillInfo skillInfo in m_skillInfos)
            {
                if (skillInfo != null)
                {
                    remainCount += skillInfo.RemainLevelCount;
                }
            }
            return remainCount;
        }

        public bool IsMaxAllSkillLevel()
        {
            return GetRemainSkillLevelCount() == 0;
        }
        #endregion

        #region Equipment
        public EquipmentInfo GetEquipmentInfo(EquipType equipType)
        {
            EquipmentInfo equipmentInfo;
            m_equipmentInfoDictionary.TryGetValue(equipType, out equipmentInfo);
            return equipmentInfo;
        }

        public bool IsEquipped(EquipmentInfo equipmentInfo)
        {
            if (equipmentInfo == null)
            {
                return false;
            }

            EquipmentInfo equippedInfo = GetEquipmentInfo(equipmentInfo.Type);
            return equippedInfo != null && equippedInfo.UID == equipmentInfo.UID;
        }

        public bool IsEquipped(EquipmentData equipmentData)
        {
            EquipmentInfo equippedInfo = equipmentData == null ? null : GetEquipmentInfo(equipmentData.EquipType);
            return equippedInfo != null && equippedInfo.ID == equipmentData.ID;
        }

        /// <summary>
        /// The item comes from EquipmentController; whatever sat in its slot is unequipped first.
        /// </summary>
        public void Equip(long equipmentUid)
        {
            EquipmentInfo equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(equipmentUid);
            if (equipmentInfo == null)
            {
                DalnoTix.LogError("failed equip : not found equipment info : " + equipmentUid);
                return;
            }

            EquipmentInfo oldInfo = GetEquipmentInfo(equipmentInfo.Type);
            if (oldInfo != null && oldInfo.UID != equipmentUid)
            {
                oldInfo.Unequip();
            }

            SetEquipmentInfo(equipmentInfo);
            equipmentInfo.Equip();
        }

        public void Unequip(long equipmentUid)
        {
            foreach (KeyValuePair<EquipType, EquipmentInfo> pair in m_equipmentInfoDictionary)
            {
                if (pair.Value.UID == equipmentUid)
                {
                    m_equipmentInfoDictionary.Remove(pair.Key);
                    pair.Value.Unequip();
                    return;
                }
            }

            DalnoTix.LogError("failed unequip : not equipped : " + equipmentUid);
        }

        /// <summary>
        /// A new array each call, in equip type order.
        /// </summary>
        public CharacterEquipmentData[] GetCharacterEquipmentDatas()
        {
            List<CharacterEquipmentData> equipmentDatas = new List<CharacterEquipmentData>(m_equipmentInfoDictionary.Count);
            for (EquipType equipType = EquipType.Weapon; equipType <= EquipType.Necklace; ++equipType)
            {
                EquipmentInfo equipmentInfo = GetEquipmentInfo(equipType);
                if (equipmentInfo != null)
                {
                    equipmentDatas.Add(equipmentInfo.GetCharacterEquipmentData());
                }
            }
            return equipmentDatas.ToArray();
        }

        public List<EquipmentInfo> GetSetEquippedInfoList(SetItemID setItemID)
        {
            List<EquipmentInfo> equipmentInfos = new List<EquipmentInfo>();
            if (setItemID == SetItemID.None)
            {
                return equipmentInfos;
            }

            foreach (EquipmentInfo equipmentInfo in m_equipmentInfoDictionary.Values)
            {
                if (equipmentInfo.Data != null && equipmentInfo.Data.SetItemID == setItemID)
                {
                    equipmentInfos.Add(equipmentInfo);
                }
            }
            return equipmentInfos;
        }

        public int GetSetEquippedCount(SetItemID setItemID)
        {
            return GetSetEquippedInfoList(setItemID).Count;
        }

        /// <summary>
        /// The equipped set pieces grouped by set.
        /// </summary>
        public Dictionary<SetItemID, List<EquipmentInfo>> GetSetEquippedInfoListList()
        {
            Dictionary<SetItemID, List<EquipmentInfo>> setEquipmentInfos = new Dictionary<SetItemID, List<EquipmentInfo>>();
            foreach (EquipmentInfo equipmentInfo in m_equipmentInfoDictionary.Values)
            {
                if (equipmentInfo.IsSetItem == false)
                {
                    continue;
                }

                List<EquipmentInfo> equipmentInfos;
                if (setEquipmentInfos.TryGetValue(equipmentInfo.Data.SetItemID, out equipmentInfos) == false)
                {
                    equipmentInfos = new List<EquipmentInfo>();
                    setEquipmentInfos.Add(equipmentInfo.Data.SetItemID, equipmentInfos);
                }
                equipmentInfos.Add(equipmentInfo);
            }
            return setEquipmentInfos;
        }

        /// <summary>
        /// A set's effect is on once the equipped pieces reach its first required count.
        /// </summary>
        public bool IsActiveSetEffect(SetItemID setItemID)
        {
            SetItemData setItemData = Singleton<GameData>.Instance.GetSetItemData(setItemID);
            if (setItemData == null || setItemData.RequirePieceNumber1 <= 0)
            {
                return false;
            }
            return GetSetEquippedCount(setItemID) >= setItemData.RequirePieceNumber1;
        }
        #endregion

        /// <summary>
        /// The battle's copy of this character. The caller sets the deck slot and leader flag.
        /// </summary>
        public GameCharacterData GetGameCharacterData()
        {
            List<GameSkillInfo> skillInfos = new List<GameSkillInfo>(m_skillInfos.Length);
            foreach (CharacterSkillInfo skillInfo in m_skillInfos)
            {
                if (skillInfo == null)
                {
                    continue;
                }

                skillInfos.Add(new GameSkillInfo()
                {
                    SlotIndex = skillInfo.Index,
                    SkillID = skillInfo.SkillID,
                    Lv = skillInfo.Level
                });
            }

            return new GameCharacterData()
            {
                ChrID = CharacterID,
                Rank = Rank,
                Level = Level,
                Strengthen = StrengthenLevel,
                CharacterEquipmentDatas = GetCharacterEquipmentDatas(),
                SkillInfos = skillInfos.ToArray()
            };
        }

        #region Private
        private void Setup(ChrID chrID, int rank, int level, int exp, int strengthenLv, List<int> skillLevels)
        {
            SetCharacterID(chrID);
            Rank = rank;
            Level = level;
            Exp = exp;
            StrengthenLevel = strengthenLv;

            // Slots the server sent no level for start at 1.
            int[] levels = new int[m_skillInfos.Length];
            for (int i = 0; i < levels.Length; ++i)
            {
                levels[i] = (skillLevels != null && i < skillLevels.Count && skillLevels[i] > 0) ? skillLevels[i] : 1;
            }
            SetupSkillInfos(levels);
        }

        private void SetCharacterID(ChrID chrID)
        {
            CharacterID = chrID;
            CharacterData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            ModelData = Singleton<GameData>.Instance.GetCharacterModelData(CharacterData);

            if (CharacterData == null)
            {
                DalnoTix.LogError("not found character data : " + chrID);
            }
        }

        /// <summary>
        /// The model's Skill1 to Skill5 fill the slots in order; a slot whose skill is None stays
        /// empty.
        /// </summary>
        private void SetupSkillInfos(int[] skillLevels)
        {
            SkillID[] skillIDs = new SkillID[m_skillInfos.Length];
            if (ModelData != null)
            {
                skillIDs[(int)CharacterSkillIndex.Skill1] = ModelData.Skill1;
                skillIDs[(int)CharacterSkillIndex.Skill2] = ModelData.Skill2;
                skillIDs[(int)CharacterSkillIndex.Skill3] = ModelData.Skill3;
                skillIDs[(int)CharacterSkillIndex.Skill4] = ModelData.Skill4;
                skillIDs[(int)CharacterSkillIndex.Skill5] = ModelData.Skill5;
            }

            for (int i = 0; i < m_skillInfos.Length; ++i)
            {
                m_skillInfos[i] = skillIDs[i] != SkillID.None ? new CharacterSkillInfo(i, skillIDs[i], skillLevels[i]) : null;
            }
        }

        private void SetEquipmentInfo(EquipmentInfo equipmentInfo)
        {
            if (equipmentInfo.Type == EquipType.None)
            {
                DalnoTix.LogError("failed set equipment : invalid equip type : " + equipmentInfo.UID);
                return;
            }

            m_equipmentInfoDictionary[equipmentInfo.Type] = equipmentInfo;
        }
        #endregion
    }
}
