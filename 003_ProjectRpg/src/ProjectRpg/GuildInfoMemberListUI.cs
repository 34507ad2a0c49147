using System;
using UnityEngine;
using Protocol;
using System.Collections.Generic;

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

            List<PkGuildMemberInfo> memberList = guildInfo.MemberList;
            // Sorts the packet's own list in place, so the caller's data is reordered too.
            memberList.Sort(OnCompareSortMemberClass);
            foreach(PkGuildMemberInfo member in memberList)
            {
                GuildMemberListItemUI memberListItemUI = AddListItem(member.PlayerUid, m_listRoot);
				memberListItemUI.SetMemberInfo(member, GuildMemberListItemUI.GuildMemberUIType.OtherGuild);
            }
        }
        /// <summary>
        /// Never returns 0, so members of equal class have no fixed order, and null entries are
        /// sorted first.
        /// </summary>
        Int32 OnCompareSortMemberClass(PkGuildMemberInfo item1, PkGuildMemberInfo item2)
        {
            if (item1 == null || item2 == null)
                return item2 == null ? 1 : -1;

            Int32 result = item1.MemberClass > item2.MemberClass ? -1 : 1;
            if (result == 0)
                result = 1;
            return result;
        }
    }
}
