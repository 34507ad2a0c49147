/*
 * Keeps the owned characters twice: in a dictionary keyed by UID for lookup, and in a list for
 * ordering. It also holds one CharacterDeckInfo per DeckType. The unlock slot count and both
 * representative UIDs live in Secure wrappers; their public setters raise events carrying the
 * previous and new values. AddGameCharacterInfo rejects null and duplicate UIDs, and makes the
 * first added character the representative when none is set. SetDeckInfos rebuilds every deck from
 * packets and then adds an empty deck for each DeckType not supplied. GetDeckInfo refreshes a deck
 * before returning it, which drops UIDs the manager no longer knows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace ProjectRpg
{
    public class CharacterInventory
    {
        #region 필드

        private readonly SecureInteger m_secureUnlockCharacterSlotCount = new SecureInteger(SecureID.CharacterManagerUnlockCharacterSlotCount);
        private readonly SecureLong m_secureRepresentativeCharacterUID = new SecureLong(SecureID.CharacterManagerRepresentativeCharacterUID);
        private readonly SecureLong m_secureGuildRepresentativeCharacterUID = new SecureLong(SecureID.CharacterManagerGuildRepresentativeCharacterUID);

        // 유닛 매니저에 등록된 유닛 정보
        private readonly Dictionary<long, GameCharacterInfo> m_characterInfoDictionary = new Dictionary<long, GameCharacterInfo>();
        /// <summary>
        /// Must stay in step with the dictionary: adding, removing and clearing always update both.
        /// </summary>
        private readonly List<GameCharacterInfo> m_characterInfoList = new List<GameCharacterInfo>();

        // 유닛을 배치시킨 덱 정보
        private readonly Dictionary<DeckType, CharacterDeckInfo> m_deckInfoDictionary = new Dictionary<DeckType, CharacterDeckInfo>();

        #endregion //필드


        #region 프로퍼티

        /// <summary>
        /// Compares the unlocked count against the game data maximum; reaching or exceeding it
        /// counts as max.
        /// </summary>
        public bool IsMaxSlotCount { get { return UnlockSlotCount >= Singleton<GameData>.Instance.MaxCharacterSlotCount; } }
        public int UnlockSlotCount
        {
            get { return m_secureUnlockCharacterSlotCount.GetValue(); }
            private set { m_secureUnlockCharacterSlotCount.SetValue(value); }
        }

        public long RepresentativeCharacterUID
        {
            get { return m_secureRepresentativeCharacterUID.GetValue(); }
            private set
            {
                m_secureRepresentativeCharacterUID.SetValue(value);
            }
        }

        public long GuildRepresentativeCharacterUID
        {
            get { return m_secureGuildRepresentativeCharacterUID.GetValue(); }
            private set { m_secureGuildRepresentativeCharacterUID.SetValue(value); }
        }

        public int CharacterCount { get { return m_characterInfoList.Count; } }

        #endregion //프로퍼티


        #region 액션

        public event Action<long, long> OnActionSetRepresentativeCharacter;
        public event Action<long, long> OnActionSetGuildRepresentativeCharacter;
        #endregion // 액션


        #region 공개 메서드

        public void Clear()
        {
            ClearCharacterInfoList();
            ClearDeckInfoList();
            // Uses the private setters directly, so neither representative event fires. The unlock
            // slot count is left as is.
            RepresentativeCharacterUID = 0;
            GuildRepresentativeCharacterUID = 0;
        }

        /// <summary>
        /// 유닛 정보 추가
        /// </summary>
        public void AddGameCharacterInfo(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
            {
                DalnoTix.LogError("failed add game character info to inventory : info is null");
                return;
            }

            // The UID is the identity; a second info with the same UID is logged and dropped.
            if (m_characterInfoDictionary.ContainsKey(characterInfo.UID))
            {
                DalnoTix.LogError("failed add game character info to inventory : alreayd exist.");
                return;
            }

            m_characterInfoDictionary.Add(characterInfo.UID, characterInfo);
            m_characterInfoList.Add(characterInfo);

            if (RepresentativeCharacterUID == 0)
            {
                // Goes through the public setter so listeners receive (0, new UID).
                SetRepresentativeCharacterUID(characterInfo.UID);
            }
        }

        /// <summary>
        /// 잠금 해제된 슬롯 개수 설정
        /// </summary>
        public void SetUnlockSlotCount(int unlockSlotCount)
        {
            UnlockSlotCount = unlockSlotCount;
        }

        /// <summary>
        /// 대표 유닛의 UID 설정
        /// </summary>
        public void SetRepresentativeCharacterUID(long representativeCharacterUID)
        {
            var prevValue = RepresentativeCharacterUID;
            RepresentativeCharacterUID = representativeCharacterUID;

            if(OnActionSetRepresentativeCharacter != null)
                OnActionSetRepresentativeCharacter(prevValue, RepresentativeCharacterUID);
        }

        /// <summary>
        /// 길드 대표 유닛의 UID 설정
        /// </summary>
        public void SetGuildRepresentativeCharacterUID(long guildRepresentativeCharacterUID)
        {
            var prevValue = GuildRepresentativeCharacterUID;
            GuildRepresentativeCharacterUID = guildRepresentativeCharacterUID;

            if(OnActionSetGuildRepresentativeCharacter != null)
                OnActionSetGuildRepresentativeCharacter(prevValue, GuildRepresentativeCharacterUID);
        }

        /// <summary>
        /// 덱 정보 리스트 설정
        /// </summary>
        public void SetDeckInfos(IGameCharacterManager characterManager, IEnumerable<PkDeckInfo> deckInfos)
        {
            // Old decks are discarded before rebuilding, so decks from an earlier call never
            // survive.
            ClearDeckInfoList();

            if (deckInfos != null)
            {
                foreach (var deckInfo in deckInfos)
                {
                    // Dictionary.Add throws if two packets carry the same Type.
                    m_deckInfoDictionary.Add((DeckType)deckInfo.Type, new CharacterDeckInfo(characterManager, deckInfo));
                }
            }

            var typesOfDeck = Enum.GetValues(typeof(DeckType));
            // Every enum value ends up with a deck, so GetDeckInfo finds each type after this
            // call.
            foreach (DeckType typeOfDeck in typesOfDeck)
            {
                if (m_deckInfoDictionary.ContainsKey(typeOfDeck))
                    continue;
                m_deckInfoDictionary.Add(typeOfDeck, new CharacterDeckInfo(characterManager, typeOfDeck));
            }
        }

        /// <summary>
        /// UID를 이용해서 해당 유닛 정보 가져오기
        /// </summary>
        public GameCharacterInfo GetCharacterInfo(long uid)
        {
            GameCharacterInfo gameCharacterInfo;

            // Returns null for unknown UIDs, including 0 unless a character has that UID.
            return m_characterInfoDictionary.TryGetValue(uid, out gameCharacterInfo) ? gameCharacterInfo : null;
        }

        /// <summary>
        /// 모든 유닛 정보 가져오기
        /// </summary>
        public IEnumerable<GameCharacterInfo> GetCharacterInfos()
        {
            return m_characterInfoList;
        }

        /// <summary>
        /// 모든 유닛 정보를 정렬해서 가져옴 ( 레어도 > 강화레벨 > 레벨 ) 
        /// </summary>
        public IEnumerable<GameCharacterInfo> GetSortedCharacterInfos()
        {
            // Sorts the stored list in place, so the order from GetCharacterInfos also changes
            // afterwards. The order is rank descending, then strengthen level descending, then
            // level descending, then UID ascending. For example, two rank 5 characters at
            // strengthen 3 and 2 come out 3 first.
            var characterInfos = m_characterInfoList;
            if (characterInfos.Count == 0)
                return characterInfos;

            characterInfos.Sort((info1, info2) =>
            {
                var compareValue = info2.Rank.CompareTo(info1.Rank);
                if (compareValue != 0)
                    return compareValue;

                compareValue = info2.StrengthenLevel.CompareTo(info1.StrengthenLevel);
                if (compareValue != 0)
                    return compareValue;

                compareValue = info2.Level.CompareTo(info1.Level);
                if (compareValue != 0)
                    return compareValue;

                return info1.UID.CompareTo(info2.UID);
            });

            return characterInfos;
        }

        public IEnumerable<long> GetSortedCharacterInfosCanAwaken()
        {
            var characterInfos = GetSortedCharacterInfos();
            // The sort runs now, but Where and Select are deferred, so the filter runs against the
            // list's contents at enumeration time.
            var retCharUid = characterInfos.Where(characterInfo => true == characterInfo.CanAwaken).Select(characterinfo => characterinfo.UID);
            return retCharUid;
        }

        /// <summary>
        /// 캐릭터ID를 이용해서 해당 유닛 정보들 가져오기
        /// </summary>
        public List<GameCharacterInfo> GetCharacterInfos(ChrID characterID)
        {
            // FindAll returns a new list, so the sort below does not reorder the stored list.
            return m_characterInfoList.FindAll(charInfo => (charInfo.CharacterID) == characterID);
        }

        /// <summary>
        /// 캐릭터ID를 이용해서 해당 유닛 정보 중 랭크가 가장 큰 정보 가져오기
        /// </summary>
        public GameCharacterInfo GetCharacterInfo(ChrID characterID)
        {
            var characterInfos = GetCharacterInfos(characterID);
            if (characterInfos.Count == 0)
                return null;

            // Highest rank wins, then highest level; characters tied on both may come out in
            // either order.
            characterInfos.Sort((info1, info2) =>
            {
                var compareValue = info2.Rank.CompareTo(info1.Rank);
                if (compareValue == 0)
                    return info2.Level.CompareTo(info1.Level);

                return compareValue;
            });

            return characterInfos[0];
        }

        /// <summary>
        /// 특정 캐릭터 보유 여부
        /// </summary>
        public bool IsExistChar(ChrID characterID)
        {
            return m_characterInfoList.Exists(charInfo => charInfo.CharacterID == characterID);
        }

        /// <summary>
        /// 진화 가능 여부
        /// </summary>        
        public bool IsExistCharacterCanEvolution()
        {
            foreach (var characterinfo in m_characterInfoList)
            {
                // True as soon as one character's evolution check returns Success.
                var ret = CharacterStrengthen.CheckCanEvolution(characterinfo);
                if (GameResultCode.Success == ret)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 덱에 편성된 캐릭터 여부 확인
        /// </summary>
        public bool IsExistInBattleDeck(long uId)
        {
            foreach (var dicItem in m_deckInfoDictionary)
            {
                var deckType = dicItem.Key;
                // The arena defence deck is skipped, so a character placed only there is reported
                // as not in a battle deck.
                if (deckType == DeckType.ArenaDefence)
                    continue;

                var deckInfo = dicItem.Value;
                if (deckInfo.Contain(uId) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 덱에 편성된 해치우기에 넣어놨던 캐릭터 제거
        /// </summary>
        public void RemoveCharacterInBattleDeck(long uId)
        {
            foreach (var dicItem in m_deckInfoDictionary)
            {
                var deckType = dicItem.Key;
                if (DeckType.ArenaDefence == deckType) continue;

                var deckInfo = dicItem.Value;
                if (deckInfo.Contain(uId) == true)
                {
                    // Clears the first matching slot in each deck, and the friend mark if that
                    // slot held it. The arena defence deck is again left untouched.
                    int slotIndex = deckInfo.GetSlotIndex(uId);
                    deckInfo.ClearSlot(slotIndex);
                }
            }
        }

        /// <summary>
        /// 덱 타입으로 덱 정보 가져오기
        /// </summary>
        public CharacterDeckInfo GetDeckInfo(DeckType type)
        {
            CharacterDeckInfo deckInfo = null;
            if (m_deckInfoDictionary.TryGetValue(type, out deckInfo))
            {
                // Refresh runs on every lookup, so callers always get a deck cleared of unknown
                // UIDs, and of duplicate kinds where those are forbidden.
                deckInfo.Refresh();
                return deckInfo;
            }

            return null;
        }

        /// <summary>
        /// 덱 타입으로 덱에 편성된 유닛 정보 리스트 가져오기
        /// </summary>
        public List<GameCharacterInfo> GetCharacterInfosInDeck(DeckType deckType)
        {
            // The static slot size is used only as list capacity; the result holds just the
            // occupied slots, in slot order.
            var deckSlot = GameData.GetSlotSize(deckType);
            var characterInfos = new List<GameCharacterInfo>(deckSlot);
            var deckInfo = GetDeckInfo(deckType);
            if (deckInfo == null)
            {
                DalnoTix.LogError("not found deck : " + deckType);
                return characterInfos;
            }

            foreach (var uid in deckInfo.GetEnumerator())
            {
                // Skips empty slots, which hold 0.
                if (uid > 0)
                {
                    var characterInfo = GetCharacterInfo(uid);
                    if (characterInfo == null)
                    {
                        DalnoTix.LogError("not found character : " + uid);
                        continue;
                    }

                    characterInfos.Add(characterInfo);
                }
            }

            return characterInfos;
        }

        #endregion //공개 메서드


        #region 비공개 메서드

        private void ClearCharacterInfoList()
        {
            if (m_characterInfoList.Count == 0)
                return;

            m_characterInfoList.Clear();
            m_characterInfoDictionary.Clear();
        }

        private void ClearDeckInfoList()
        {
            // Returns early when there is nothing to clear.
            if (m_deckInfoDictionary.Count == 0)
                return;

            m_deckInfoDictionary.Clear();
        }

        #endregion //비공개 메서드

        /// <summary>
        /// Removes by UID from the dictionary and only then from the list; returns false if the UID
        /// was not present. Deck slots that still name the UID are left alone.
        /// </summary>
        public bool ClearCharacterInfo(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
                return false;

            if (m_characterInfoDictionary.Remove(characterInfo.UID) == true)
            {
                m_characterInfoList.Remove(characterInfo);
                return true;
            }

            return false;
        }
    }
}
