/*
 * Protobuf-net contracts for entering and leaving dungeons and for dungeon listings and
 * trial-dungeon rankings. Entering returns a DungeonKey string, and leaving sends a field of the
 * same name and type back together with the clear flag and kill count. The responses nest the
 * shared info contracts (deck, character, drop, technique and ranker info), and every list starts
 * empty rather than null. Durations use TimeSpan, which protobuf-net writes in its own time-span
 * format.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqEnterDungeon
	{
		[ProtoMember(1)]
		public int DungeonId;
		/// <summary>
		/// The deck is a nested PkDeckInfo with six fixed slot fields plus a summoned creature id.
		/// </summary>
		[ProtoMember(2)]
		public PkDeckInfo DeckInfo;
		[ProtoMember(3)]
		public long DungeonOwnerUid;
		/// <summary>
		/// Zero is omitted on the wire, so an unset FriendUid and a zero FriendUid look the same to
		/// the receiver.
		/// </summary>
		[ProtoMember(4)]
		public long FriendUid;
		[ProtoMember(5)]
		public bool IsAutoBattle;
		[ProtoMember(6)]
		public bool IsAutoRepeat;
		/// <summary>
		/// BattleSpeed is a plain int whose range the contract does not limit.
		/// </summary>
		[ProtoMember(7)]
		public int BattleSpeed;
		[ProtoMember(8)]
		public int SecretDungeonId;
	}

	[ProtoContract]
	public class PkReqLeaveDungeon
	{
		[ProtoMember(1)]
		public int DungeonId;
		/// <summary>
		/// The string travels as UTF-8. A null key is not written at all and arrives as null.
		/// </summary>
		[ProtoMember(2)]
		public string DungeonKey;
		[ProtoMember(3)]
		public bool IsClear;
		[ProtoMember(4)]
		public int KillCount;
	}

	[ProtoContract]
	public class PkReqTopDungeonUseCharacterInfo
	{
		/// <summary>
		/// Despite the singular name, this is a repeated field that can hold any number of dungeon
		/// ids.
		/// </summary>
		[ProtoMember(1)]
		public List<int> DungeonId = new List<int>();
	}

	[ProtoContract]
	public class PkReqTrialDungeonFloorRankerList
	{
		[ProtoMember(1)]
		public int TrialWorldId;
		[ProtoMember(2)]
		public int DungeonLv;
	}

	[ProtoContract]
	public class PkReqTrialDungeonRankerList
	{
		[ProtoMember(1)]
		public int DungeonId;
	}

	/// <summary>
	/// With no members, an instance serializes to an empty message of zero bytes.
	/// </summary>
	[ProtoContract]
	public class PkResDungeonRevive
	{
	}

	[ProtoContract]
	public class PkResEnterDungeon
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public string DungeonKey;
		[ProtoMember(3)]
		public int DungeonId;
		/// <summary>
		/// Each PkDropInfo wraps its own item list. This gives one list of items per drop entry,
		/// which protobuf cannot express as a directly nested repeated field.
		/// </summary>
		[ProtoMember(4)]
		public List<PkDropInfo> DropList = new List<PkDropInfo>();
		[ProtoMember(5)]
		public List<PkCharacterInfo> DeckCharacterInfoList = new List<PkCharacterInfo>();
		/// <summary>
		/// This field is not written when unset and decodes as null, so readers must check it.
		/// </summary>
		[ProtoMember(6)]
		public PkCharacterInfo FriendCharacterInfo;
		[ProtoMember(7)]
		public List<PkTechniqueInfo> AcademyTechniqueList = new List<PkTechniqueInfo>();
		[ProtoMember(8)]
		public int Gold;
		[ProtoMember(9)]
		public int Ap;
		[ProtoMember(10)]
		public TimeSpan ApRemainTime;
	}

	[ProtoContract]
	public class PkResLeaveDungeon
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int RewardGold;
		[ProtoMember(3)]
		public int RewardAp;
		[ProtoMember(4)]
		public int RewardCash;
		[ProtoMember(5)]
		public int RewardCharacterExp;
		[ProtoMember(6)]
		public List<PkCharacterUpdateInfo> CharacterUpdateInfoList = new List<PkCharacterUpdateInfo>();
		[ProtoMember(7)]
		public int RewardPlayerExp;
		[ProtoMember(8)]
		public PkRewardResultInfo RewardResultInfo;
		/// <summary>
		/// The flag and BestClearTime are independent fields, so the contract does not tie one to
		/// the other.
		/// </summary>
		[ProtoMember(9)]
		public bool IsBestClearTime;
		[ProtoMember(10)]
		public TimeSpan BestClearTime;
		[ProtoMember(11)]
		public PkItemInfo ClearRewardInfo;
		[ProtoMember(12)]
		public int RewardSummonedCreatureId;
		/// <summary>
		/// ClearRewardInfo and SeasonEventReward are single PkItemInfo messages. Either one is null
		/// when absent.
		/// </summary>
		[ProtoMember(13)]
		public PkItemInfo SeasonEventReward;
	}

	[ProtoContract]
	public class PkResSpecialDungeon
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// ActivatedDayOfWeek is an int, not the DayOfWeek enum, so its numbering is whatever the
		/// code filling it uses.
		/// </summary>
		[ProtoMember(2)]
		public int ActivatedDayOfWeek;
		[ProtoMember(3)]
		public TimeSpan DayOfWeekRemainTime;
		[ProtoMember(4)]
		public List<PkEventDungeonInfo> EventDungeonList = new List<PkEventDungeonInfo>();
		[ProtoMember(5)]
		public List<PkSecretDungeonInfo> SecretDungeonList = new List<PkSecretDungeonInfo>();
	}

	[ProtoContract]
	public class PkResTopDungeonUseCharacterInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkTopDungeonUseCharacterInfo> TopDungeonUseCharacterInfoList = new List<PkTopDungeonUseCharacterInfo>();
	}

	[ProtoContract]
	public class PkResTrialDungeonAllClearRankerList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkTrialDungeonRankerInfo> NormalRankerList = new List<PkTrialDungeonRankerInfo>();
		[ProtoMember(3)]
		public List<PkTrialDungeonRankerInfo> HardRankerList = new List<PkTrialDungeonRankerInfo>();
	}

	[ProtoContract]
	public class PkResTrialDungeonFloorRankerList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int TrialWorldId;
		[ProtoMember(3)]
		public int DungeonLv;
		/// <summary>
		/// The id list and the ranker list are separate repeated fields. The contract does not make
		/// them the same length.
		/// </summary>
		[ProtoMember(4)]
		public List<int> DungeonIdList = new List<int>();
		[ProtoMember(5)]
		public List<PkTrialDungeonRankerInfo> TopRankerList = new List<PkTrialDungeonRankerInfo>();
	}

	[ProtoContract]
	public class PkResTrialDungeonInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<int> TrialArrangementIdList = new List<int>();
		[ProtoMember(3)]
		public List<int> LastClearDungeonIdList = new List<int>();
		/// <summary>
		/// ResetRemainTime is a single TimeSpan for the whole response.
		/// </summary>
		[ProtoMember(4)]
		public TimeSpan ResetRemainTime;
	}

	[ProtoContract]
	public class PkResTrialDungeonRankerList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int DungeonId;
		[ProtoMember(3)]
		public List<PkTrialDungeonRankerInfo> RankerList = new List<PkTrialDungeonRankerInfo>();
	}
}
