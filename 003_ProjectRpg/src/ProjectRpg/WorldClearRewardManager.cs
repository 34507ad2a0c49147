using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// Holds the world-clear rewards already collected. Each id is stored at most once, so the list
    /// doubles as a set.
    /// </summary>
    public class WorldClearRewardManager
    {
        private readonly List<WorldClearRewardID> m_receivedRewardIds = new List<WorldClearRewardID>();

        public WorldClearRewardManager()
        {
        }

        /// <summary>
        /// 최종 수령한 보상 정보 셋업.
        /// </summary>
        /// <param name="receivedRewardIds"></param>
        public void SetupReceivedRewardIds(List<int> receivedRewardIds)
        {
            // Replaces the state rather than merging into it. A null list leaves nothing recorded
            // as received.
            m_receivedRewardIds.Clear();
            if (null != receivedRewardIds)
            {
                foreach (int rewardInformation in receivedRewardIds)
                {
                    // Each raw int is cast straight to WorldClearRewardID. Repeated ids are
                    // dropped by AddReceivedRewardId.
                    AddReceivedRewardId((WorldClearRewardID)rewardInformation);
                }
            }
        }

        /// <summary>
        /// 이글 보상 수령 정보 업데이트.
        /// </summary>
        /// <param name="clearDungeonID"></param>
        public void UpdateReceivedRewardId(DungeonID clearDungeonID)
        {
            // A dungeon with no reward row in the table is ignored, so nothing gets recorded for
            // it.
            WorldClearRewardData data = Singleton<GameData>.Instance.GetWorldClearRewardData(clearDungeonID);
            if (null == data)
            {
                return;
            }
            AddReceivedRewardId(data.ID);
        }

        /// <summary>
        /// 해당 월드 클리어 보상 수령했는지 확인.
        /// </summary>
        /// <param name="worldClearRewardId"></param>
        /// <returns></returns>
        public bool IsReceiveReward(WorldClearRewardID worldClearRewardId)
        {
            return true == m_receivedRewardIds.Contains(worldClearRewardId);
        }

        /// <summary>
        /// 해당 던전 클리어 보상 수령했는지 확인.
        /// </summary>
        /// <param name="dungeonID"></param>
        /// <returns></returns>
        public bool IsReceiveReward(DungeonID dungeonID)
        {
            // A dungeon with no reward row reports false, the same as a reward not yet collected.
            WorldClearRewardData data = Singleton<GameData>.Instance.GetWorldClearRewardData(dungeonID);
            if (null == data)
            {
                return false;
            }
            return IsReceiveReward(data.ID);
        }

        /// <summary>
        /// 월드 클리어 보상 수령 정보에 추가.
        /// </summary>
        /// <param name="rewardID"></param>
        private void AddReceivedRewardId(WorldClearRewardID rewardID)
        {
            // This guard keeps ids unique. Contains is a linear scan, so the cost grows with the
            // number of rewards received.
            if (true == m_receivedRewardIds.Contains(rewardID))
            {
                return;
            }

            m_receivedRewardIds.Add(rewardID);
        }
    }
}
