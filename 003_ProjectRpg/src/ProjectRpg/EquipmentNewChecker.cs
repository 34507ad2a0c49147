/*
 * Tracks which equipment pieces, by unique id, count as new, and keeps a count of those pieces for
 * each equip type and each set item id so callers can ask whether a category holds any new piece.
 * AddNewEquipmentInfos marks items that arrive in protocol data, looks each one up in GameData and
 * raises both counters. ClearNewEquipCheck unmarks one item and lowers its counters, and
 * ClearNewEquipCheckSet resets all three collections together. A counter starts at 1 when its key
 * first appears and is removed when it reaches zero, so a missing key means there are no new items
 * in that category.
 */
using Protocol;
using System.Collections.Generic;

namespace ProjectRpg
{
    class EquipmentNewChecker
    {
        /// <summary>
        /// 프로토콜에서 날아온 장비처리인지 체크하는 리스트
        /// </summary>
        readonly HashSet<long> m_newEquipCheckSet = new HashSet<long>();

        /// <summary>
        /// Number of new uids for each equip type. EquipType.None is never counted, and an entry is
        /// removed rather than kept at zero.
        /// </summary>
        readonly Dictionary<EquipType, int> m_newEquipTypeCheckDictionary = new Dictionary<EquipType, int>();
        /// <summary>
        /// Number of new uids for each set item id. SetItemID.None is never counted, and an entry
        /// is removed rather than kept at zero.
        /// </summary>
        readonly Dictionary<SetItemID, int> m_newSetItemCheckDictionary = new Dictionary<SetItemID, int>();

        public EquipmentNewChecker()
        {
        }

        /// <summary>
        /// Each uid is counted at most once. An item whose uid is already in the set, or whose
        /// equip item id has no equipment data, is skipped, so repeated packets don't inflate the
        /// counters. Example: two infos with the same uid raise the type counter to 1, not 2.
        /// </summary>
        public void AddNewEquipmentInfos(IEnumerable<PkEquipItemInfo> equipItemInfos)
        {
            foreach (PkEquipItemInfo info in equipItemInfos)
            {
                EquipmentData data = Singleton<GameData>.Instance.GetEquipmentData((EquipmentID)info.EquipItemId);
                if (data == null || m_newEquipCheckSet.Contains(info.Uid))
                {
                    continue;
                }

                m_newEquipCheckSet.Add(info.Uid);
                IncreaseEquipType(data.EquipType);
                IncreaseSetItemID(data.SetItemID);
            }
        }

        public void ClearNewEquipCheckSet()
        {
            m_newEquipCheckSet.Clear();
            m_newEquipTypeCheckDictionary.Clear();
            m_newSetItemCheckDictionary.Clear();
        }

        /// <summary>
        /// The counters are lowered using the info's own Type and Data.SetItemID, so these must
        /// match the equipment data that was counted when the uid was added.
        /// </summary>
        public void ClearNewEquipCheck(EquipmentInfo info)
        {
            m_newEquipCheckSet.Remove(info.UID);
            DecreaseEquipType(info.Type);
            DecreaseSetItemID(info.Data.SetItemID);
        }

        public bool IsExistNewEquipment()
        {
            return m_newEquipCheckSet.Count > 0;
        }

        public bool IsNewEquipment(long uid)
        {
            return m_newEquipCheckSet.Contains(uid);
        }

        /// <summary>
        /// Returns false when the type has no entry, which covers types that never had a new item
        /// as well as types whose count was lowered to zero.
        /// </summary>
        public bool IsExistNewEquipment(EquipType equipType)
        {
            int count;
            if (m_newEquipTypeCheckDictionary.TryGetValue(equipType, out count) == false)
            {
                return false;
            }
            return count > 0;
        }

        public bool IsExistNewEquipment(SetItemID setItemID)
        {
            int count;
            if (m_newSetItemCheckDictionary.TryGetValue(setItemID, out count) == false)
            {
                return false;
            }
            return count > 0;
        }

        private void IncreaseEquipType(EquipType equipType)
        {
            if (EquipType.None == equipType)
            {
                return;
            }

            if (m_newEquipTypeCheckDictionary.ContainsKey(equipType))
            {
                m_newEquipTypeCheckDictionary[equipType]++;
            }
            else
            {
                m_newEquipTypeCheckDictionary.Add(equipType, 1);
            }
        }

        /// <summary>
        /// A missing key is ignored. Otherwise the count drops by one and the entry is removed at
        /// zero: 2 becomes 1 and stays, while 1 becomes 0 and is removed.
        /// </summary>
        private void DecreaseEquipType(EquipType equipType)
        {
            int count;
            if (m_newEquipTypeCheckDictionary.TryGetValue(equipType, out count) == false)
            {
                return;
            }

            count--;

            if (count <= 0)
            {
                m_newEquipTypeCheckDictionary.Remove(equipType);
            }
            else
            {
                m_newEquipTypeCheckDictionary[equipType] = count;
            }
        }

        /// <summary>
        /// Works the same way as IncreaseEquipType, but for set ids; SetItemID.None is not counted.
        /// </summary>
        private void IncreaseSetItemID(SetItemID setItemID)
        {
            if (SetItemID.None == setItemID)
            {
                return;
            }

            if (m_newSetItemCheckDictionary.ContainsKey(setItemID))
            {
                m_newSetItemCheckDictionary[setItemID]++;
            }
            else
            {
                m_newSetItemCheckDictionary.Add(setItemID, 1);
            }
        }

        private void DecreaseSetItemID(SetItemID setItemID)
        {
            int count;
            if (m_newSetItemCheckDictionary.TryGetValue(setItemID, out count) == false)
            {
                return;
            }

            count--;

            if (count <= 0)
            {
                m_newSetItemCheckDictionary.Remove(setItemID);
            }
            else
            {
                m_newSetItemCheckDictionary[setItemID] = count;
            }
        }
    }
}
