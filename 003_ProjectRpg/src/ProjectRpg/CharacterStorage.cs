/*
 * Holds the characters kept in storage as a plain list, with no UID index and no duplicate check.
 * It also holds a secure unlock slot count and two pending lists of UIDs queued to move into
 * storage or back to the inventory. The UI side fills and empties the pending lists with Add,
 * Remove and Clear. ReqMoveTo then sends one list to the server through GameRequest: inventory
 * moves go as RemoveList and storage moves as AddList. Sending does not clear either pending list.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterStorage
    {
        #region 타입

        /// <summary>
        /// None names no list; queries with it return false, and add, remove and clear do nothing.
        /// </summary>
        public enum MoveToListType : int
        {
            /// <summary> 이동 리스트에 없음 </summary>
            None=0, 
            /// <summary> 인벤토리로 이동 </summary>
            Inventory, 
            /// <summary> 창고로 이동 </summary>
            Storage   
        };

        #endregion // 타입


        #region 필드

        private readonly SecureInteger m_secureUnlockCharacterStorageSlotCount = new SecureInteger(SecureID.CharacterManagerUnlockCharacterStorageSlotCount);

        // 창고에 등록된 캐릭터 정보
        private readonly List<GameCharacterInfo> m_characterInfoList = new List<GameCharacterInfo>();

        /// <summary>
        /// Pending UIDs in order. Add does not check for duplicates, and Remove takes out only the
        /// first occurrence.
        /// </summary>
        private readonly List<long> m_movetoStorageList   = new List<long>();
        private readonly List<long> m_movetoInventoryList = new List<long>();
        #endregion // 필드


        #region 프로퍼티

        /// <summary>
        /// Compared against the storage maximum from game data, not the inventory one.
        /// </summary>
        public bool IsMaxSlotCount { get { return UnlockSlotCount >= Singleton<GameData>.Instance.MaxCharacterStorageSlotCount; }}
        public int  UnlockSlotCount
        {
            get { return m_secureUnlockCharacterStorageSlotCount.GetValue(); }
            private set { m_secureUnlockCharacterStorageSlotCount.SetValue(value); }
        }

        public int CharacterCount { get { return m_characterInfoList.Count; }}
        #endregion // 프로퍼티


        #region 공개 메서드

        public void Clear()
        {
            ClearCharacterInfoList();
            ClearMoveToListAll();
        }
        /// <summary>
        /// 모든 유닛 정보 가져오기
        /// </summary>
        public IEnumerable<GameCharacterInfo> GetCharacterInfos()
        {
            return m_characterInfoList;
        }

        /// <summary>
        /// 유닛 정보 추가
        /// </summary>
        public void AddGameCharacterInfo(GameCharacterInfo characterInfo)
        {
            // Unlike the inventory, the same info can be added twice because nothing checks for
            // duplicates.
            if (characterInfo == null)
            {
                DalnoTix.LogError("failed add game character info to storage : info is null");
                return;
            }

            m_characterInfoList.Add(characterInfo);
        }


        /// <summary>
        /// 잠금 해제된 슬롯 개수 설정
        /// </summary>
        public void SetUnlockSlotCount(int unlockSlotCount)
        {
            UnlockSlotCount = unlockSlotCount;
        }

        /// <summary>
        /// 이동 리스트에 포함되어 있는지 확인후 결과값 반환
        /// </summary>
        public bool IsContainMoveToList(long uId,MoveToListType type)
        {
            switch(type)
            {
                // An empty list short-circuits to false before searching.
                case MoveToListType.Inventory : return m_movetoInventoryList.Count != 0 && m_movetoInventoryList.Contains(uId);
                case MoveToListType.Storage   : return m_movetoStorageList.Count != 0 && m_movetoStorageList.Contains(uId);    
                default:                        return false;
                
            }
        }

        /// <summary>
        /// 이동 리스트( inventory, storage )에 캐릭터UID 저장
        /// </summary>
        public void AddMoveToList(long uId,MoveToListType type)
        {
            switch(type)
            {
                case MoveToListType.Inventory : m_movetoInventoryList.Add(uId); break;
                case MoveToListType.Storage : m_movetoStorageList.Add(uId); break;
            }
        }

        /// <summary>
        /// 이동 리스트( inventory, storage )에서 캐릭터UID 삭제
        /// </summary>
        public void RemoveToList(long uId,MoveToListType type)
        {
            switch(type)
            {
                case MoveToListType.Inventory : m_movetoInventoryList.Remove(uId); break;
                case MoveToListType.Storage : m_movetoStorageList.Remove(uId); break;
            }
        }

        /// <summary>
        /// 이동 리스트( inventory, storage ) clear
        /// </summary>
        public void ClearMoveToListAll()
        {
            m_movetoInventoryList.Clear();
            m_movetoStorageList.Clear();            
        }

        /// <summary>
        /// 이동 리스트( inventory, storage ) clear
        /// </summary>
        public void ClearMoveToList(MoveToListType type)
        {
            switch(type)
            {
                case MoveToListType.Inventory : m_movetoInventoryList.Clear(); break;
                case MoveToListType.Storage : m_movetoStorageList.Clear(); break;
            }
        }

        /// <summary>
        /// [S]<->[I]로 이동 요청
        /// </summary>
        public void ReqMoveTo(MoveToListType type)
        {
            switch(type)
            {
                case MoveToListType.Inventory :
                    if(m_movetoInventoryList.Count > 0)
                    {
                        // The pending list itself is placed into the request rather than a copy.
                        // Moving back to the inventory is sent as removal from storage.
                        Singleton<GameRequest>.Instance.UpdateCharacterStorage(new PkReqUpdateCharacterStorage() { RemoveList = m_movetoInventoryList });
                    }
                    break;
                case MoveToListType.Storage :
                    if(m_movetoStorageList.Count > 0)
                    {
                        // Moving into storage is sent as an addition, using the storage pending
                        // list.
                        Singleton<GameRequest>.Instance.UpdateCharacterStorage(new PkReqUpdateCharacterStorage() { AddList = m_movetoStorageList });
                    }
                    break;
            }
        }
        #endregion //공개 메서드


        #region 비공개 메서드
        private void ClearCharacterInfoList()
        {
            // Returns early when the list is already empty.
            if (m_characterInfoList.Count == 0)
                return;

            m_characterInfoList.Clear();
        }

        /// <summary>
        /// Removes the first entry equal to the given info; does nothing if it is absent or null.
        /// </summary>
        public void ClearCharacterInfo(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
                return;

            m_characterInfoList.Remove(characterInfo);
        }
        #endregion //비공개 메서드
    }
}
