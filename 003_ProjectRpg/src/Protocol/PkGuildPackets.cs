/*
 * Protobuf-net contracts for guilds: membership (join, accept, reject, cancel, banish, class
 * change, leave), creation and naming, guild info and updates, attendance, skills, rankings and
 * the guild dungeon. Requests identify members by long uids, and most responses echo that uid
 * beside a PacketResultCode. The guild dungeon uses a DungeonKey string returned by
 * PkResStartGuildDungeon and sent back in PkReqEndGuildDungeon with the damage dealt. Nested types
 * such as PkGuildInfo, PkGuildMemberInfo and PkCharacterInfo come from the shared info contracts,
 * and every list starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqAcceptJoinGuild
	{
		[ProtoMember(1)]
		public long ApplicantUid;
	}

	[ProtoContract]
	public class PkReqBanishGuildMember
	{
		[ProtoMember(1)]
		public long MemberUid;
	}

	[ProtoContract]
	public class PkReqCancelJoinGuild
	{
		[ProtoMember(1)]
		public long GuildUid;
	}

	[ProtoContract]
	public class PkReqChangeGuildMemberClass
	{
		/// <summary>
		/// MemberClass is a plain int here and in PkResChangeGuildMemberClass, while
		/// PkGuildMemberInfo uses the GuildMemberClass enum. An enum is written as its integer, so
		/// these match only while the enum values equal the ints used here.
		/// </summary>
		[ProtoMember(1)]
		public int MemberClass;
		[ProtoMember(2)]
		public long MemberUid;
	}

	[ProtoContract]
	public class PkReqCheckGuildName
	{
		[ProtoMember(1)]
		public string GuildName;
	}

	[ProtoContract]
	public class PkReqCreateGuild
	{
		[ProtoMember(1)]
		public string GuildName;
		[ProtoMember(2)]
		public string GuildDesc;
		/// <summary>
		/// The emblem and colour ints reappear under the same names in many info contracts, but
		/// each type gives them its own tag numbers.
		/// </summary>
		[ProtoMember(3)]
		public int EmblemId1;
		[ProtoMember(4)]
		public int EmblemId2;
		[ProtoMember(5)]
		public int Color1;
		[ProtoMember(6)]
		public int Color2;
	}

	[ProtoContract]
	public class PkReqEndGuildDungeon
	{
		[ProtoMember(1)]
		public string DungeonKey;
		/// <summary>
		/// Damage is a long, matching the long damage totals in the ranking contracts.
		/// </summary>
		[ProtoMember(2)]
		public long Damage;
	}

	[ProtoContract]
	public class PkReqGuildInfo
	{
		/// <summary>
		/// Both lookup keys are optional on the wire. A null name or a zero uid is simply not sent,
		/// and the contract does not say which key wins when both are present.
		/// </summary>
		[ProtoMember(1)]
		public string GuildName;
		[ProtoMember(2)]
		public long GuildUid;
	}

	[ProtoContract]
	public class PkReqGuildSkillLevelUp
	{
		[ProtoMember(1)]
		public int GuildSkillId;
	}

	[ProtoContract]
	public class PkReqJoinGuild
	{
		[ProtoMember(1)]
		public long GuildUid;
	}

	[ProtoContract]
	public class PkReqRejectJoinGuild
	{
		[ProtoMember(1)]
		public long ApplicantUid;
	}

	[ProtoContract]
	public class PkReqStartGuildDungeon
	{
		[ProtoMember(1)]
		public int DungeonId;
		[ProtoMember(2)]
		public PkDeckInfo DeckInfo;
		/// <summary>
		/// The odd capitalization of TakeMemberUId has no wire effect, but code has to match it
		/// exactly.
		/// </summary>
		[ProtoMember(3)]
		public long TakeMemberUId;
	}

	[ProtoContract]
	public class PkReqUpdateGuild
	{
		[ProtoMember(1)]
		public string Desc;
		[ProtoMember(2)]
		public string Notice;
	}

	[ProtoContract]
	public class PkResAcceptJoinGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long ApplicantUid;
	}

	[ProtoContract]
	public class PkResBanishGuildMember
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long MemberUid;
	}

	[ProtoContract]
	public class PkResCancelJoinGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long GuildUid;
	}

	[ProtoContract]
	public class PkResChangeGuildMemberClass
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long MemberUid;
		[ProtoMember(3)]
		public int MemberClass;
	}

	[ProtoContract]
	public class PkResCheckGuildName
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResCreateGuild
	{
		/// <summary>
		/// Result comes at tag 4 after the payload. Gold, GuildKey and GuildUid keep tags 1 to 3.
		/// </summary>
		[ProtoMember(1)]
		public int Gold;
		/// <summary>
		/// GuildKey is a string that sits beside the numeric GuildUid, and PkResGuildInfo carries
		/// both as well.
		/// </summary>
		[ProtoMember(2)]
		public string GuildKey;
		[ProtoMember(3)]
		public long GuildUid;
		[ProtoMember(4)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResDeleteGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// The leave, delete and join responses each return a TimeSpan timer, and each is omitted
		/// when it is zero.
		/// </summary>
		[ProtoMember(2)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkResEndGuildDungeon
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int RewardGuildShopPoint;
	}

	/// <summary>
	/// The two attendance responses carry only a result code, so any changed values must reach the
	/// client through other messages.
	/// </summary>
	[ProtoContract]
	public class PkResGuildAttendance
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResGuildAttendanceReward
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResGuildDungeonIndividualRankingList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// The all-user total and the player's own total are longs. MyRanking is an int, and zero
		/// means the field was not sent.
		/// </summary>
		[ProtoMember(2)]
		public long AllUserTotalDamage;
		[ProtoMember(3)]
		public int MyRanking;
		[ProtoMember(4)]
		public long MyTotalDamage;
		[ProtoMember(5)]
		public List<PkGuildDungeonIndividualRankerInfo> RankerList = new List<PkGuildDungeonIndividualRankerInfo>();
	}

	[ProtoContract]
	public class PkResGuildDungeonInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int DungeonId;
		[ProtoMember(3)]
		public TimeSpan RemainTime;
		/// <summary>
		/// RemainTicket is an int count with no limit in the contract.
		/// </summary>
		[ProtoMember(4)]
		public int RemainTicket;
		[ProtoMember(5)]
		public int Ranking;
		[ProtoMember(6)]
		public long WeeklyTotalDamage;
		[ProtoMember(7)]
		public long MyYesterdayDamage;
		[ProtoMember(8)]
		public int MyYesterdayRanking;
		[ProtoMember(9)]
		public long MyTodayDamage;
		/// <summary>
		/// False is omitted on the wire, so only an enabled state adds the field.
		/// </summary>
		[ProtoMember(10)]
		public bool IsEnablePlay;
	}

	[ProtoContract]
	public class PkResGuildDungeonMemberInfoList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkGuildMemberDungeonInfo> MemberDungeonInfoList = new List<PkGuildMemberDungeonInfo>();
	}

	[ProtoContract]
	public class PkResGuildDungeonRankingList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkGuildDungeonRankingInfo> GuildDungeonRankingInfoList = new List<PkGuildDungeonRankingInfo>();
	}

	[ProtoContract]
	public class PkResGuildInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// MemberList and ApplicantList share the PkGuildMemberInfo type and are told apart only by
		/// their tags, 2 and 5.
		/// </summary>
		[ProtoMember(2)]
		public List<PkGuildMemberInfo> MemberList = new List<PkGuildMemberInfo>();
		[ProtoMember(3)]
		public string GuildKey;
		[ProtoMember(4)]
		public long GuildUid;
		[ProtoMember(5)]
		public List<PkGuildMemberInfo> ApplicantList = new List<PkGuildMemberInfo>();
		/// <summary>
		/// Each mission entry carries its own MemberUid, so it can be matched to a member in
		/// MemberList by uid.
		/// </summary>
		[ProtoMember(6)]
		public List<PkGuildMemberMissionInfo> GuildMemberMissionInfoList = new List<PkGuildMemberMissionInfo>();
		[ProtoMember(7)]
		public string Desc;
		[ProtoMember(8)]
		public string Notice;
		[ProtoMember(9)]
		public string Name;
		[ProtoMember(10)]
		public int EmblemId1;
		[ProtoMember(11)]
		public int EmblemId2;
		[ProtoMember(12)]
		public int Color1;
		[ProtoMember(13)]
		public int Color2;
		[ProtoMember(14)]
		public int Lv;
		[ProtoMember(15)]
		public int MaxGuildMember;
		[ProtoMember(16)]
		public int Exp;
		[ProtoMember(17)]
		public int Sp;
		[ProtoMember(18)]
		public bool IsAttendance;
		[ProtoMember(19)]
		public int YesterdayAttendanceNum;
		[ProtoMember(20)]
		public bool IsRecvAttendanceReward;
		[ProtoMember(21)]
		public int GuildRanking;
		[ProtoMember(22)]
		public int GuildAttendanceRewardId;
		/// <summary>
		/// GuildSkillList is at tag 23, the highest in this contract. Any new field needs an unused
		/// tag.
		/// </summary>
		[ProtoMember(23)]
		public List<PkGuildSkillInfo> GuildSkillList = new List<PkGuildSkillInfo>();
	}

	[ProtoContract]
	public class PkResGuildRepresentativeCharacterList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// This reuses the friend representative type for guild members, so both lists share one
		/// layout.
		/// </summary>
		[ProtoMember(2)]
		public List<PkFriendRepresentativeCharacterInfo> RepresentativeInfoList = new List<PkFriendRepresentativeCharacterInfo>();
	}

	[ProtoContract]
	public class PkResGuildSkillLevelUp
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// After a skill level-up, Sp returns the updated guild skill points, which PkResGuildInfo
		/// also reports at tag 17.
		/// </summary>
		[ProtoMember(2)]
		public int Sp;
		[ProtoMember(3)]
		public int GuildSkillId;
		[ProtoMember(4)]
		public int Lv;
	}

	[ProtoContract]
	public class PkResJoinGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long GuildUid;
		[ProtoMember(3)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkResJoinRequestGuildList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// The join-request and recommend list responses have the same shape and both carry
		/// PkGuildInfo entries.
		/// </summary>
		[ProtoMember(2)]
		public List<PkGuildInfo> GuildInfoList = new List<PkGuildInfo>();
	}

	[ProtoContract]
	public class PkResLeaveGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public TimeSpan RemainRejoinTime;
	}

	[ProtoContract]
	public class PkResRecommendGuildList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkGuildInfo> GuildInfoList = new List<PkGuildInfo>();
	}

	[ProtoContract]
	public class PkResRejectJoinGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long ApplicantUid;
	}

	[ProtoContract]
	public class PkResStartGuildDungeon
	{
		[ProtoMember(1)]
		public string DungeonKey;
		[ProtoMember(2)]
		public List<PkCharacterInfo> DeckCharacterInfoList = new List<PkCharacterInfo>();
		/// <summary>
		/// GuildMemberCharacterInfo is a single nested character that decodes as null when unset,
		/// in parallel with FriendCharacterInfo in PkResEnterDungeon.
		/// </summary>
		[ProtoMember(3)]
		public PkCharacterInfo GuildMemberCharacterInfo;
		[ProtoMember(4)]
		public List<PkTechniqueInfo> AcademyTechniqueList = new List<PkTechniqueInfo>();
		/// <summary>
		/// Result comes last, at tag 5. Decoding works by tag, so the position is harmless.
		/// </summary>
		[ProtoMember(5)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResTopGuildList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// Each PkGuildRankingInfo entry carries its own Ranking field, so the list order is not
		/// the only source of rank.
		/// </summary>
		[ProtoMember(2)]
		public List<PkGuildRankingInfo> GuildRankingInfoList = new List<PkGuildRankingInfo>();
	}

	[ProtoContract]
	public class PkResUpdateGuild
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}
}
