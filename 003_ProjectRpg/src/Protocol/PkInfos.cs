/*
 * Shared protobuf-net info contracts that are nested inside the request and response packets, for
 * arena, guild, friend, character, equipment, dungeon, mail, money, events and rankings.
 * PkCharacterInfo is nested here and in most other packet groups, so a change to its tags affects
 * every message that embeds it. Tags are numbered per type, which is why the same five
 * guild-emblem fields sit at different tags in different contracts. Lists start empty, nested
 * messages decode as null when absent, and zero, false and null values are not written.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkArenaDefenceInfo
	{
		[ProtoMember(1)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(2)]
		public string Nickname;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public long EnemyUid;
		[ProtoMember(5)]
		public long DefenceUid;
		/// <summary>
		/// Several separate bools describe the defence outcome and any revenge. The contract does
		/// not make them mutually exclusive, so readers must check each flag.
		/// </summary>
		[ProtoMember(6)]
		public bool IsSuccessDefence;
		[ProtoMember(7)]
		public bool IsDrawDefence;
		/// <summary>
		/// ElapsedTime is a TimeSpan, written in protobuf-net's time-span format.
		/// </summary>
		[ProtoMember(8)]
		public TimeSpan ElapsedTime;
		[ProtoMember(9)]
		public bool IsSuccessRevenge;
		[ProtoMember(10)]
		public bool IsFailRevenge;
		[ProtoMember(11)]
		public bool IsDrawRevenge;
		/// <summary>
		/// GuildName and the emblem and colour fields take tags 12–16 here, 7–11 in
		/// PkArenaEnemyInfo and PkArenaRankerInfo, and 8–12 in PkArenaFriendInfo.
		/// </summary>
		[ProtoMember(12)]
		public string GuildName;
		[ProtoMember(13)]
		public int EmblemId1;
		[ProtoMember(14)]
		public int EmblemId2;
		[ProtoMember(15)]
		public int Color1;
		[ProtoMember(16)]
		public int Color2;
	}

	[ProtoContract]
	public class PkArenaEnemyInfo
	{
		[ProtoMember(1)]
		public long PlayerUid;
		[ProtoMember(2)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public string Nickname;
		[ProtoMember(5)]
		public int Score;
		[ProtoMember(6)]
		public bool IsWin;
		[ProtoMember(7)]
		public string GuildName;
		[ProtoMember(8)]
		public int EmblemId1;
		[ProtoMember(9)]
		public int EmblemId2;
		[ProtoMember(10)]
		public int Color1;
		[ProtoMember(11)]
		public int Color2;
	}

	[ProtoContract]
	public class PkArenaFriendInfo
	{
		[ProtoMember(1)]
		public long FriendUid;
		[ProtoMember(2)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public string Nickname;
		[ProtoMember(5)]
		public int Score;
		[ProtoMember(6)]
		public int WinNum;
		[ProtoMember(7)]
		public int LoseNum;
		[ProtoMember(8)]
		public string GuildName;
		[ProtoMember(9)]
		public int EmblemId1;
		[ProtoMember(10)]
		public int EmblemId2;
		[ProtoMember(11)]
		public int Color1;
		[ProtoMember(12)]
		public int Color2;
	}

	[ProtoContract]
	public class PkArenaRankerInfo
	{
		[ProtoMember(1)]
		public long PlayerUid;
		[ProtoMember(2)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public string Nickname;
		[ProtoMember(5)]
		public int Score;
		[ProtoMember(6)]
		public int Ranking;
		[ProtoMember(7)]
		public string GuildName;
		[ProtoMember(8)]
		public int EmblemId1;
		[ProtoMember(9)]
		public int EmblemId2;
		[ProtoMember(10)]
		public int Color1;
		[ProtoMember(11)]
		public int Color2;
	}

	[ProtoContract]
	public class PkArenaRewardInfo
	{
		[ProtoMember(1)]
		public int Score;
		[ProtoMember(2)]
		public int Ranking;
		/// <summary>
		/// Any number of reward items, including none.
		/// </summary>
		[ProtoMember(3)]
		public List<PkItemInfo> RewardList = new List<PkItemInfo>();
	}

	[ProtoContract]
	public class PkBuffItemInfo
	{
		[ProtoMember(1)]
		public long Uid;
		[ProtoMember(2)]
		public int BuffItemId;
		/// <summary>
		/// The buff is identified both by a long Uid and by an int BuffItemId, and RemainTime is a
		/// TimeSpan.
		/// </summary>
		[ProtoMember(3)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkBuildingInfo
	{
		[ProtoMember(1)]
		public int BuildingId;
		[ProtoMember(2)]
		public int Lv;
	}

	[ProtoContract]
	public class PkCartShopProductInfo
	{
		[ProtoMember(1)]
		public int ItemType;
		[ProtoMember(2)]
		public int ItemId;
		[ProtoMember(3)]
		public int Price;
		/// <summary>
		/// This nested equipment info is null whenever it was not set, so readers must check it.
		/// </summary>
		[ProtoMember(4)]
		public PkEquipItemInfo EquipItemInfo;
		[ProtoMember(5)]
		public bool IsBuy;
	}

	[ProtoContract]
	public class PkCharacterBoardContentInfo
	{
		[ProtoMember(1)]
		public long ContentUid;
		/// <summary>
		/// RecommendNum is an int here but a long in PkResCharacterBoardRecommend, so a count
		/// beyond the int range fits only in the response.
		/// </summary>
		[ProtoMember(2)]
		public int RecommendNum;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public string Nickname;
		[ProtoMember(5)]
		public string Content;
		[ProtoMember(6)]
		public bool IsOpenCharacter;
	}

	/// <summary>
	/// The common character description embedded by arena, friend, guild, dungeon and board
	/// messages. The long Uid identifies one owned character, and the int CharacterId is a separate
	/// field.
	/// </summary>
	[ProtoContract]
	public class PkCharacterInfo
	{
		[ProtoMember(1)]
		public int CharacterId;
		[ProtoMember(2)]
		public int Rank;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public int StrengthenLv;
		[ProtoMember(5)]
		public long Uid;
		[ProtoMember(6)]
		public int Exp;
		[ProtoMember(7)]
		public bool IsLock;
		/// <summary>
		/// SkillLvList is a bare list of levels, so each skill is identified only by its position
		/// in the list.
		/// </summary>
		[ProtoMember(8)]
		public List<int> SkillLvList = new List<int>();
		/// <summary>
		/// The character's equipment travels as nested PkEquipItemInfo messages, each with its own
		/// IsEquipped flag.
		/// </summary>
		[ProtoMember(9)]
		public List<PkEquipItemInfo> EquipItemList = new List<PkEquipItemInfo>();
	}

	[ProtoContract]
	public class PkCharacterUpdateInfo
	{
		[ProtoMember(1)]
		public long Uid;
		[ProtoMember(2)]
		public int Lv;
		[ProtoMember(3)]
		public int Exp;
		/// <summary>
		/// A lighter update carrying only uid, level, exp and a timer. Level-up, training and
		/// dungeon results use it instead of the full PkCharacterInfo.
		/// </summary>
		[ProtoMember(4)]
		public TimeSpan MaxExpRemainTime;
	}

	[ProtoContract]
	public class PkDeckInfo
	{
		[ProtoMember(1)]
		public int Type;
		/// <summary>
		/// The deck has exactly six fixed slot fields instead of a list. An empty slot holds zero,
		/// which is not written to the wire.
		/// </summary>
		[ProtoMember(2)]
		public long Slot1;
		[ProtoMember(3)]
		public long Slot2;
		[ProtoMember(4)]
		public long Slot3;
		[ProtoMember(5)]
		public long Slot4;
		[ProtoMember(6)]
		public long Slot5;
		[ProtoMember(7)]
		public long Slot6;
		[ProtoMember(8)]
		public int SummonedCreatureId;
	}

	[ProtoContract]
	public class PkDropInfo
	{
		/// <summary>
		/// A wrapper around one item list, so that PkResEnterDungeon.DropList can hold a list of
		/// item lists.
		/// </summary>
		[ProtoMember(1)]
		public List<PkItemInfo> ItemInfoList = new List<PkItemInfo>();
	}

	[ProtoContract]
	public class PkEquipItemInfo
	{
		[ProtoMember(1)]
		public long Uid;
		[ProtoMember(2)]
		public int EquipItemId;
		[ProtoMember(3)]
		public int Rank;
		[ProtoMember(4)]
		public int Rarity;
		[ProtoMember(5)]
		public bool IsEquipped;
		[ProtoMember(6)]
		public int EnchantNum;
		[ProtoMember(7)]
		public int ModificationNum;
		[ProtoMember(8)]
		public int BasicAttribute;
		/// <summary>
		/// Each option list and its percentage list are independent repeated fields. The contract
		/// does not require them to be the same length.
		/// </summary>
		[ProtoMember(9)]
		public List<int> BasicOptionList = new List<int>();
		[ProtoMember(10)]
		public List<int> BasicOptionPercentageList = new List<int>();
		[ProtoMember(11)]
		public List<int> EnchantOptionList = new List<int>();
		[ProtoMember(12)]
		public List<int> EnchantOptionPercentageList = new List<int>();
	}

	[ProtoContract]
	public class PkEventDungeonInfo
	{
		[ProtoMember(1)]
		public int WorldId;
		[ProtoMember(2)]
		public int LastDungeonId;
		[ProtoMember(3)]
		public TimeSpan RemainTime;
		[ProtoMember(4)]
		public int PlayableNum;
		[ProtoMember(5)]
		public int CurrentPlayNum;
	}

	[ProtoContract]
	public class PkEventInfo
	{
		/// <summary>
		/// DateTime fields use protobuf-net's date-time encoding, unlike the TimeSpan
		/// remaining-time fields in the other contracts.
		/// </summary>
		[ProtoMember(1)]
		public DateTime StartTime;
		[ProtoMember(2)]
		public DateTime EndTime;
		[ProtoMember(3)]
		public int EventId;
	}

	[ProtoContract]
	public class PkEventMissionInfo
	{
		[ProtoMember(1)]
		public int MissionId;
		[ProtoMember(2)]
		public DateTime StartTime;
		[ProtoMember(3)]
		public DateTime EndTime;
	}

	[ProtoContract]
	public class PkFriendInfo
	{
		[ProtoMember(1)]
		public long FriendUid;
		[ProtoMember(2)]
		public string Name;
		[ProtoMember(3)]
		public int Lv;
		/// <summary>
		/// LastLoginTime is an absolute DateTime, while GiftRemainTime below is a relative
		/// TimeSpan.
		/// </summary>
		[ProtoMember(4)]
		public DateTime LastLoginTime;
		[ProtoMember(5)]
		public TimeSpan GiftRemainTime;
		[ProtoMember(6)]
		public int ArenaPoint;
		[ProtoMember(7)]
		public int ArenaGrade;
		[ProtoMember(8)]
		public PkCharacterInfo RepresentativeCharacterInfo;
	}

	[ProtoContract]
	public class PkFriendRepresentativeCharacterInfo
	{
		[ProtoMember(1)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(2)]
		public long FriendUid;
		[ProtoMember(3)]
		public string Nickname;
		[ProtoMember(4)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkGuildDungeonIndividualRankerInfo
	{
		[ProtoMember(1)]
		public int Ranking;
		[ProtoMember(2)]
		public long PlayerUid;
		[ProtoMember(3)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(4)]
		public int Lv;
		[ProtoMember(5)]
		public string Nickname;
		[ProtoMember(6)]
		public string GuildName;
		/// <summary>
		/// TotalDamage is a long, like the other damage totals in the guild dungeon contracts.
		/// </summary>
		[ProtoMember(7)]
		public long TotalDamage;
		[ProtoMember(8)]
		public int EmblemId1;
		[ProtoMember(9)]
		public int EmblemId2;
		[ProtoMember(10)]
		public int Color1;
		[ProtoMember(11)]
		public int Color2;
	}

	[ProtoContract]
	public class PkGuildDungeonRankingInfo
	{
		[ProtoMember(1)]
		public long Uid;
		[ProtoMember(2)]
		public int EmblemId1;
		[ProtoMember(3)]
		public int EmblemId2;
		[ProtoMember(4)]
		public int Color1;
		[ProtoMember(5)]
		public int Color2;
		[ProtoMember(6)]
		public string Name;
		[ProtoMember(7)]
		public int Ranking;
		[ProtoMember(8)]
		public long TotalDamage;
	}

	[ProtoContract]
	public class PkGuildDungeonWeeklyResultInfo
	{
		[ProtoMember(1)]
		public int GradeId;
		/// <summary>
		/// Reward items come as PkItemInfo entries, the same as in PkArenaRewardInfo.
		/// </summary>
		[ProtoMember(2)]
		public List<PkItemInfo> RewardList = new List<PkItemInfo>();
	}

	[ProtoContract]
	public class PkGuildInfo
	{
		[ProtoMember(1)]
		public long Uid;
		[ProtoMember(2)]
		public int EmblemId1;
		[ProtoMember(3)]
		public int EmblemId2;
		[ProtoMember(4)]
		public int Color1;
		[ProtoMember(5)]
		public int Color2;
		[ProtoMember(6)]
		public int GuildMemberNum;
		[ProtoMember(7)]
		public int MasterLv;
		[ProtoMember(8)]
		public string MasterName;
		[ProtoMember(9)]
		public string Name;
		[ProtoMember(10)]
		public int Lv;
		[ProtoMember(11)]
		public int MaxGuildMember;
	}

	[ProtoContract]
	public class PkGuildMemberDungeonInfo
	{
		[ProtoMember(1)]
		public PkCharacterInfo RepresentativeCharacterInfo;
		[ProtoMember(2)]
		public string Nickname;
		[ProtoMember(3)]
		public int Lv;
		[ProtoMember(4)]
		public long YesterdayDamage;
		[ProtoMember(5)]
		public long WeeklyTotalDamage;
		[ProtoMember(6)]
		public long MemberUid;
	}

	[ProtoContract]
	public class PkGuildMemberInfo
	{
		[ProtoMember(1)]
		public long PlayerUid;
		/// <summary>
		/// The enum is written as its integer value, the same wire type as the int MemberClass in
		/// the guild class-change contracts.
		/// </summary>
		[ProtoMember(2)]
		public GuildMemberClass MemberClass;
		[ProtoMember(3)]
		public int ArenaPoint;
		[ProtoMember(4)]
		public DateTime LastLoginTime;
		[ProtoMember(5)]
		public int Lv;
		[ProtoMember(6)]
		public string Name;
		[ProtoMember(7)]
		public bool IsAttendance;
		[ProtoMember(8)]
		public PkCharacterInfo RepresentativeCharacterInfo;
	}

	[ProtoContract]
	public class PkGuildMemberMissionInfo
	{
		[ProtoMember(1)]
		public int MissionId;
		[ProtoMember(2)]
		public long MemberUid;
		[ProtoMember(3)]
		public int JoinNum;
	}

	[ProtoContract]
	public class PkGuildRankingInfo
	{
		[ProtoMember(1)]
		public long Uid;
		[ProtoMember(2)]
		public int EmblemId1;
		[ProtoMember(3)]
		public int EmblemId2;
		[ProtoMember(4)]
		public int Color1;
		[ProtoMember(5)]
		public int Color2;
		[ProtoMember(6)]
		public string Name;
		[ProtoMember(7)]
		public int Lv;
		[ProtoMember(8)]
		public int Exp;
		[ProtoMember(9)]
		public int Ranking;
	}

	[ProtoContract]
	public class PkGuildSkillInfo
	{
		[ProtoMember(1)]
		public int GuildSkillId;
		[ProtoMember(2)]
		public int Lv;
	}

	[ProtoContract]
	public class PkItemInfo
	{
		/// <summary>
		/// The generic item triple used by drops, rewards and mail. ItemType and ItemId are bare
		/// ints, and Amount is an int that zero omits from the wire.
		/// </summary>
		[ProtoMember(1)]
		public int ItemType;
		[ProtoMember(2)]
		public int ItemId;
		[ProtoMember(3)]
		public int Amount;
	}

	[ProtoContract]
	public class PkMailInfo
	{
		[ProtoMember(1)]
		public int CharacterId;
		[ProtoMember(2)]
		public long MailUid;
		/// <summary>
		/// Type, GiftType, GiftId and GiftCount are all bare ints, so their meanings are set by the
		/// code that fills them.
		/// </summary>
		[ProtoMember(3)]
		public int Type;
		[ProtoMember(4)]
		public string SenderName;
		[ProtoMember(5)]
		public string Message;
		[ProtoMember(6)]
		public int GiftType;
		[ProtoMember(7)]
		public int GiftId;
		[ProtoMember(8)]
		public int GiftCount;
		[ProtoMember(9)]
		public int Rank;
		[ProtoMember(10)]
		public int Rarity;
		[ProtoMember(11)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkMoneyInfo
	{
		[ProtoMember(1)]
		public int Cash;
		[ProtoMember(2)]
		public int Gold;
	}

	[ProtoContract]
	public class PkNotifyInfo
	{
		[ProtoMember(1)]
		public List<PkQuestInfo> UpdateQuestList = new List<PkQuestInfo>();
		[ProtoMember(2)]
		public int ScenarioId;
		[ProtoMember(3)]
		public List<int> OpenBuildingIdList = new List<int>();
		/// <summary>
		/// MoneyInfo is nested and null when not sent, which lets the notification leave money out
		/// entirely.
		/// </summary>
		[ProtoMember(4)]
		public PkMoneyInfo MoneyInfo;
		[ProtoMember(5)]
		public int NewMailNum;
		[ProtoMember(6)]
		public List<PkBuffItemInfo> UpdateBuffItemInfoList = new List<PkBuffItemInfo>();
	}

	/// <summary>
	/// A snapshot of the player's currencies, counters and charge timers. PkRewardResultInfo nests
	/// it as UpdatePlayerInfo.
	/// </summary>
	[ProtoContract]
	public class PkPlayerInfo
	{
		[ProtoMember(1)]
		public int Lv;
		[ProtoMember(2)]
		public int Exp;
		[ProtoMember(3)]
		public int Gold;
		[ProtoMember(4)]
		public int Cash;
		[ProtoMember(5)]
		public int Ap;
		[ProtoMember(6)]
		public int FriendshipPoint;
		[ProtoMember(7)]
		public int HonorPoint;
		[ProtoMember(8)]
		public int GuildShopPoint;
		[ProtoMember(9)]
		public TimeSpan ApFreeChargeRemainTime;
		[ProtoMember(10)]
		public int ArenaTicket;
		[ProtoMember(11)]
		public TimeSpan ArenaTicketFreeChargeRemainTime;
		[ProtoMember(12)]
		public int Sp;
		[ProtoMember(13)]
		public int FreeChargeCashNum;
		[ProtoMember(14)]
		public TimeSpan MaxFreeChargeCashRemainTime;
		[ProtoMember(15)]
		public int FreeChargeGoldNum;
		[ProtoMember(16)]
		public TimeSpan MaxFreeChargeGoldRemainTime;
	}

	[ProtoContract]
	public class PkPopularCharacterInfo
	{
		[ProtoMember(1)]
		public int CharacterId;
		[ProtoMember(2)]
		public int Ranking;
		/// <summary>
		/// PositionChange is a signed int. Protobuf-net writes a negative int as a ten-byte varint,
		/// and zero is omitted.
		/// </summary>
		[ProtoMember(3)]
		public int PositionChange;
		[ProtoMember(4)]
		public bool IsNew;
	}

	[ProtoContract]
	public class PkRewardResultInfo
	{
		[ProtoMember(1)]
		public List<PkCharacterInfo> NewCharacterInfoList = new List<PkCharacterInfo>();
		[ProtoMember(2)]
		public List<PkEquipItemInfo> NewEquipItemInfoList = new List<PkEquipItemInfo>();
		/// <summary>
		/// UpdatePlayerInfo is null when the reward result does not include it.
		/// </summary>
		[ProtoMember(3)]
		public PkPlayerInfo UpdatePlayerInfo;
		[ProtoMember(4)]
		public List<PkItemInfo> UpdateItemInfoList = new List<PkItemInfo>();
		[ProtoMember(5)]
		public List<PkBuffItemInfo> UpdateBuffItemInfoList = new List<PkBuffItemInfo>();
		/// <summary>
		/// SecretDungeonId is an int, and zero is not sent.
		/// </summary>
		[ProtoMember(6)]
		public int SecretDungeonId;
	}

	[ProtoContract]
	public class PkSecretDungeonInfo
	{
		[ProtoMember(1)]
		public int SecretDungeonId;
		[ProtoMember(2)]
		public TimeSpan RemainTime;
		[ProtoMember(3)]
		public string Nickname;
		[ProtoMember(4)]
		public long OwnerUid;
	}

	[ProtoContract]
	public class PkServerEventInfo
	{
		[ProtoMember(1)]
		public int EventType;
		[ProtoMember(2)]
		public int Param;
		[ProtoMember(3)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkServerInfo
	{
		/// <summary>
		/// Ip is a string and Port an int. The contract does not check either for validity.
		/// </summary>
		[ProtoMember(1)]
		public string Ip;
		[ProtoMember(2)]
		public int Port;
	}

	[ProtoContract]
	public class PkSummonedCreatureInfo
	{
		[ProtoMember(1)]
		public int SummonedCreatureId;
		[ProtoMember(2)]
		public int Exp;
		[ProtoMember(3)]
		public int EvolutionLv;
	}

	[ProtoContract]
	public class PkTechniqueInfo
	{
		[ProtoMember(1)]
		public int TechniqueId;
		[ProtoMember(2)]
		public int Lv;
	}

	[ProtoContract]
	public class PkTopDungeonUseCharacterInfo
	{
		/// <summary>
		/// The character id list and the use count list are separate repeated fields, so the
		/// contract does not require them to be the same length. TotalUseNum is a separate int with
		/// no enforced relation to either list.
		/// </summary>
		[ProtoMember(1)]
		public List<int> CharacterIdList = new List<int>();
		[ProtoMember(2)]
		public List<int> UseNumList = new List<int>();
		[ProtoMember(3)]
		public int TotalUseNum;
		[ProtoMember(4)]
		public int DungeonId;
	}

	[ProtoContract]
	public class PkTrainingSlotInfo
	{
		[ProtoMember(1)]
		public long CharacterUid;
		/// <summary>
		/// MaxExpRemainTime is a TimeSpan per slot, the same as the field of that name in
		/// PkCharacterUpdateInfo.
		/// </summary>
		[ProtoMember(2)]
		public TimeSpan MaxExpRemainTime;
	}

	[ProtoContract]
	public class PkTrialDungeonRankerInfo
	{
		[ProtoMember(1)]
		public long PlayerUid;
		[ProtoMember(2)]
		public string Nickname;
		[ProtoMember(3)]
		public int Lv;
		/// <summary>
		/// ClearTime is a TimeSpan, and Ranking is an int that zero omits from the wire.
		/// </summary>
		[ProtoMember(4)]
		public TimeSpan ClearTime;
		[ProtoMember(5)]
		public int Ranking;
		[ProtoMember(6)]
		public PkCharacterInfo RepresentativeCharacterInfo;
	}
}
