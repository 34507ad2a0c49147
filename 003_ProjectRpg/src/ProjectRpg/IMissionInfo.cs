/*
 * One quest mission's type, ID, text, state, condition, rewards and move target, with refresh from
 * a state and condition values, closing, and a reward-type check.
 */
using Protocol;
using System.Collections.Generic;

namespace ProjectRpg
{
    public interface IMissionInfo
    {
        QuestType QuestType { get; }
        int QuestID { get; }
        StringID NameStringID { get; }
        StringID DescStringID { get; }
        ClientQuestState State { get; }
        MissionCondition Condition { get; }
        List<RewardInfo> RewardInfos { get; }
        MissionMoveID MissionMoveID { get; }

        void Refresh(ClientQuestState state, List<int> conditionValList);

        void CloseMission();

        bool IsRewardInclude(ItemType itemType);
    }
}
