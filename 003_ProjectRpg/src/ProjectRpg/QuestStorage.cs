/*
 * Tracks the client's quest states in a list (insertion order) and a dictionary keyed by quest ID,
 * and both always hold the same QuestInfo objects. Initialize rebuilds them in two steps. First
 * every root quest from the group storage is added as Open. Then each main quest from the server
 * is refreshed, the earlier quests in its group are closed, and its next quest is opened.
 * AddOrRefresh is the single entry point for state changes and calls
 * QuestController.OnQuestComplete when an existing quest moves into Complete.
 */
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    internal class QuestStorage
    {
        private readonly List<QuestInfo> m_questInfoList = new List<QuestInfo>();

        private readonly Dictionary<int, QuestInfo> m_questDictionary = new Dictionary<int, QuestInfo>();

        private readonly QuestGroupStorage m_questGroupStorage = new QuestGroupStorage();


        /// <summary>
        /// 서버에서 내려온 퀘스트 정보로 초기화를 합니다.
        /// 1. 퀘스트그룹 스토리지 초기화
        /// 2. 서버에서 내려온 퀘스트단위로 로직을 처리합니다.
        /// 서버에서 내려온 퀘스트의 그룹 정보를 참조하며,
        /// RootQuest면 종료조건을 체크
        /// RootQuest가 아니면 현재위치보다 낮은것은 모두 Close시킴.
        /// </summary>
        /// <param name="quests">Quests.</param>
        public void Initialize(List<PkQuestInfo> quests)
        {
            // Clear empties only the quest collections, so the group storage is reinitialized
            // separately before its root IDs are read.
            Clear();
            m_questGroupStorage.Initialize();

            var clientQuests = m_questGroupStorage.GetRootQuestIds();
            foreach (var root in clientQuests)
            {
                // Root quests are seeded as Open with no condition values; server entries for the
                // same IDs later refresh these objects instead of adding duplicates.
                AddOrRefresh((int) root, ClientQuestState.Open, null);
            }
            
            // With no server quests the storage keeps just the Open root quests.
            if (quests == null || quests.Count == 0)
            {
                return;
            }

            

            // Entries are processed in server order, and a later entry can refresh quests already
            // set by an earlier one (a Close or Open from a group neighbour), so the final states
            // depend on that order.
            for (int i = 0; i < quests.Count; ++i)
            {
                var quest = quests[i];
                // Only main quests drive group progression; other quest types are skipped and not
                // stored by this loop.
                if (quest.QuestType == QuestType.QtMainQuest)
                {
                    AddOrRefresh(quest.QuestId, quest.State, quest.ConditionValList);

                    var curQuest = (QuestID) quest.QuestId;

                    var groupInfo = m_questGroupStorage.GetQuestGroupInfo(curQuest);
                    if (groupInfo == null)
                        continue;

                    if(groupInfo.RootQuestID == curQuest)
                    {
                        // A root quest unlocks its successor only when it succeeded and its group
                        // has more than one quest; GetNextQuest returning 0 means there is no
                        // successor.
                        if(quest.State == QuestState.SUCCESS && groupInfo.QuestCount > 1)
                        {
                            var nextQuest = groupInfo.GetNextQuest(curQuest);
                            if(nextQuest != 0)
                                AddOrRefresh((int)nextQuest, ClientQuestState.Open, null);
                        }
                    }
                    else
                    {
                        var questList = groupInfo.GetQuestList();
                        if (questList != null)
                        {
                            // Every group quest listed before the current one is marked Close,
                            // stopping at the current quest; if the current quest is absent from
                            // the list, the whole list is closed. Example: group [A, B, C] with B
                            // reported SUCCESS closes A and opens C.
                            foreach (var q in questList)
                            {
                                if (q == curQuest)
                                    break;

                                AddOrRefresh((int)q, ClientQuestState.Close, null);
                            }
                        }

                        if(quest.State == QuestState.SUCCESS)
                        {
                            var nextQuest = groupInfo.GetNextQuest(curQuest);
                            if(nextQuest != 0)                            
                                AddOrRefresh((int)nextQuest, ClientQuestState.Open, null);
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            m_questInfoList.Clear();
            m_questDictionary.Clear();
        }

        public void AddOrRefresh(int questID, ClientQuestState state, List<int> conditionValList, bool isNotify = false)
        {
            QuestInfo questInfo;
            if (m_questDictionary.TryGetValue(questID, out questInfo))
            {
                var preState = questInfo.State;
                questInfo.Refresh(state, conditionValList, isNotify);

                CheckQuestComplete(preState, questInfo);
            }
            else
            {
                // A newly created quest is not checked for completion, so one that arrives already
                // Complete does not raise OnQuestComplete.
                questInfo = new QuestInfo(questID, state, conditionValList);
                if (questInfo != null)
                {
                    m_questInfoList.Add(questInfo);
                    m_questDictionary.Add(questID, questInfo);
                }
            }
        }

        public void Remove(int questID)
        {
            QuestInfo questInfo;
            if (m_questDictionary.TryGetValue(questID, out questInfo))
            {
                // Removal keeps the list and dictionary in step; List.Remove is a linear search by
                // reference.
                m_questInfoList.Remove(questInfo);
                m_questDictionary.Remove(questID);
            }
        }

        public QuestInfo GetQuestInfo(int questID)
        {
            QuestInfo questInfo;
            if (m_questDictionary.TryGetValue(questID, out questInfo))
            {
                return questInfo;
            }
            return null;
        }

		public IEnumerable<QuestInfo> GetEnumerable()
        {
            // Returns the live list, so adding or removing quests while a caller enumerates it
            // makes the enumerator throw.
            return m_questInfoList;
        }

        public int GetCompletedQuestCount()
        {
            int result = 0;
            foreach (var quest in m_questInfoList)
            {
                if(quest.State == ClientQuestState.Complete)
                    result++;
            }

            return result;
        }

        public void CheckReqClearDungeon()
        {
            foreach (var quest in m_questInfoList)
            {
                // Every stored quest, whatever its state, is asked to check its clear requirement.
                quest.CheckReqClear();
            }
        }

        private void CheckQuestComplete(ClientQuestState preState, QuestInfo questInfo)
        {
            // Fires only on a transition: refreshing a quest that was already Complete does not
            // notify again.
            if (preState != questInfo.State && questInfo.State == ClientQuestState.Complete)
            {
                QuestController.Instance.OnQuestComplete(questInfo);
            }
        }
    }
}
