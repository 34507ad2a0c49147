/*
 * Keeps client-side state for timed buff items, shop event notices and server events, and decides
 * whether event-shop package popups should be shown. Shop notices come from the server list first,
 * then from fixed GameData entries that span the current month, then from season, roulette and
 * panel events derived from server events and quests. A check every ten seconds drops expired
 * buffs, and reaching level 30 drops level-up tickets. Removals and refreshes are announced
 * through C# events.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ProjectRpg
{
    /// <summary>
    /// Wraps a protocol buff item and stores an absolute end time, so the remaining time is
    /// recomputed against server time each time it is read.
    /// </summary>
    public class BuffItemInfo
    {
        public BuffItemInfo(PkBuffItemInfo buffItemInfo)
        {
            Uid = buffItemInfo.Uid;
            BuffItemID = buffItemInfo.BuffItemId;
            BuffItemData = Singleton<GameData>.Instance.GetBuffItemData((BuffItemID)buffItemInfo.BuffItemId);

            // The reported remaining time is turned into an end time now; RemainTime later
            // measures from the current server time up to that end.
            Refresh(buffItemInfo.RemainTime);
        }

        public BuffItemData BuffItemData { get; private set; }

        public int BuffItemID { get; private set; }

        private DateTime m_endTime;

        /// <summary>
        /// 남은 시간.
        /// </summary>
        public TimeSpan RemainTime { get { return Singleton<ServerTime>.Instance.GetRemainTime(m_endTime); } }

        /// <summary>
        /// 정보 업데이트 (남은 시간)
        /// </summary>
        /// <param name="remainTimeSpan"></param>
        public void Refresh(TimeSpan remainTimeSpan)
        {
            // Replaces the end time, so a server update with a new remaining time restarts the
            // countdown.
            m_endTime = Singleton<ServerTime>.Instance.GetEndTime(remainTimeSpan);
        }

        public long Uid { get; private set; }
    }

    /// <summary>
    /// 이벤트 상점 아이템 bool 정보 클래스
    /// </summary>
    public class EventNoticeInfo
    {
        public EventNoticeInfo(PkEventInfo pkEventInfo)
        {
            Refresh(pkEventInfo);
        }

        /// <summary>
        /// Builds a notice for a fixed-schedule event that has no server data; its window is the
        /// current server month.
        /// </summary>
        public EventNoticeInfo(int eventId)
        {
            EventId = eventId;
            RefreshByFixedData();
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public int EventId { get; private set; }

        /// <summary>
        /// 정보 업데이트 (서버통신)
        /// </summary>
        /// <param name="pkEventInfo"></param>
        public void Refresh(PkEventInfo pkEventInfo)
        {
            StartTime = pkEventInfo.StartTime;
            EndTime = pkEventInfo.EndTime;
            EventId = pkEventInfo.EventId;
        }

        /// <summary>
        /// 고정 데이터에 의해 정보 업데이트
        /// </summary>
        public void RefreshByFixedData()
        {
            DateTime current = Singleton<ServerTime>.Instance.CurServerTime;
            // Moves back to the first day of the current month and keeps the time of day. Example:
            // on the 17th, AddDays(-16) lands on the 1st.
            StartTime = current.AddDays(1 - current.Day);
            // Last day of the current month: from 1 March, adding a month gives 1 April, and
            // subtracting one day gives 31 March.
            EndTime = StartTime.AddMonths(1).AddDays(-1);
        }
    }

    /// <summary>
    /// 서버에서 랜덤으로 걸리는 이벤트들, 이벤트 던전 관리 클래스
    /// </summary>
    public class ServerEventInfo
    {
        /// <summary>
        /// The event type and param from the packet pick the buff data in GameData. BuffData can be
        /// null, in which case ServerBuffID reports None.
        /// </summary>
        public ServerEventInfo(PkServerEventInfo pkServerEventInfo)
        {
            EventType = (ServerEventType)pkServerEventInfo.EventType;
            Param = pkServerEventInfo.Param;

            RefreshEndTime(pkServerEventInfo.RemainTime);
            BuffData = Singleton<GameData>.Instance.GetData((ServerEventType)pkServerEventInfo.EventType, pkServerEventInfo.Param);
        }

        public ServerBuffID ServerBuffID { get { return null == BuffData ? ServerBuffID.None : BuffData.ID; } }

        public ServerEventType EventType { get; private set; }

        public int Param { get; private set; }

        private DateTime m_endTime;

        /// <summary>
        /// 남은 시간
        /// </summary>
        public TimeSpan RemainTime { get { return Singleton<ServerTime>.Instance.GetRemainTime(m_endTime); } }

        /// <summary>
        /// 종료되는 시간
        /// </summary>
        public DateTime EndTime { get { return m_endTime; } }

        /// <summary>
        /// 적용되는 버프 정보
        /// </summary>
        public ServerBuffData BuffData { get; private set; }

        public void RefreshEndTime(TimeSpan remainTimeSpan)
        {
            m_endTime = Singleton<ServerTime>.Instance.GetEndTime(remainTimeSpan);
        }
    }

    public class GameEventManager : Singleton<GameEventManager>
    {
        /// <summary>
        /// 이벤트 리스트.
        /// </summary>
        private Dictionary<ShopEventDataID, EventNoticeInfo> m_gameEventDictionary = new Dictionary<ShopEventDataID, EventNoticeInfo>();

        /// <summary>
        /// Active buff items by uid. Initialize skips entries that have already run out, and the
        /// periodic check removes entries that run out later.
        /// </summary>
        private Dictionary<long, BuffItemInfo> m_buffItemDictionary = new Dictionary<long, BuffItemInfo>();

        public event Action OnActionRefreshBuffItem;
        /// <summary>
        /// Receives the removed uids. In the periodic and level-up paths this is the shared
        /// m_removeBuffItemList, which is cleared right after the call, so a listener must copy it
        /// to keep it.
        /// </summary>
        public event Action<List<long>> OnActionRemoveBuffItems;
        public event Action OnActionRefreshEventItem;
        /// <summary>
        /// Raised with the type and param that were passed to RemoveServerEventInfo, and only when
        /// an event was actually removed.
        /// </summary>
        public event Action<ServerEventType, int> OnActionRemoveServerEvent;

        /// <summary>
        /// 서버 이벤트 리스트
        /// </summary>
        private List<ServerEventInfo> m_serverEventInfoList = new List<ServerEventInfo>();

        /// <summary>
        /// Reads as already noticed whenever the starter package is missing from the event list,
        /// including after CheckValidStarterPack has just removed it because of its age or stock.
        /// In that case no popup is asked for.
        /// </summary>
        public bool AlreadyNoticeStarterPack
        {
            get
            {
                CheckValidStarterPack();
                if (m_gameEventDictionary.ContainsKey(ShopEventDataID.StarterPackage) == false)
                    return true;

                return m_alreadyNoticeStartPack;
            }
        }
        

        /// <summary>
        /// These flags are set when a package popup opens. NeedNoticeEventShopPopup reads them, and
        /// Initialize resets them all to false.
        /// </summary>
        bool m_alreadyNoticeStartPack = false;
        bool m_alreadyNoticeLegendPack = false;
        bool m_alreadyNoticeEquipPack = false;
        bool m_alreadyNoticeSkegonPack = false;
        bool m_alreadyNoticeSpecialPack01 = false;
        bool m_alreadyNoticeSpecialPack02 = false;
        bool m_alreadyNoticeFiveStarPack = false;
        bool m_alreadyNoticeGrowthPack = false;
        bool m_alreadyNoticeRubyGoldPack = false;

        /// <summary>
        /// Buffs at or past zero remaining time are skipped. The event list must be built before
        /// the server events, because RefreshServerEventList ends in RefreshSeasonEvent, which adds
        /// entries to the dictionary that RefreshEventList clears.
        /// </summary>
        public void Initialize(List<PkBuffItemInfo> buffItemInfos, List<PkEventInfo> eventInfos, List<PkServerEventInfo> serverEventInfos)                                    
        {
            m_buffItemDictionary.Clear();
                        
            if (buffItemInfos != null)
            {
                foreach (var pair in buffItemInfos)
                {
                    if (TimeSpan.Zero >= pair.RemainTime)
                    {
                        continue;
                    }

                    m_buffItemDictionary.Add(pair.Uid, new BuffItemInfo(pair));
                }
            }

            RefreshEventList(eventInfos);
            RefreshServerEventList(serverEventInfos);

            m_alreadyNoticeStartPack = false;
            m_alreadyNoticeLegendPack = false;
            m_alreadyNoticeEquipPack = false;
            m_alreadyNoticeSkegonPack = false;
            m_alreadyNoticeSpecialPack01 = false;
            m_alreadyNoticeSpecialPack02 = false;
            m_alreadyNoticeFiveStarPack = false;
            m_alreadyNoticeGrowthPack = false;
            m_alreadyNoticeRubyGoldPack = false;
        }

        /// <summary>
        /// 이벤트 상점 아이템 리스트를 반환한다.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EventNoticeInfo> GetGameEventList()
        {
            return m_gameEventDictionary.Values;
        }

        /// <summary>
        /// Casts the int to ShopEventDataID and returns null when no entry exists for it.
        /// </summary>
        public EventNoticeInfo GetEventNoticeInfo(int eventId)
        {
            EventNoticeInfo result;
            m_gameEventDictionary.TryGetValue((ShopEventDataID)eventId, out result);
            return result;
        }

        public IEnumerable<BuffItemInfo> GetBuffItems()
        {
            return m_buffItemDictionary.Values;
        }

        public BuffItemInfo GetBuffItem(long buffItemUid)
        {
            BuffItemInfo result;
            m_buffItemDictionary.TryGetValue(buffItemUid, out result);
            return result;
        }

        /// <summary>
        /// Listeners are sent a one-element list whether or not the uid was stored.
        /// </summary>
        public void RemoveBuffItem(long buffItemUid)
        {
            m_buffItemDictionary.Remove(buffItemUid);

            if (OnActionRemoveBuffItems != null)
            {
                OnActionRemoveBuffItems(new List<long> { buffItemUid });
            }
        }

        /// <summary>
        /// A null list is ignored and the refresh event is not raised. Known uids get a new end
        /// time and unknown ones are added; nothing is removed here. The refresh event fires once,
        /// after the whole list.
        /// </summary>
        public void UpdateBuffItemInfoList(List<PkBuffItemInfo> buffItemInfoList)
        {
            if (buffItemInfoList == null)
                return;

            foreach (PkBuffItemInfo buffItemInfo in buffItemInfoList)
            {
                BuffItemInfo info;
                if (m_buffItemDictionary.TryGetValue(buffItemInfo.Uid, out info))
                {
                    info.Refresh(buffItemInfo.RemainTime);
                }
                else
                {
                    m_buffItemDictionary.Add(buffItemInfo.Uid, new BuffItemInfo(buffItemInfo));
                }
            }

            if (OnActionRefreshBuffItem != null)
            {
                OnActionRefreshBuffItem();
            }
        }

        public IEnumerable<ServerEventInfo> GetServerEventList()
        {
            return m_serverEventInfoList;
        }

        /// <summary>
        /// For season drop, free dungeon AP and discounted dungeon AP events the param must also
        /// match. For any other type the first event of that type is returned and param is ignored.
        /// Example: IsOngoingServerEvent(RouletteEvent) with the default -1 still finds a roulette
        /// event.
        /// </summary>
        public ServerEventInfo GetServerEventInfo(ServerEventType eventType, int param)
        {
            switch(eventType)
            {
                case ServerEventType.SeasonEventDrop:
                case ServerEventType.FreeDungeonAp:
                case ServerEventType.DiscountDungeon1Ap:
                    return m_serverEventInfoList.Find(info => info.EventType == eventType && info.Param == param);
            }
            return m_serverEventInfoList.Find(info=> info.EventType == eventType);
        }

        /// <summary>
        /// Removes only the first matching event.
        /// </summary>
        public void RemoveServerEventInfo(ServerEventType eventType, int param)
        {
            var info = GetServerEventInfo(eventType, param);

            if (info != null)
            {
                m_serverEventInfoList.Remove(info);

                if (OnActionRemoveServerEvent != null)
                {
                    OnActionRemoveServerEvent(eventType, param);
                }
            }
        }

        /// <summary>
        /// Returns true only when a matching event exists and its remaining time is above zero.
        /// </summary>
        public bool IsOngoingServerEvent(ServerEventType eventType, int param = -1)
        {
            var info = GetServerEventInfo(eventType, param);
            return info != null ? info.RemainTime > TimeSpan.Zero : false;
        }

        /// <summary>
        /// 서버 통신으로 이벤트 상점 리스트를 갱신한다.
        /// </summary>
        public void ReqEventList()
        {
            // Queues the request; the reply comes back through OnResEventList, which is registered
            // in OnEnable.
            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetEventList);
        }

        /// <summary>
        /// The flag is set only when the popup loads, so a failed load leaves the package eligible
        /// for notice. Unlike the other package popups, this one gets no start mode call.
        /// </summary>
        public bool ReqOpenStarterPack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUI02>();
            if (popup == null)
                return false;

            m_alreadyNoticeStartPack = true;
            return true; 
        }

        public bool ReqOpenLegendMoonStonePack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUI07>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeLegendPack = true;
            return true;
        }

        public bool ReqOpenEquipPack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUI05>();
            if(popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeEquipPack = true;
            return true;
        }

        public bool ReqOpenSkegonPack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUI06>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeSkegonPack = true;
            return true;
        }

        public bool ReqOpenSpecialPack01()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUISpecial01>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeSpecialPack01 = true;
            return true;
        }

        public bool ReqOpenSpecialPack02()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUISpecial02>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeSpecialPack02 = true;
            return true;
        }

        public bool ReqOpenFiveStartPack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUIStar5>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeFiveStarPack = true;
            return true;
        }

        public bool ReqOpenGrowthPack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUIGrowth>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeGrowthPack = true;
            return true;
        }

        public bool ReqRubyGoldPack()
        {
            var popup = UIManager.Instance.LoadUI<EventPopupUIRubyGold>();
            if (popup == null)
                return false;

            popup.SetStartMode();
            m_alreadyNoticeRubyGoldPack = true;
            return true;
        }

        /// <summary>
        /// A package already shown this session returns false first. Otherwise the package must be
        /// in the current event list, and the player's notice-popup options decide. The starter
        /// package has no case here; its flag is read through AlreadyNoticeStarterPack.
        /// </summary>
        public bool NeedNoticeEventShopPopup(ShopEventDataID shopEventDataID)
        {
            switch (shopEventDataID)
            {
                case ShopEventDataID.EquipmentPackage:
                    if (m_alreadyNoticeEquipPack)
                        return false;
                    break;
                case ShopEventDataID.LegendMoonStonePackage:
                    if (m_alreadyNoticeLegendPack)
                        return false;
                    break;
                case ShopEventDataID.SkillPackage:
                    if (m_alreadyNoticeSkegonPack)
                        return false;
                    break;
                case ShopEventDataID.SpecialPackage1:
                    if (m_alreadyNoticeSpecialPack01)
                        return false;
                    break;
                case ShopEventDataID.SpecialPackage2:
                    if (m_alreadyNoticeSpecialPack02)
                        return false;
                    break;
                case ShopEventDataID.FiveStarPackage:
                    if (m_alreadyNoticeFiveStarPack)
                        return false;
                    break;
                case ShopEventDataID.GrowthPackage:
                    if (m_alreadyNoticeGrowthPack)
                        return false;
                    break;
                case ShopEventDataID.RubyGoldPackage:
                    if (m_alreadyNoticeRubyGoldPack)
                        return false;
                    break;
            }

            if (m_gameEventDictionary.ContainsKey(shopEventDataID))
            {
                return Singleton<GameOptionInfo>.Instance.NoticePopupInfo.NeedNoticePopup(shopEventDataID);
            }

            return false;
        }

        /// <summary>
        /// 이벤트 상점 리스트를 갱신한다.
        /// </summary>
        /// <param name="eventInfoList"></param>
        private void RefreshEventList(List<PkEventInfo> eventInfoList)
        {
            m_gameEventDictionary.Clear();
            
            if (eventInfoList != null)
            {
                foreach (PkEventInfo pkEventInfo in eventInfoList)
                {
                    // A duplicate event id in the server list makes Dictionary.Add throw.
                    m_gameEventDictionary.Add((ShopEventDataID)pkEventInfo.EventId, new EventNoticeInfo(pkEventInfo));
                }
            }

            foreach (ShopEventData eventdata in Singleton<GameData>.Instance.ShopEventDataList)
            {
                if (ShopEventDataID.None == eventdata.ID)
                    continue;

                if (eventdata.IsFixed == false)
                    continue;

                if (m_gameEventDictionary.ContainsKey(eventdata.ID))
                {
                    m_gameEventDictionary[eventdata.ID].RefreshByFixedData();
                }
                else
                {
                    m_gameEventDictionary.Add(eventdata.ID, new EventNoticeInfo((int)eventdata.ID));
                }
            }

            CheckValidStarterPack();
        }

        /// <summary>
        /// Adds shop notices derived from server events and quests: one for each season goods id
        /// that has a matching season drop event, one for a roulette event and one for the default
        /// event mission panel. Each notice takes the end time of its source; only the panel notice
        /// also gets a start time.
        /// </summary>
        private void RefreshSeasonEvent()
        {
            // 시즌이벤트 갱신
            Array arraySeasonEventGoodsID = Enum.GetValues(typeof(SeasonEventGoodsID));
            foreach (SeasonEventGoodsID eventType in arraySeasonEventGoodsID)
            {
                // The param must match here, because season drop is one of the types
                // GetServerEventInfo matches by param.
                ServerEventInfo serverEventInfo = GetServerEventInfo(ServerEventType.SeasonEventDrop, (int)eventType);
                if (serverEventInfo == null)
                {
                    continue;
                }

                PkEventInfo pkEventInfo = new PkEventInfo();
                pkEventInfo.EndTime = serverEventInfo.EndTime;

                // Only Halloween and winter goods map to a shop entry; any other goods id adds
                // nothing.
                switch (eventType)
                {
                    case SeasonEventGoodsID.HalloweenGoods:
                        {
                            pkEventInfo.EventId = ((int)ShopEventDataID.HalloweenEventGoodsShop);
                            m_gameEventDictionary.Add(ShopEventDataID.HalloweenEventGoodsShop, new EventNoticeInfo(pkEventInfo));
                        }
                        break;
                    case SeasonEventGoodsID.WinterEventGoods:
                        {
                            pkEventInfo.EventId = ((int)ShopEventDataID.WinterEvent);
                            m_gameEventDictionary.Add(ShopEventDataID.WinterEvent, new EventNoticeInfo(pkEventInfo));
                        }
                        break;
                }
            }

            // GetServerEventInfo matches RouletteEvent by type alone, so the 0 passed here is not
            // compared.
            var ServerEventInfo = GetServerEventInfo(ServerEventType.RouletteEvent, 0);
            if (null != ServerEventInfo)
            {
                PkEventInfo pkEventInfo = new PkEventInfo();
                pkEventInfo.EndTime = ServerEventInfo.EndTime;
                pkEventInfo.EventId = ((int)ShopEventDataID.RouletteEvent);
                m_gameEventDictionary.Add(ShopEventDataID.RouletteEvent, new EventNoticeInfo(pkEventInfo));
            }

            var panel = Singleton<QuestController>.Instance.GetDefaultPanelEventMission();
            if (panel != null)
            {
                EventMissionInfo missionInfo = (EventMissionInfo)panel;
                PkEventInfo pkEventInfo = new PkEventInfo();
                pkEventInfo.StartTime = missionInfo.StartTime;
                pkEventInfo.EndTime = missionInfo.EndTime;
                pkEventInfo.EventId = ((int)ShopEventDataID.PanelEvent);
                m_gameEventDictionary.Add(ShopEventDataID.PanelEvent, new EventNoticeInfo(pkEventInfo));
            }
        }

        /// <summary> 
        /// 시즌 이벤트 리스트를 갱신한다.
        /// </summary>
        /// <param name="serverEventInfoList"></param>
        private void RefreshServerEventList(List<PkServerEventInfo> serverEventInfoList)
        {
            // The list is replaced rather than merged, so events missing from a new response
            // disappear.
            m_serverEventInfoList.Clear();
            if (serverEventInfoList != null)
            {
                foreach (PkServerEventInfo serverEventInfo in serverEventInfoList)
                {
                    m_serverEventInfoList.Add(new ServerEventInfo(serverEventInfo));
                }
            }

            // 시즌이벤트 갱신
            RefreshSeasonEvent();
        }

        /// <summary>
        /// When the result check passes, both lists are rebuilt in the same order as in Initialize,
        /// and then listeners are told. When it fails, the stored state stays as it was. The notice
        /// flags are not reset on this path.
        /// </summary>
        void OnResEventList(PkResEventList pkResEventList)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResEventList.Result, pkResEventList.GetType().Name))
            {
                RefreshEventList(pkResEventList.EventInfoList);
                RefreshServerEventList(pkResEventList.ServerEventInfoList);

                if (OnActionRefreshEventItem != null)
                {
                    OnActionRefreshEventItem();
                }
            }
        }

        /// <summary>
        /// Expired uids are collected first and removed in a second loop, because a Dictionary
        /// can't be changed while it is being enumerated.
        /// </summary>
        private void InvokeCheckBuffItemRemainTime()
        {
            foreach (KeyValuePair<long, BuffItemInfo> curItem in m_buffItemDictionary)
            {
                if (TimeSpan.Zero >= curItem.Value.RemainTime)
                {
                    m_removeBuffItemList.Add(curItem.Key);
                }
            }

            foreach (long uid in m_removeBuffItemList)
            {
                m_buffItemDictionary.Remove(uid);
            }

            if (m_removeBuffItemList.Count > 0 && OnActionRemoveBuffItems != null)
            {
                OnActionRemoveBuffItems(m_removeBuffItemList);
            }

            m_removeBuffItemList.Clear();
        }

        /// <summary>
        /// Removes the starter package once local DateTime.Now reaches midnight at the start of the
        /// day 31 days after the player's CreateTime, or when both listed shop items have a
        /// remaining count of zero. Example: a player created at 15:00 on some day loses the
        /// package at 00:00 thirty-one days later.
        /// </summary>
        private void CheckValidStarterPack()
        {
            if (m_gameEventDictionary.ContainsKey(ShopEventDataID.StarterPackage) == false)
                return;

            DateTime expireTime = Singleton<PlayerInfo>.Instance.CreateTime.AddDays(31).Date;
            if (expireTime - DateTime.Now <= TimeSpan.Zero)
            {
                m_gameEventDictionary.Remove(ShopEventDataID.StarterPackage);
                return;
            }

            // Any exception from the lookups or the count reads is caught and ignored, and the
            // package stays listed.
            try
            {
                var shopItem = Singleton<ShopManager>.Instance.GetShopItem(402); //Common
                var shopItem2 = Singleton<ShopManager>.Instance.GetShopItem(403); //Home
                if (shopItem.RemainCount == 0 && shopItem2.RemainCount == 0)
                {
                    m_gameEventDictionary.Remove(ShopEventDataID.StarterPackage);
                }                    
            }
            catch(Exception)
            {
                
            }
        }

        /// <summary>
        /// Scratch list shared by the periodic expiry check and SetLevel; both clear it after
        /// notifying listeners.
        /// </summary>
        private List<long> m_removeBuffItemList = new List<long>();
        /// <summary>
        /// Only at exactly level 30 are all level-up ticket buffs removed; any other level does
        /// nothing.
        /// </summary>
        private void SetLevel(int level)
        {
            if (level == 30)
            {
                m_removeBuffItemList.Clear();
                foreach (KeyValuePair<long, BuffItemInfo> curItem in m_buffItemDictionary)
                {
                    if (curItem.Value.BuffItemID == (int)BuffItemID.LevelUp_Ticket)
                    {
                        m_removeBuffItemList.Add(curItem.Key);
                    }
                }

                foreach (long uid in m_removeBuffItemList)
                {
                    m_buffItemDictionary.Remove(uid);
                }

                if (m_removeBuffItemList.Count > 0 && OnActionRemoveBuffItems != null)
                {
                    OnActionRemoveBuffItems(m_removeBuffItemList);
                }

                m_removeBuffItemList.Clear();
            }
        }

        /// <summary>
        /// Everything registered here is undone in OnDisable. The repeating check first runs 10
        /// seconds after enabling and then every 10 seconds. It is found by its method name, so the
        /// string must match the method.
        /// </summary>
        void OnEnable()
        {
            Singleton<GameRequest>.Instance.OnResEventList += OnResEventList;  // 이벤트 리스트 갱신 이벤트 등록한다.
            Singleton<PlayerInfo>.Instance.OnActionSetLevel += SetLevel;
            InvokeRepeating("InvokeCheckBuffItemRemainTime", 10f, 10f);
        }

        /// <summary>
        /// Each unsubscribe is guarded by that singleton's quitting flag, while the repeating check
        /// is cancelled in every case.
        /// </summary>
        void OnDisable()
        {
            if (false == Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResEventList -= OnResEventList;
            }

            if (false == Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetLevel -= SetLevel;
            }
            CancelInvoke("InvokeCheckBuffItemRemainTime");
        }
    }
}
