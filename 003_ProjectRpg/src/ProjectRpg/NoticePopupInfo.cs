/*
 * Records, for each event-shop package, the day of year its notice popup was last marked, and
 * persists it in PlayerPrefs. LoadInfos reads the eight listed packages into memory.
 * NeedNoticePopup compares a stored day with the server's current day of year.
 * SetAndSaveNoticePopupInfo updates memory and then PlayerPrefs. GetInfo creates entries on
 * demand, so lookups never return null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectRpg
{
    public class NoticePopupInfo
    {
        /// <summary>
        /// Start of every PlayerPrefs key; GetKey appends the package's integer value after a
        /// semicolon.
        /// </summary>
        private const string NoticePopupKeyPrefix = "NoticePopup";
        private static readonly char[] NoticePopupDataSeparator = { ';' };

        private readonly Dictionary<ShopEventDataID, EventShopNoticeInfo> m_eventShopNoticeInfoDictionary = new Dictionary<ShopEventDataID, EventShopNoticeInfo>();

        public NoticePopupInfo()
        {
        }

        public void LoadInfos()
        {
            // Cleared first so memory holds exactly what PlayerPrefs stores for each listed
            // package.
            m_eventShopNoticeInfoDictionary.Clear();
            LoadInfo(ShopEventDataID.EquipmentPackage);
            LoadInfo(ShopEventDataID.LegendMoonStonePackage);
            LoadInfo(ShopEventDataID.SkillPackage);
            LoadInfo(ShopEventDataID.SpecialPackage1);
            LoadInfo(ShopEventDataID.SpecialPackage2);
            LoadInfo(ShopEventDataID.FiveStarPackage);
            LoadInfo(ShopEventDataID.RubyGoldPackage);
            LoadInfo(ShopEventDataID.GrowthPackage);
        }

        public void SetAndSaveNoticePopupInfo(ShopEventDataID shopEventDataId, int dayOfYear)
        {
            SetNoticePopupInfo(shopEventDataId, dayOfYear);
            SaveInfo(shopEventDataId, dayOfYear);
        }

        /// <summary>
        /// True when the stored day differs from today's. A package never saved holds 0, so it
        /// compares unequal to a server day such as 120.
        /// </summary>
        public bool NeedNoticePopup(ShopEventDataID shopEventDataID)
        {
            EventShopNoticeInfo eventInfo = GetInfo(shopEventDataID);
            return eventInfo.DayOfYear != Singleton<ServerTime>.Instance.CurServerTime.DayOfYear;
        }

        private void SetNoticePopupInfo(ShopEventDataID shopEventDataId, int dayOfYear)
        {
            EventShopNoticeInfo eventInfo = GetInfo(shopEventDataId);
            eventInfo.SetDayOfYear(dayOfYear);
        }

        private void SaveInfo(ShopEventDataID shopEventDataId, int dayOfYear)
        {
            // ShopEventDataID.None yields an empty key and is not saved, though SetNoticePopupInfo
            // has already updated memory.
            string key = GetKey(shopEventDataId);
            if (string.IsNullOrEmpty(key))
                return;

            PlayerPrefs.SetInt(key, dayOfYear);
            PlayerPrefs.Save();
        }

        private EventShopNoticeInfo LoadInfo(ShopEventDataID shopEventDataID)
        {
            string key = GetKey(shopEventDataID);
            if (string.IsNullOrEmpty(key))
                return null;

            // Defaults to 0 when nothing was ever saved under the key.
            int dayOfYear = PlayerPrefs.GetInt(key, 0);

            EventShopNoticeInfo eventInfo = GetInfo(shopEventDataID);
            eventInfo.SetDayOfYear(dayOfYear);

            return eventInfo;
        }

        /// <summary>
        /// TryGetValue leaves null on a miss. A new zero-day entry is then stored, so even unlisted
        /// IDs get an entry.
        /// </summary>
        private EventShopNoticeInfo GetInfo(ShopEventDataID shopEventDataID)
        {
            EventShopNoticeInfo eventInfo;
            m_eventShopNoticeInfoDictionary.TryGetValue(shopEventDataID, out eventInfo);
            if (eventInfo == null)
            {
                eventInfo = new EventShopNoticeInfo(shopEventDataID);
                m_eventShopNoticeInfoDictionary.Add(shopEventDataID, eventInfo);
            }

            return eventInfo;
        }

        private string GetKey(ShopEventDataID shopEventDataID)
        {
            if (shopEventDataID == ShopEventDataID.None)
            {
                return string.Empty;
            }

            // For example, an ID with integer value 3 gives "NoticePopup;3".
            return string.Format("{0};{1}", NoticePopupKeyPrefix, (int)shopEventDataID);
        }

        /// <summary>
        /// Mutable per-package record of the last day the popup was marked.
        /// </summary>
        public class EventShopNoticeInfo
        {
            public ShopEventDataID EventShopID;
            public int DayOfYear;

            public EventShopNoticeInfo(ShopEventDataID eventShopID)
            {
                this.EventShopID = eventShopID;
                this.DayOfYear = 0;
            }

            public void SetDayOfYear(int dayOfYear)
            {
                this.DayOfYear = dayOfYear;
            }
        }
    }
}
