/*
 * Holds one guild member's state copied from a PkGuildMemberInfo packet, with the class,
 * attendance flag and earned guild experience changed afterwards through its mutators.
 */
using System;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildMemberInfo
	{
		public int ArenaPoint
		{ get; private set; }

		public int GainGuildExp
		{ get; private set; }

		public DateTime LastLoginTime
		{ get; private set; }

		public int Lv
		{ get; private set; }

		public GuildMemberClass MemberClass
		{ get; private set; }

		public string Name
		{ get; private set; }

		public long PlayerUid
		{ get; private set; }
		
		public int RepresentativeChrId
		{ get; private set; }

		public bool IsAttendance
		{ get; private set; }

		public RepresentativeCharacterInfo GuildRepresentativeChrInfo
		{ get; private set; }

		/// <summary>
		/// Copies the packet fields; the representative character ID falls back to 0 when the
		/// packet carries no representative info, and earned guild experience starts at 0.
		/// </summary>
		public GuildMemberInfo(PkGuildMemberInfo pkGuildMemberInfo)
		{
			ArenaPoint = pkGuildMemberInfo.ArenaPoint;
			LastLoginTime = pkGuildMemberInfo.LastLoginTime;
			Lv = pkGuildMemberInfo.Lv;
			MemberClass = pkGuildMemberInfo.MemberClass;
			Name = pkGuildMemberInfo.Name;
			PlayerUid = pkGuildMemberInfo.PlayerUid;
			IsAttendance = pkGuildMemberInfo.IsAttendance;
			RepresentativeChrId = pkGuildMemberInfo.RepresentativeCharacterInfo == null ? 0 : pkGuildMemberInfo.RepresentativeCharacterInfo.CharacterId;
			GainGuildExp = 0;
		}

		public void RefreshGuildMemberClass(GuildMemberClass memberClass)
		{
			MemberClass = memberClass;
		}

		/// <summary>
		/// Adds rather than replaces, so each call from GuildMemberMissionInfo raises the running
		/// total.
		/// </summary>
		public void AddGainGuildExp(int addExp)
		{
			GainGuildExp += addExp;
		}

		public void SetAttendance()
		{
			IsAttendance = true;
		}
	}
}
