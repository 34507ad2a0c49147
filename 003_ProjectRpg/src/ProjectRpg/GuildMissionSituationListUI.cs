/*
 * Builds the contribution ranking rows, keyed by player uid. For id 0, every guild member is
 * listed by total guild exp gained, highest first. For a mission id, members with a record for
 * that mission come first in descending order, then every other member is appended with 0. The
 * list is cleared on each Setup, so rows never carry over between missions.
 */
using System;
using System.Linq;

namespace ProjectRpg
{
    /// <summary>
    /// 길드 미션 기여도 리스트
    /// </summary>
    public class GuildMissionSituationListUI : ScrollListBoxUI<long, GuildMissionSituationListItemUI>
    {
        public void Setup(int guildMissionId)
        {
            ClearListItems();

            if (guildMissionId == 0)
            {
                CreateListbyAllMissionState();
            }
            else
            {
                CreateListbyMissionState(guildMissionId);
            }
        }
        /// <summary>
        /// 전체 미션 기여도 순으로 만들기.
        /// </summary>
        private void CreateListbyAllMissionState()
        {
            // Copies the members into a list so they can be sorted; gains of 50, 200 and 120 are
            // listed as 200, 120, 50.
            var memberInfoList = Singleton<GuildManager>.Instance.GetGuildMemberInfos().ToList();

            // 경험치를 많이 획득한 순으로 정렬
            memberInfoList.Sort((x, y) => y.GainGuildExp.CompareTo(x.GainGuildExp));

            foreach (var memberInfo in memberInfoList)
            {
                var ui = AddListItem(memberInfo.PlayerUid, m_listRoot);
                if (ui != null)
                {
                    ui.Setup(memberInfo.PlayerUid, memberInfo.GainGuildExp);
                }
            }
        }

        /// <summary>
        /// 특정 미션의 진행도를 넣어준다.
        /// </summary>
        private void CreateListbyMissionState(int missionId)
        {
            var missionInfo = Singleton<GuildManager>.Instance.MissionController.GetMissionInfo(missionId);
            // An unknown mission id leaves the list empty, without even the zero rows.
            if (missionInfo == null)
            {
                return;
            }

            // GuildMemberMissionInfoList에 있는 리스트들 우선 추가 리스트에서 중복제한
            var memberMissionInfos = missionInfo.GetGuildMemberMissionInfoList();

            if (memberMissionInfos != null && memberMissionInfos.Count > 0)
            {
                // Sorts the list returned by the mission info in place, highest contribution
                // first.
                memberMissionInfos.Sort((x, y) => y.GainGuildExp.CompareTo(x.GainGuildExp));

                foreach (var memberMisson in memberMissionInfos)
                {
                    var ui = AddListItem(memberMisson.PlayerUid, m_listRoot);
                    if (ui != null)
                    {
                        ui.Setup(memberMisson.PlayerUid, memberMisson.GainGuildExp);
                    }
                }
            }

            // 가져온 멤버미션 및 길드원 정보에서 중복 제거 한후 길드원 리스트를 전부 추가한다.
            var memberList = Singleton<GuildManager>.Instance.GetGuildMemberInfos();

            foreach (var memberInfo in memberList)
            {
                // Members already added from the mission records are skipped, so each uid appears
                // only once.
                if (m_itemDictionary.ContainsKey(memberInfo.PlayerUid))
                {
                    continue;
                }

                var newBtn = AddListItem(memberInfo.PlayerUid, m_listRoot);
                if (newBtn != null)
                {
                    newBtn.Setup(memberInfo.PlayerUid, 0);
                }
            }
        }
    }
}
