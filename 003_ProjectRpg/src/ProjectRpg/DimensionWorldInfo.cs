/*
 * Holds the client-side state of one world: its dungeons in ascending DungeonID order, chained to
 * each other, plus a close time and play counts that only event worlds use. The constructor loads
 * every dungeon of the world from game data. It then walks the sorted list once to link each
 * dungeon to its neighbours. SetLastClearDungeon relies on those links: when it clears dungeons,
 * each cleared one unlocks the dungeon after it. Clear drops the dungeons and the world data,
 * after which WorldID and WorldType fall back to None.
 */
using Protocol;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProjectRpg
{
    public class DimensionWorldInfo
    {
        /// <summary>
        /// Keyed by DungeonID, so enumeration and Values indexing run in ascending ID order. Index
        /// 0 is the lowest ID, which callers treat as the world's first dungeon.
        /// </summary>
        private readonly SortedList<DungeonID, DungeonStateInfo> m_sortedDungeonStateInfoList;
        private DateTime m_worldCloseTime;        

        public DimensionWorldInfo(WorldData worldData)
        {
            m_sortedDungeonStateInfoList = new SortedList<DungeonID, DungeonStateInfo>();
            WorldData = worldData;
            // Starts at the current server time so RemainTime has a defined end point until
            // SetRemainTime sets the real one.
            m_worldCloseTime = Singleton<ServerTime>.Instance.CurServerTime;

            List<DungeonData> dataList = Singleton<GameData>.Instance.GetDungeonDataList(WorldID);
            if (null != dataList && dataList.Count > 0)
            {
                // 던전 데이터 리스트로부터 설정.
                foreach (DungeonData data in dataList)
                {
                    DungeonStateInfo info = new DungeonStateInfo(data);
                    // SortedList.Add throws ArgumentException on a repeated DungeonID, so a
                    // duplicate in the data list aborts construction.
                    m_sortedDungeonStateInfoList.Add(data.ID, info);
                }

                DungeonStateInfo prevInfo = null;
                // Links neighbours in ascending key order. For dungeons 101, 102 and 103 this
                // gives 101.Prev null, 101.Next 102, 102.Next 103 and 103.Next null.
                foreach (KeyValuePair<DungeonID, DungeonStateInfo> pair in m_sortedDungeonStateInfoList)
                {
                    pair.Value.SetPrevDungeonInfo(prevInfo);
                    if (null != prevInfo)
                    {
                        prevInfo.SetNextDungeonInfo(pair.Value);
                    }
                    prevInfo = pair.Value;
                }
            }
            else
            {
                m_sortedDungeonStateInfoList.Clear();
            }
        }

        #region -- Public Properties --
        public WorldID WorldID 
        { 
            get 
            {
                if (null == WorldData)
                {
                    return WorldID.None;
                }
                return WorldData.ID;
            } 
        }

        public WorldType WorldType
        {
            get
            {
                if (null == WorldData)
                {
                    return WorldType.None;
                }
                return WorldData.WorldType;
            }
        }

        public WorldData WorldData { get; private set; }
        public TimeSpan RemainTime 
        { 
            get 
            {
                if (false == IsUseRemainTime)
                {
                    // TimeSpan.MinValue marks "not used" for worlds other than Event; callers
                    // should check IsUseRemainTime rather than the value.
                    return TimeSpan.MinValue;
                }
                return Singleton<ServerTime>.Instance.GetRemainTime(m_worldCloseTime);
            }
        }

        /// <summary>
        /// 남은 시간 사용 여부.
        /// </summary>
        public bool IsUseRemainTime
        {
            get { return WorldType.Event == WorldType; }
        }

        /// <summary>
        /// 이벤트 월드에서만 사용.
        /// 플레이 가능 횟수
        /// </summary>
        public int PlayableNum { get; private set; }

        /// <summary>
        /// 이벤트 월드에서만 사용.
        /// 현재 플레이 횟수
        /// </summary>
        public int CurrentPlayNum { get; private set; }

        #endregion

        #region -- Public Methods --

        public void Clear()
        {
            m_sortedDungeonStateInfoList.Clear();
            WorldData = null;
        }

        public void SetRemainTime(TimeSpan remainTime)
        {
            // Ignored for worlds other than Event, so there the close time stays at construction
            // time.
            if (true == IsUseRemainTime)
            {
                m_worldCloseTime = Singleton<ServerTime>.Instance.GetEndTime(remainTime);
            }
        }

        // 던전 정보 Getter.
        public DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
        {
            if (false == m_sortedDungeonStateInfoList.ContainsKey(dungeonID))
            {
                return null;
            }

            return m_sortedDungeonStateInfoList[dungeonID];
        }

        // 인덱스로 던전 정보 가져오기.
        public DungeonStateInfo GetDungeonStateInfoByIndex(int index)
        {
            if (index < 0 || index >= m_sortedDungeonStateInfoList.Count)
            {
                return null;
            }

            // Values is indexed in key order, so index 0 returns the lowest DungeonID.
            return m_sortedDungeonStateInfoList.Values[index];
        }

        // 던전 정보 getter.
        public IList<DungeonStateInfo> GetDungeonStateInfoList()
        {
            // Returns the SortedList's own read-only Values view, not a copy, so it reflects later
            // changes such as Clear.
            return m_sortedDungeonStateInfoList.Values;
        }

        public DungeonStateInfo GetLastDungeonStateInfo()
        {
            if (m_sortedDungeonStateInfoList.Count <= 0)
            {
                return null;
            }

            return m_sortedDungeonStateInfoList.Values[m_sortedDungeonStateInfoList.Count - 1];
        }

        // 마지막 클리어 던전 셋업.
        public void SetLastClearDungeon(DungeonID lastDungeonID)
        {
            foreach (KeyValuePair<DungeonID, DungeonStateInfo> pair in m_sortedDungeonStateInfoList)
            {
                // The comparison uses the enum's numeric value. With dungeons 101 to 105 and
                // lastDungeonID 103, dungeons 101 to 103 are marked clear. Through 103's SetClear,
                // 104 moves from Lock to Battle, while 105 stays locked.
                if (pair.Key <= lastDungeonID)
                {
                    pair.Value.SetClear(true);
                }
            }
        }

        public void SetEventDungeonInfo(int playableNum, int currentPlayNum)
        {
            PlayableNum = playableNum;
            CurrentPlayNum = currentPlayNum;
        }

        public void SetEventDungeonClear()
        {
            // Counts one more play locally; PlayableNum is not checked here.
            ++CurrentPlayNum;
        }

        #endregion
    }
}
