/*
 * Tracks one dungeon's progress: whether it is locked or playable, whether it is cleared, its star
 * rank, its boss flag, and links to previous, next and bonus dungeons. DimensionWorldInfo wires
 * the prev/next links, and SetClear uses them to unlock the following dungeon and any bonus
 * dungeon. The world type, looked up once at construction, decides whether the close time applies,
 * which is only for secret worlds. Star rank comes from GetClearRank, based on clear time and
 * deaths.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    public class DungeonStateInfo
    {
        public enum DungeonState
        {
            Lock,
            Battle
        }

        private DateTime m_dungeonCloseTime;
        /// <summary>
        /// Clear-time limit, in seconds, for the time star in GetClearRank.
        /// </summary>
        private const double ClearTimeforRank = 70;

        public DungeonStateInfo(DungeonData dungeonData)
        {
            DungeonData = dungeonData;
            PrevInfo = null;
            NextInfo = null;
            BonusDungeonInfo = null;
            IsClear = false;
            State = DungeonState.Lock;
            CurClearRank = 0;
            MaxClearRank = 0;

            // A dungeon whose world is absent from game data gets WorldType.None, so
            // IsUseRemainTime is false for it.
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(DungeonData.WorldID);
            WorldType = null != worldData ? worldData.WorldType : WorldType.None;

            TopRankerInfo = null;
            // Runs last, after DungeonData is set, since it reads DungeonData.ID.
            SetDungeonBossState();
        }

        public DungeonStateInfo PrevInfo { get; private set; }
        public DungeonStateInfo NextInfo { get; private set; }
        public DungeonStateInfo BonusDungeonInfo { get; private set; }

        #region -- Public Properites --
        public DungeonID DungeonID 
        {
            get 
            {
                if (null == DungeonData)
                {
                    return DungeonID.None;
                }
                return DungeonData.ID;                
            } 
        }

        public WorldID WorldID
        {
            get 
            {
                if (null == DungeonData)
                {
                    return WorldID.None;
                }
                return DungeonData.WorldID;
            }
        }

        public WorldType WorldType { get; private set; }
        public DungeonData DungeonData { get; private set; }
        public DungeonState State { get; private set; }
        public bool IsClear { get; private set; }
        public bool IsBoss { get; private set; }
        public int MaxClearRank { get; private set; }
        public int CurClearRank { get; private set; }

        public TimeSpan RemainTime 
        { 
            get 
            {
                if (false == IsUseRemainTime)
                {
                    // TimeSpan.MinValue signals no time limit for dungeons outside secret worlds.
                    return TimeSpan.MinValue;
                }

                return Singleton<ServerTime>.Instance.GetRemainTime(m_dungeonCloseTime);
            }
        }

        /// <summary>
        /// 남은 시간 사용 여부.
        /// </summary>
        public bool IsUseRemainTime
        {
            get { return WorldType.Secret == WorldType; }
        }

        // 큰 균열 1등 랭커 정보
        public DungeonRankerInfo TopRankerInfo { get; private set; }
        #endregion

        #region Public Methods
        public void SetPrevDungeonInfo(DungeonStateInfo dungeonInfo)
        {
            PrevInfo = dungeonInfo;            
        }

        public void SetNextDungeonInfo(DungeonStateInfo dungeonInfo)
        {
            NextInfo = dungeonInfo;            
        }

        public void SetBonusDungeonInfo(DungeonStateInfo dungeonInfo)
        {
            BonusDungeonInfo = dungeonInfo;   
        }

        public void SetClear(bool isClear)
        {
            // The flag is stored as given, but the unlocking below runs for false too.
            IsClear= isClear;

            // Clearing implies the dungeon itself is open, so a locked one moves to Battle.
            if (DungeonState.Lock == State)
            {
                SetBattleState();
            }

            // Only Lock is promoted: a neighbour already in Battle is left alone, and nothing is
            // set back to Lock here.
            if (null != NextInfo && DungeonState.Lock == NextInfo.State)
            {
                NextInfo.SetBattleState();
            }

            if (null != BonusDungeonInfo && DungeonState.Lock == BonusDungeonInfo.State)
            {
                BonusDungeonInfo.SetBattleState();
            }
        }

        public void SetLockState()
        {
            State = DungeonState.Lock;
        }

        public void SetBattleState()
        {
            State = DungeonState.Battle;
        }

        // 남은 시간 셋업
        public void SetRemainTime(TimeSpan remainTime)
        {
            // Ignored unless the dungeon's world is Secret.
            if (true == IsUseRemainTime)
            {
                m_dungeonCloseTime = Singleton<ServerTime>.Instance.GetEndTime(remainTime);
            }
        }

        // 큰 균열 1등 랭커 셋업
        public void SetTopRankerInfo(PkTrialDungeonRankerInfo rankerInfo)
        {
            // A missing ranker and a player uid of 0 both mean there is no top ranker.
            if (null == rankerInfo || 0 == rankerInfo.PlayerUid)
            {
                ClearTopRankerInfo();
            }
            else
            {
                TopRankerInfo = new DungeonRankerInfo(rankerInfo);
            }
        }

        public void SetTopRankerInfo(long uid, string nickname, int lv, TimeSpan clearTime, int ranking, GameCharacterInfo representativeCharacterInfo)
        {
            TopRankerInfo = new DungeonRankerInfo(uid, nickname, lv, clearTime, ranking, representativeCharacterInfo);
        }

        // 큰 균열 1등 랭커 클리어
        public void ClearTopRankerInfo()
        {
            TopRankerInfo = null;
        }

        // dev : 테스트.
        public void SetClearRank(int rank)
        {
            CurClearRank = rank;
            // CurClearRank always takes the latest rank, even a lower one, while MaxClearRank only
            // rises. For example, ranks 3 then 2 leave Cur at 2 and Max at 3.
            if(CurClearRank > MaxClearRank)
            {
                MaxClearRank = rank;
            }
        }

        // 별 등급 셋업.
        public void SetClearRank(int deathPlayerCount, TimeSpan clearTime)
        {
            int rank = GetClearRank(deathPlayerCount, clearTime);
            SetClearRank(rank);
        }

        public static int GetClearRank(int deathPlayerCount, TimeSpan clearTime)
        {          
            // Rank runs from 1 to 3: one base star, one for clearing within 70 seconds inclusive,
            // and one for no deaths. Example: 65 s with one death gives 2; 70 s with no deaths
            // gives 3; 71 s with two deaths gives 1.
            int rank = 1;

            if (clearTime <= TimeSpan.FromSeconds(ClearTimeforRank))
            {
                ++rank;
            }

            if (0 == deathPlayerCount)
            {
                ++rank;
            }

            return rank;
        }
        #endregion

        #region Private Methods
        // 보스 스테이지 여부
        private void SetDungeonBossState()
        {
            DungeonLevelData level = Singleton<GameData>.Instance.GetDungeonLevelData(DungeonData.ID);

            // Without level data the method returns early, and IsBoss keeps its default of false.
            if (null == level)
            {
                DalnoTix.LogWarning(string.Format("Can't Find DungeonLevelData!!! - DungeonID : {0}", DungeonData.ID), false);
                return;
            }

            IsBoss = false;
            
            // Stops at the first respawn flagged as boss in any stage.
            foreach (StageData stage in level.StageDatas)
            {
                foreach (RespawnData respawn in stage.RespawnDatas)
                {
                    if (respawn.IsBoss)
                    {
                        IsBoss = true;
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
