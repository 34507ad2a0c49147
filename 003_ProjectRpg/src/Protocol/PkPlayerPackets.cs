/*
 * Protobuf-net contracts for player account, profile, deck, slot, attendance and tutorial requests
 * and responses. PkResPlayerInfo is the largest message: under tags 1 to 60 it bundles profile
 * fields with lists of characters, items, quests, buildings, events and guild state, held in
 * nested contract types. PkResPlayerRefreshInfo and PkResSyncCharge carry smaller sets, such as
 * counters, server time and remaining durations. Each ProtoMember number is a wire tag, so a new
 * field needs an unused number, and an existing number must keep its meaning and type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqChangeNickname
	{
		[ProtoMember(1)]
		public string Nickname;
	}

	[ProtoContract]
	public class PkReqEndContentTutorial
	{
		[ProtoMember(1)]
		public int ContentTutorialId;
	}

	[ProtoContract]
	public class PkReqEndscenario
	{
		[ProtoMember(1)]
		public bool IsTutorialSkip;
	}

	[ProtoContract]
	public class PkReqPlayerInfo
	{
		[ProtoMember(1)]
		public string UUID;
		[ProtoMember(2)]
		public string PhoneModel;
		[ProtoMember(3)]
		public int Memory;
		[ProtoMember(4)]
		public int Graphic;
	}

	[ProtoContract]
	public class PkReqRegisterPlayer
	{
		[ProtoMember(1)]
		public string Nickname;
		[ProtoMember(2)]
		public string PhoneModel;
		[ProtoMember(3)]
		public int Memory;
		[ProtoMember(4)]
		public int Graphic;
	}

	[ProtoContract]
	public class PkReqUnlockCharacterSlot
	{
		/// <summary>
		/// MoneyType is a plain int, not an enum, so any value can be sent and the receiving side
		/// alone decides which values it accepts.
		/// </summary>
		[ProtoMember(1)]
		public int MoneyType;
	}

	[ProtoContract]
	public class PkReqUnlockCharacterStorageSlot
	{
		[ProtoMember(1)]
		public int MoneyType;
	}

	[ProtoContract]
	public class PkReqUpdateDeck
	{
		[ProtoMember(1)]
		public PkDeckInfo DeckInfo;
	}

	[ProtoContract]
	public class PkReqUpdateReviewState
	{
		[ProtoMember(1)]
		public ReviewState State;
	}

	[ProtoContract]
	public class PkResAttendanceReward
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public bool IsRecvAttendanceReward;
		[ProtoMember(3)]
		public int AttendanceDay;
		[ProtoMember(4)]
		public bool IsUseNewUserAttendance;
		[ProtoMember(5)]
		public bool IsRecvNewUserAttendanceReward;
		[ProtoMember(6)]
		public int NewUserAttendanceDay;
	}

	[ProtoContract]
	public class PkResChangeNickname
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public string Nickname;
		[ProtoMember(3)]
		public int Cash;
	}

	[ProtoContract]
	public class PkResDeleteAccount
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResEndContentTutorial
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResEndScenario
	{
		[ProtoMember(1)]
		public bool IsTutorialSkip;
		[ProtoMember(2)]
		public int NextScenarioId;
		/// <summary>
		/// Result sits on tag 3, after two payload fields. Tags are per class, so this order
		/// changes nothing compared with classes that put Result first.
		/// </summary>
		[ProtoMember(3)]
		public PacketResultCode Result;
		[ProtoMember(4)]
		public PkRewardResultInfo RewardResultInfo;
	}

	[ProtoContract]
	public class PkResEventList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkEventInfo> EventInfoList = new List<PkEventInfo>();
		[ProtoMember(3)]
		public List<PkServerEventInfo> ServerEventInfoList = new List<PkServerEventInfo>();
	}

	[ProtoContract]
	public class PkResPlayerInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public PkPlayerInfo PlayerInfo;
		[ProtoMember(3)]
		public List<PkCharacterInfo> CharacterList = new List<PkCharacterInfo>();
		[ProtoMember(4)]
		public List<PkDeckInfo> DeckList = new List<PkDeckInfo>();
		[ProtoMember(5)]
		public string Nickname;
		[ProtoMember(6)]
		public UserClass UserClass;
		/// <summary>
		/// DateTime and TimeSpan are not native protobuf types. Protobuf-net writes them in its own
		/// encoding, so any peer reading these tags must decode that same form.
		/// </summary>
		[ProtoMember(7)]
		public DateTime CreateTime;
		[ProtoMember(8)]
		public DateTime ServerTime;
		[ProtoMember(9)]
		public TimeSpan BaseUtcOffset;
		[ProtoMember(10)]
		public ReviewState ReviewState;
		[ProtoMember(11)]
		public int NoticeSeq;
		[ProtoMember(12)]
		public int CommunityType;
		[ProtoMember(13)]
		public long PlayerUid;
		[ProtoMember(14)]
		public int AttendanceDay;
		[ProtoMember(15)]
		public bool IsRecvAttendanceReward;
		[ProtoMember(16)]
		public int NewUserAttendanceDay;
		[ProtoMember(17)]
		public bool IsRecvNewUserAttendanceReward;
		[ProtoMember(18)]
		public bool IsUseNewUserAttendance;
		/// <summary>
		/// Empty lists write nothing, so a player with no entries yields a message without this
		/// tag, and the receiver keeps the initializer's empty list.
		/// </summary>
		[ProtoMember(19)]
		public List<int> WorldClearRewardIdList = new List<int>();
		[ProtoMember(20)]
		public List<PkItemInfo> ItemList = new List<PkItemInfo>();
		[ProtoMember(21)]
		public List<PkEquipItemInfo> EquipItemList = new List<PkEquipItemInfo>();
		[ProtoMember(22)]
		public int CharacterSlotNum;
		[ProtoMember(23)]
		public long RepresentativeCharacterUid;
		[ProtoMember(24)]
		public long GuildRepresentativeCharacterUid;
		[ProtoMember(25)]
		public List<long> StorageCharacterList = new List<long>();
		[ProtoMember(26)]
		public int CharacterStorageSlotNum;
		[ProtoMember(27)]
		public List<PkSummonedCreatureInfo> SummonedCreatureInfoList = new List<PkSummonedCreatureInfo>();
		[ProtoMember(28)]
		public int ScenarioId;
		[ProtoMember(29)]
		public List<int> EndContentTutorialIdList = new List<int>();
		[ProtoMember(30)]
		public int LastClearDungeon;
		/// <summary>
		/// DungeonClearRankIdList and DungeonClearRankList are separate repeated fields. Nothing in
		/// the type keeps their lengths equal or ties an element of one to the same index in the
		/// other.
		/// </summary>
		[ProtoMember(31)]
		public List<int> DungeonClearRankIdList = new List<int>();
		[ProtoMember(32)]
		public List<int> DungeonClearRankList = new List<int>();
		[ProtoMember(33)]
		public List<int> LastClearDayOfWeekDungeonIdList = new List<int>();
		/// <summary>
		/// DevilDungeonList and EventDungeonList share the PkEventDungeonInfo element type but
		/// travel under distinct tags 34 and 36, so the receiver keeps them apart by tag alone.
		/// </summary>
		[ProtoMember(34)]
		public List<PkEventDungeonInfo> DevilDungeonList = new List<PkEventDungeonInfo>();
		[ProtoMember(35)]
		public int LastHellGateDungeonId;
		[ProtoMember(36)]
		public List<PkEventDungeonInfo> EventDungeonList = new List<PkEventDungeonInfo>();
		[ProtoMember(37)]
		public List<PkBuildingInfo> BuildingInfoList = new List<PkBuildingInfo>();
		[ProtoMember(38)]
		public List<PkTechniqueInfo> TechniqueInfoList = new List<PkTechniqueInfo>();
		[ProtoMember(39)]
		public List<PkTrainingSlotInfo> TrainingSlotInfoList = new List<PkTrainingSlotInfo>();
		[ProtoMember(40)]
		public List<PkQuestInfo> QuestList = new List<PkQuestInfo>();
		[ProtoMember(41)]
		public List<PkEventMissionInfo> EventMissionList = new List<PkEventMissionInfo>();
		[ProtoMember(42)]
		public int ActivationDay;
		[ProtoMember(43)]
		public int ActivationWeekIndex;
		[ProtoMember(44)]
		public int MailNum;
		[ProtoMember(45)]
		public int FriendRequestNum;
		[ProtoMember(46)]
		public bool IsGoldenCartRefresh;
		[ProtoMember(47)]
		public string GuildKey;
		[ProtoMember(48)]
		public string GuildNotice;
		[ProtoMember(49)]
		public long GuildUid;
		/// <summary>
		/// These are durations, not points in time. A receiver that stores them must pair them with
		/// a reference time, such as ServerTime, to know when they run out.
		/// </summary>
		[ProtoMember(50)]
		public TimeSpan GuildRejoinRemainTime;
		[ProtoMember(51)]
		public TimeSpan GuildCreateRemainTime;
		[ProtoMember(52)]
		public int GuildJoinRequestNum;
		[ProtoMember(53)]
		public int CompleteGuildMissionNum;
		[ProtoMember(54)]
		public PkGuildDungeonWeeklyResultInfo GuildDungeonWeeklyResultInfo;
		[ProtoMember(55)]
		public List<PkBuffItemInfo> BuffItemList = new List<PkBuffItemInfo>();
		[ProtoMember(56)]
		public List<PkEventInfo> EventInfoList = new List<PkEventInfo>();
		/// <summary>
		/// EventInfoList and ServerEventInfoList repeat the two lists of PkResEventList under tags
		/// 56 and 57 instead of 2 and 3, so the same event data can arrive in either message.
		/// </summary>
		[ProtoMember(57)]
		public List<PkServerEventInfo> ServerEventInfoList = new List<PkServerEventInfo>();
		[ProtoMember(58)]
		public PkArenaRewardInfo ArenaRewardInfo;
		[ProtoMember(59)]
		public long LastArenaDefenceUid;
		[ProtoMember(60)]
		public int ArenaDataIndex;
	}

	[ProtoContract]
	public class PkResPlayerRefreshInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public DateTime ServerTime;
		[ProtoMember(3)]
		public int FriendRequestNum;
		[ProtoMember(4)]
		public int MailNum;
		[ProtoMember(5)]
		public int GuildJoinRequestNum;
		[ProtoMember(6)]
		public int CompleteGuildMissionNum;
		[ProtoMember(7)]
		public PkGuildDungeonWeeklyResultInfo GuildDungeonWeeklyResultInfo;
		[ProtoMember(8)]
		public PkArenaRewardInfo ArenaRewardInfo;
		[ProtoMember(9)]
		public long LastArenaDefenceUid;
		[ProtoMember(10)]
		public List<PkEventDungeonInfo> EventDungeonList = new List<PkEventDungeonInfo>();
		[ProtoMember(11)]
		public int NoticeSeq;
		[ProtoMember(12)]
		public int SecretDungeonNum;
	}

	[ProtoContract]
	public class PkResRegisterPlayer
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long PlayerUid;
	}

	[ProtoContract]
	public class PkResSyncCharge
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public DateTime ServerTime;
		[ProtoMember(3)]
		public int Ap;
		[ProtoMember(4)]
		public TimeSpan ApRemainTime;
		[ProtoMember(5)]
		public int ArenaTicket;
		[ProtoMember(6)]
		public TimeSpan ArenaTicketRemainTime;
	}

	/// <summary>
	/// Has the same fields and tags as PkResUnlockCharacterStorageSlot but is a separate type. The
	/// two messages cannot be told apart from the bytes alone, so the receiver must already know
	/// which response it expects.
	/// </summary>
	[ProtoContract]
	public class PkResUnlockCharacterSlot
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public int Cash;
		[ProtoMember(4)]
		public int SlotNum;
	}

	[ProtoContract]
	public class PkResUnlockCharacterStorageSlot
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public int Cash;
		[ProtoMember(4)]
		public int SlotNum;
	}

	[ProtoContract]
	public class PkResUpdateDeck
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResUpdateReviewState
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public ReviewState State;
	}
}
