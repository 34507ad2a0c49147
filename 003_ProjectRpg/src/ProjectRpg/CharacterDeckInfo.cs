/*
 * Holds one deck's layout. This is a fixed-length list of character UIDs sized from the deck's
 * game data, with 0 meaning empty. It also records at most one slot marked as a friend's slot, and
 * a summoned creature id. The constructors first build an all-zero list with no friend slot, then
 * fill it from a packet or a UID list. ExportPkDeckInfo writes the deck back into a packet with
 * the friend slot sent as 0. SetSlot, InsertCharacter and Refresh ask the character manager to
 * resolve UIDs, so that decks whose data forbids duplicates never hold two heroes of the same
 * kind. Guild dungeon decks keep their last slot out of user insertion and give friends only that
 * slot.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterDeckInfo
    {
        #region 필드

        private readonly IGameCharacterManager m_characterManager;
        private readonly DeckData m_deckData;
        /// <summary>
        /// One UID per slot, with 0 for empty. Its length is fixed at SlotSize by the constructor
        /// and never changes afterwards.
        /// </summary>
        private readonly List<long> m_slots;

        /// <summary>
        /// -1 when no friend is placed. SetFriendSlot only records this index; it does not write
        /// the friend's id into m_slots.
        /// </summary>
        private int m_friendSlotIdx;
        private long m_friendId;
        private ChrID m_friendChrID;
        #endregion // 필드


        #region 프로퍼티

        /// <summary>
        /// Without deck data, the deck reports Scenario, has zero slots and allows the same hero
        /// twice.
        /// </summary>
        public DeckType Type { get { return (m_deckData != null) ? m_deckData.ID : DeckType.Scenario; } }
        public int SlotSize{ get { return (m_deckData != null) ? m_deckData.SlotNum : 0; } }
        public bool IsAllowSameHero{ get { return (m_deckData == null) || m_deckData.IsAllowSameHero; } }

        public int Count { get { return m_slots.Count; } }
        public int FriendSlotIdx { get { return m_friendSlotIdx; } }
        public long FriendId { get { return m_friendId; } }
        /// <summary>
        /// ClearFriendSlot sets the id to 0, so any positive id means a friend is placed.
        /// </summary>
        public bool IsExistFriend { get { return (FriendId > 0); } }
        public int SmonId { get; private set; }
        #endregion // 프로퍼티


        #region 공개 메서드

        /// <summary>
        /// Looks up the deck data, then builds SlotSize zero entries, clears the friend mark and
        /// resets the summon id. The other constructors rely on this starting state.
        /// </summary>
        public CharacterDeckInfo(IGameCharacterManager characterManager,DeckType deckType)
        {
            m_characterManager = characterManager;

            m_deckData = Singleton<GameData>.Instance.GetDeckData(deckType);
            if( m_deckData == null )
            {
                // Construction continues after the assert; with SlotSize 0 the slot list stays
                // empty.
                DalnoTix.LogErrorFormat(isAssert: true, format: "Not found DeckData( {0} )", args: deckType);
            }

            m_slots = new List<long>(SlotSize);
            for (var i = 0; i < SlotSize; ++i)
            {
                m_slots.Add(0);
            }

            ClearFriendSlot();
            SetSmonId(0);
        }

        /// <summary>
        /// The packet always carries six slots, but only the first SlotSize are copied. For
        /// example, with SlotSize 5, Slot6 is ignored.
        /// </summary>
        public CharacterDeckInfo(IGameCharacterManager characterManager, PkDeckInfo deckInfo)
            : this(characterManager, (DeckType) deckInfo.Type)
        {
            var slotUidList = new List<long>(6)
            {
                deckInfo.Slot1,
                deckInfo.Slot2,
                deckInfo.Slot3,
                deckInfo.Slot4,
                deckInfo.Slot5,
                deckInfo.Slot6
            };


            for (var i = 0; i < SlotSize; ++i)
            {
                // Any slot past the sixth gets 0, because the packet has nothing for it.
                m_slots[i] = i < slotUidList.Count ? slotUidList[i] : 0;
            }

            SetSmonId(deckInfo.SummonedCreatureId);
        }

        /// <summary>
        /// A shorter list leaves the trailing slots at 0, and extra entries are dropped. The summon
        /// id stays 0 from the base constructor.
        /// </summary>
        public CharacterDeckInfo (IGameCharacterManager characterManager,
                                  DeckType deckType,
                                  List<long> slotUidList)
            :this(characterManager, deckType)
        {
            for (var i = 0; i < SlotSize; ++i)
            {
                m_slots[i] = i < slotUidList.Count ? slotUidList[i] : 0;
            }
        }

        /// <summary>
        /// 패킷 덱 정보 생성 후 패킷 정보 리턴
        /// </summary>
        public PkDeckInfo ExportPkDeckInfo()
        {
            // GetSlotbyPkInfo returns 0 for the friend slot and for indexes the deck lacks, so a
            // 4-slot deck sends 0 in Slot5 and Slot6.
            var pkDeckInfo = new PkDeckInfo
            {
                Type = (int) Type,
                Slot1 = GetSlotbyPkInfo(0),
                Slot2 = GetSlotbyPkInfo(1),
                Slot3 = GetSlotbyPkInfo(2),
                Slot4 = GetSlotbyPkInfo(3),
                Slot5 = GetSlotbyPkInfo(4),
                Slot6 = GetSlotbyPkInfo(5),
                SummonedCreatureId = SmonId
            };

            return pkDeckInfo;
        }
        /// <summary>
        /// 유닛 Uid들의 Enumerator를 가져옵니다.
        /// </summary>
        /// <returns>챌린지 매니저에서 Foreach 문이나 LINQ등으로 순회 가능하게 만든다.</returns>
        public IEnumerable<long> GetEnumerator()
        {
            // Returns the live slot list rather than a copy, so callers see later slot changes,
            // including 0 for empty slots.
            return m_slots;
        }

        /// <summary>
        /// 비어 있는지
        /// </summary>
        public bool IsEmpty()
        {
            // The friend slot counts as occupied even when its entry is 0, so a deck holding only
            // a friend is not empty.
            for (var i = 0; i < m_slots.Count; ++i)
            {
                var uid = m_slots[i];
                if (uid > 0 || m_friendSlotIdx == i)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 유저 영웅 존재 여부
        /// </summary>
        public bool IsExistUserHero()
        {
            // Only non-friend slots with a positive UID count as user heroes.
            for (var i = 0; i < m_slots.Count; ++i)
            {
                var uid = m_slots[i];
                if (uid > 0 && m_friendSlotIdx != i)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsFullUserSlot()
        {
            // In a guild dungeon the last slot is skipped. For example, with 5 slots only indexes
            // 0 to 3 are checked, and the friend slot counts as filled.
            var slotSize = Type != DeckType.GuildDungeon ? m_slots.Count : m_slots.Count - 1;  // 길드던전에서는 마지막 슬롯이 claimSlot 이라서 제외합니다.

            for (var i = 0; i < slotSize; ++i)
            {
                var uid = m_slots[i];
                if (uid == 0 && m_friendSlotIdx != i)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 친구 영웅 슬롯이 가득 찼는지 확인
        /// </summary>
        /// <returns>사용중인 슬롯의 존재 유무</returns>
        public bool IsFullFriendSlot()
        {
            // 친구 캐릭터가 이미 존재할 경우
            if (this.IsExistFriend)
                return true;

            // 길드던에서는 추가 슬롯이 없으므로 체크하지 않습니다.
            if (Type == DeckType.GuildDungeon)
                return false;

            // Once no friend is placed, any zero entry means a friend could still be placed,
            // matching how InsertFriendCharacter searches.
            for (var i = 0; i < m_slots.Count; i++)
            {
                if (m_slots[i] == 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 캐릭터UID 포함 여부
        /// </summary>
        public bool Contain(long uid)
        {
            // Plain value search, so Contain(0) is true whenever any slot is empty.
            return m_slots.Contains(uid);
        }

        /// <summary>
        /// uid를 이용하여 Index 가져오기
        /// </summary>
        public int GetSlotIndex(long uid)
        {
            // Returns -1 when the UID is absent, or the first matching index if it appears twice.
            return m_slots.FindIndex(0, value => value == uid);
        }

        /// <summary>
        /// 슬롯 Index를 이용하여 캐릭터UID 가져오기
        /// </summary>
        public long GetSlot(int index)
        {
            if (index < 0 || index >= m_slots.Count)
            {
                DalnoTix.LogErrorFormat(isAssert: true, format: "CharacterDeckInfo::GetSlot - Not Exist SlotIndex : {0}", args: index);
                // -1 sets a bad index apart from 0, which means an empty slot.
                return -1;
            }
            return m_slots[index];
        }

        /// <summary>
        /// 슬롯 Index를 이용하여 캐릭터UID 설정하기
        /// </summary>
        public bool SetSlot(int index, long uid)
        {
            if (index < 0 || index >= m_slots.Count) 
            {
                DalnoTix.LogErrorFormat(isAssert: true, format: "CharacterDeckInfo::SetSlot - Not Exist SlotIndex : {0}", args: index);
                return false;
            }

            // Writing 0 skips the same-kind check, and so does a UID the manager cannot resolve.
            // The check looks at every non-friend slot, including the target slot, so a hero
            // cannot replace another of its own kind in place.
            if( !IsAllowSameHero && uid > 0)
            {
                GameCharacterInfo characterInfo = m_characterManager.GetCharacterInfo(uid);
                if( characterInfo != null && IsExistHeroOfSameKind(characterInfo.CharacterData) )
                {
                    return false;
                }
            }

            m_slots[index] = uid;
            return true;
        }

        /// <summary>
        /// 슬롯 Index를 이용하여 슬롯을 비우기
        /// </summary>
        public void ClearSlot(int index)
        {
            // SetSlot with 0 always passes the same-kind check, so only a bad index can stop the
            // write. Clearing the friend's index also removes the friend mark.
            SetSlot(index, 0);

            if (index == m_friendSlotIdx)
            {
                ClearFriendSlot();
            }
        }

        /// <summary>
        /// 첫번째 빈 슬롯의 인덱스 가져오기
        /// ex) 인덱스 2번째가 첫번째 빈 슬롯일 경우 2번째 인덱스 처리
        /// </summary>
        public int InsertCharacter(long uid)
        {
            // Searches for the first empty non-friend slot. Guild dungeons leave out the last slot
            // here too.
            var slotSize = Type != DeckType.GuildDungeon ? m_slots.Count : m_slots.Count - 1;  // 길드던전에서는 마지막 슬롯이 claimSlot 이라서 제외합니다.

            for (int i = 0; i < slotSize; ++i)
            {
                if (m_slots[i] <= 0 && i != m_friendSlotIdx)
                {
                    if (SetSlot(i, uid))
                    {
                        return i;
                    }
                    else
                    {
                        // The same-kind refusal does not depend on the slot index, so trying a
                        // later empty slot would fail the same way. The method gives up with -1.
                        break;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 서버로 보낼 슬롯 uid 처리
        /// </summary>
        public long GetSlotbyPkInfo(int index)
        {
            // The friend slot is never sent as a user character, so it exports as 0.
            if (index < 0 || index >= m_slots.Count || index == m_friendSlotIdx)
            {
                return 0;
            }

            return m_slots[index];
        }

        /// <summary>
        /// 유저 캐릭이 수평몬으로 등록하였다면 제거
        /// </summary>
        public void Refresh()
        {
            // Clears each non-friend slot whose UID the manager no longer resolves. When
            // duplicates are forbidden, it clears a slot whose kind also appears in another slot.
            // For example, if slots 1 and 3 hold the same kind, slot 1 is cleared first, and slot
            // 3 then has no match and stays.
            for( int i=0;i<m_slots.Count;++i)
            {
                if( i != m_friendSlotIdx )
                {
                    long uid = m_slots[i];
                    GameCharacterInfo info = m_characterManager.GetCharacterInfo(uid);
                    if( info == null )
                    {
                        ClearSlot(i);
                    }
                    else if( IsAllowSameHero == false)
                    {
                        if( IsExistHeroOfSameKind(info.CharacterData, i) )
                        {
                            ClearSlot(i);
                        }
                    }
                }
            }
        }
        #endregion //공개 메서드


        #region 친구 덱 정보 관련 메서드

        /// <summary>
        /// 친구 캐릭터 삽입 후 슬롯 인덱스를 반환한다.
        /// </summary>
        public int InsertFriendCharacter(long friendId, ChrID chrID)
        {
            // 길드던전의 경우 마지막 슬롯인 집행슬롯을 고려하여 슬롯 위치를 반환합니다.
            if (this.Type == DeckType.GuildDungeon)
            {
                // Guild dungeon friends may only take the last slot; if it holds a positive UID
                // the call returns -1.
                var slotIdx = m_slots.Count - 1;

                if (m_slots[slotIdx] <= 0)
                {
                    // Any earlier friend mark is replaced, because only one index is stored.
                    SetFriendSlot(slotIdx, friendId, chrID);
                    return slotIdx;
                }

                return -1;
            }

            for (int i = 0; i < m_slots.Count; i++)
            {
                // Takes the first entry of 0 or below; the friend's id goes into the friend
                // fields, not into m_slots.
                if (m_slots[i] <= 0)
                {
                    SetFriendSlot(i, friendId, chrID);
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 친구 캐릭터 슬롯을 비운다.
        /// </summary>
        public void ClearFriendSlot()
        {
            // Index -1 and id 0 together mean no friend; IsExistFriend and IsFriendSlot both
            // depend on this.
            SetFriendSlot(-1, 0 , ChrID.None);
        }

        /// <summary>
        /// 해당 슬롯 인덱스가 친구 캐릭터 슬롯인지 반환한다.
        /// </summary>
        public bool IsFriendSlot(int index)
        {
            return index == m_friendSlotIdx;
        }

        public void SetSmonId(int smonId)
        {
            SmonId = smonId;
        }

        #endregion // 친구 덱 정보 관련 메서드


        #region 비공개 메서드

        /// <summary>
        /// Skips exceptSlot, the friend slot, empty slots and UIDs the manager cannot resolve.
        /// Refresh passes exceptSlot so a hero is not matched against itself.
        /// </summary>
        public bool IsExistHeroOfSameKind(CharacterData characterData, int exceptSlot = -1)
        {
            if( characterData == null )
            {
                return false;
            }

            for( int i = 0; i < m_slots.Count; ++i )
            {
                if( exceptSlot == i )
                    continue;
                if( i != m_friendSlotIdx )
                {
                    long uid = m_slots[i];
                    if( uid > 0 )
                    {
                        GameCharacterInfo characterInfo = m_characterManager.GetCharacterInfo(uid);
                        if( characterInfo != null)
                        {
                            if(IsHeroOfSameKind(characterInfo.CharacterData, characterData))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        bool IsHeroOfSameKind(CharacterData data1, CharacterData data2)
        {
            if( data1 == null || data2 == null )
            {
                return false;
            }

            // An awakened character is compared by its origin id, so it counts as the same kind as
            // its unawakened form.
            ChrID kind1 = GameData.IsAwaken(data1) ? data1.OriginChr : data1.ID;
            ChrID kind2 = GameData.IsAwaken(data2) ? data2.OriginChr : data2.ID;

            return kind1 == kind2;
        }

        /// <summary>
        /// All three friend fields are always written together, keeping the index and id
        /// consistent.
        /// </summary>
        private void SetFriendSlot (int slotIdx, long friendId, ChrID chrID)
        {
            m_friendSlotIdx = slotIdx;
            m_friendId = friendId;
            m_friendChrID = chrID;
        }
  #endregion // 비공개 메서드
    }
}
