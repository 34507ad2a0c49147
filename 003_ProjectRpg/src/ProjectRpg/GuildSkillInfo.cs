/*
 * Holds a guild skill's ID and level, built from a packet or set directly, with the level changed
 * afterwards only by SetLevel.
 */
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
	public class GuildSkillInfo {

		/// <summary>
		/// An ID that the GuildSkillID enum does not define is not assigned, which leaves the
		/// property at the enum's default value.
		/// </summary>
		public GuildSkillInfo (PkGuildSkillInfo pkGuildSkillInfo)
		{
			if (System.Enum.IsDefined (typeof(GuildSkillID), pkGuildSkillInfo.GuildSkillId)) {
				GuildSkillID = (GuildSkillID)pkGuildSkillInfo.GuildSkillId;
			}
            SkillLv = pkGuildSkillInfo.Lv;
		}
		
		public GuildSkillInfo(GuildSkillID guildskillId, int lv)
		{
			GuildSkillID = guildskillId;			
			SkillLv = lv;
		}

		public GuildSkillID GuildSkillID
		{ get; private set; }

		public int SkillLv
		{ get; private set; }

		public void SetLevel(int skillLv)
		{
			SkillLv = skillLv;
		}
	}
}
