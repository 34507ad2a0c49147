using System;
using UnityEngine;
using Protocol;
using System.Collections.Generic;
using System.Linq;

namespace ProjectRpg
{
	/// <summary>
	/// Member list of another guild, sorted by member class with the highest class first.
	/// </summary>
	public class GuildInfoMemberListUI : ScrollListBoxUI<Int64, GuildMemberListItemUI>
	{
        public void SetGuildMembers(PkResGuildInfo guildInfo)
        {
            if (guildInfo.MemberList == null)
                return;

            // The sort is stable: members of equal class keep the packet's order, earliest joiner
            // first.
            List<PkGuildMemberInfo> memberList = guildInfo.MemberList.OrderBy(member => member, Comparer<PkGuildMemberInfo>.Create(OnCompareSortMemberClass)).ToList();
            foreach(PkGuildMemberInfo member in memberList)
            {
                GuildMemberListItemUI memberListItemUI = AddListItem(member.PlayerUid, m_listRoot);
				memberListItemUI.SetMemberInfo(member, GuildMemberListItemUI.GuildMemberUIType.OtherGuild);
            }
        }
        /// <summary>
        /// Members of equal class compare as equal, and null entries are sorted first.
        /// </summary>
        Int32 OnCompareSortMemberClass(PkGuildMemberInfo item1, PkGuildMemberInfo item2)
        {
            if (item1 == null || item2 == null)
                return item1 == item2 ? 0 : (item2 == null ? 1 : -1);

            Int32 result = item1.MemberClass > item2.MemberClass ? -1 : (item1.MemberClass < item2.MemberClass ? 1 : 0);
            return result;
        }
    }
}
