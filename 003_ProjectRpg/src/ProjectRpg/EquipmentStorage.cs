/*
 * Holds the player's equipment pieces, built from protocol item records. They are indexed by
 * unique id, by equip type and by set item id, and also kept in a flat list that is walked to
 * count unequipped pieces against the storage limit. Initialize reads the limit from GameData and
 * loads the first batch; AddEquipmentInfos and Remove keep all four collections in step. The
 * storage subscribes to each stored EquipmentInfo's equip-change event, so equipping or
 * unequipping a piece recounts UnequippedCount, and Remove unsubscribes before it drops the item.
 */
using Protocol;
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    class EquipmentStorage
    {
        public int MaxStorageSize { get; private set; }
        public int UnequippedCount { get; private set; }
        /// <summary>
        /// Storage is full once unequipped pieces reach the limit; equipped pieces don't count.
        /// Example: with a limit of 100 and 100 unequipped pieces it is full, however many more
        /// pieces are equipped.
        /// </summary>
        public bool IsFull { get { return UnequippedCount >= MaxStorageSize; } }
        public IEnumerable<EquipmentInfo> EquipmentInfoEnumerable { get { return m_equipmentInfoDictionary.Values; } }

        readonly private Dictionary<long, EquipmentInfo> m_equipmentInfoDictionary = new Dictionary<long, EquipmentInfo>();
        /// <summary>
        /// Holds the same items as the dictionary, in insertion order; RefreshUnequippedCount walks
        /// this list.
        /// </summary>
        readonly private List<EquipmentInfo> m_equipmentInfoList = new List<EquipmentInfo>();
        /// <summary>
        /// Buckets by equip type. A bucket emptied by Remove stays in place, so a lookup can return
        /// an empty list rather than null.
        /// </summary>
        readonly private Dictionary<EquipType, List<EquipmentInfo>> m_equipTypeDictionary = new Dictionary<EquipType, List<EquipmentInfo>>();
        /// <summary>
        /// Only items whose IsSetItem is true are placed in buckets here.
        /// </summary>
        readonly private Dictionary<SetItemID, List<EquipmentInfo>> m_setItemDictionary = new Dictionary<SetItemID, List<EquipmentInfo>>();

        public EquipmentStorage()
        {
        }

        /// <summary>
        /// The limit is read as a float constant and truncated to an int. A null collection leaves
        /// no items added and the count at zero. Entries that already exist are not cleared here.
        /// </summary>
        public void Initialize(IEnumerable<PkEquipItemInfo> equipItemInfos)
        {
            MaxStorageSize = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.MaxEquipmentInventory);
            UnequippedCount = 0;

            if (equipItemInfos == null)
            {
                return;
            }

            AddEquipmentInfos(equipItemInfos);
        }

        /// <summary>
        /// Items are added one at a time without recounting, and the unequipped count is rebuilt
        /// once at the end of the batch.
        /// </summary>
        public void AddEquipmentInfos(IEnumerable<PkEquipItemInfo> equipItemInfos)
        {
            foreach (PkEquipItemInfo info in equipItemInfos)
            {
                AddEquipmentInfo(info);
            }
            RefreshUnequippedCount();
        }

        public EquipmentInfo GetEquipmentInfo(long uid)
        {
            EquipmentInfo equipmentInfo;
            if (m_equipmentInfoDictionary.TryGetValue(uid, out equipmentInfo))
            {
                return equipmentInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns the live bucket, not a copy, so a caller that changes it changes the index.
        /// Returns null when no item of that type was ever added.
        /// </summary>
        public List<EquipmentInfo> GetEquipmentInfoList(EquipType equipType)
        {
            List<EquipmentInfo> list;
            if (m_equipTypeDictionary.TryGetValue(equipType, out list))
            {
                return list;
            }
            return null;
        }

        /// <summary>
        /// FindAll builds a new list holding only the unequipped pieces. The result is null only
        /// when the bucket doesn't exist.
        /// </summary>
        public List<EquipmentInfo> GetUnequippedInfoList(EquipType equipType)
        {
            var l = GetEquipmentInfoList(equipType);
            if (l == null)
                return null;
            return l.FindAll(info => !info.IsEquipped);
        }

        public List<EquipmentInfo> GetEquipmentInfoList(SetItemID setItemID)
        {
            List<EquipmentInfo> list;
            if (m_setItemDictionary.TryGetValue(setItemID, out list))
            {
                return list;
            }
            return null;
        }

        public List<EquipmentInfo> GetUnequippedInfoList(SetItemID setItemID)
        {
            var l = GetEquipmentInfoList(setItemID);
            if (l == null)
                return null;
            return l.FindAll(info => !info.IsEquipped);
        }

        public bool IsExist(long uid)
        {
            return m_equipmentInfoDictionary.ContainsKey(uid);
        }

        /// <summary>
        /// Unknown uids are ignored. The set bucket is changed only for set items, which matches
        /// how AddEquipmentInfo filled it.
        /// </summary>
        public void Remove(long uid)
        {
            var info = GetEquipmentInfo(uid);

            if (info == null)
            {
                return;
            }

            info.OnActionEquip -= OnEventChangedEquip;

            m_equipmentInfoDictionary.Remove(uid);
            m_equipmentInfoList.Remove(info);

            var tl = GetEquipmentInfoList(info.Type);
            if (tl != null)
                tl.Remove(info);

            if (info.IsSetItem)
            {
                var sl = GetEquipmentInfoList(info.Data.SetItemID);
                if (sl != null)
                    sl.Remove(info);
            }

            RefreshUnequippedCount();
        }

        void OnEventChangedEquip(bool isEquip)
        {
            RefreshUnequippedCount();
        }

        /// <summary>
        /// A duplicate uid or an equip item id of 0 is rejected with a logged error before anything
        /// is stored, which keeps the four collections consistent. The refresh flag defaults to
        /// false because AddEquipmentInfos recounts after the whole batch.
        /// </summary>
        private void AddEquipmentInfo(PkEquipItemInfo equipItemInfo, bool isRefreshUnequipCount = false)
        {
            if (m_equipmentInfoDictionary.ContainsKey(equipItemInfo.Uid) || equipItemInfo.EquipItemId == 0)
            {
                DalnoTix.LogError("failed add equipment : already exist : uid(" + equipItemInfo.Uid + "), equipID(" + equipItemInfo.EquipItemId + ")", true);
                return;
            }

            EquipmentInfo info = new EquipmentInfo(equipItemInfo);

            // Remove undoes this subscription; without that, a removed info would keep triggering
            // recounts.
            info.OnActionEquip += OnEventChangedEquip;

            m_equipmentInfoDictionary.Add(equipItemInfo.Uid, info);
            m_equipmentInfoList.Add(info);

            List<EquipmentInfo> infoList;

            if (m_equipTypeDictionary.TryGetValue(info.Type, out infoList))
            {
                infoList.Add(info);
            }
            else
            {
                m_equipTypeDictionary.Add(info.Type, new List<EquipmentInfo> { info });
            }

            if (info.IsSetItem)
            {
                if (m_setItemDictionary.TryGetValue(info.Data.SetItemID, out infoList))
                {
                    infoList.Add(info);
                }
                else
                {
                    m_setItemDictionary.Add(info.Data.SetItemID, new List<EquipmentInfo> { info });
                }
            }

            if (isRefreshUnequipCount)
            {
                RefreshUnequippedCount();
            }
        }

        /// <summary>
        /// Recounts from scratch over the flat list, so the count stays correct after any mix of
        /// adds, removes and equip changes.
        /// </summary>
        private void RefreshUnequippedCount()
        {
            UnequippedCount = 0;

            foreach (EquipmentInfo info in m_equipmentInfoList)
            {
                if (info.IsEquipped == false)
                {
                    UnequippedCount++;
                }
            }
        }
    }
}
