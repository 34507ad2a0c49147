/*
 * Request and reply messages for arena play: enemy lists and refreshes, deck lookups, starting and
 * ending a match, replays, rankings, rewards and the tournament, all as protobuf-net contracts.
 * Each ProtoMember number is a wire tag that client and server must agree on; renaming a field is
 * harmless, but renumbering one breaks decoding. Replies put the result code at tag 1, except
 * PkResEndArenaMatch, which starts with the match type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqArenaEnemyDeckInfo
	{
		[ProtoMember(1)]
		public long EnemyUid;
	}

	[ProtoContract]
	public class PkReqArenaReplayData
	{
		[ProtoMember(1)]
		public long EnemyUid;
		[ProtoMember(2)]
		public long DefenceUid;
	}

	[ProtoContract]
	public class PkReqEndArenaMatch
	{
		[ProtoMember(1)]
		public string MatchKey;
		[ProtoMember(2)]
		public int BattleResult;
		/// <summary>
		/// List fields start empty, so a message decoded with no elements for the field still has a
		/// non-null list.
		/// </summary>
		[ProtoMember(3)]
		public List<int> KillOrderList = new List<int>();
		/// <summary>
		/// A byte array has no initializer, so it stays null when the field is absent.
		/// </summary>
		[ProtoMember(4)]
		public byte[] ReplayData;
	}

	[ProtoContract]
	public class PkReqRefreshArenaEnemyList
	{
		[ProtoMember(1)]
		public bool IsFree;
	}

	[ProtoContract]
	public class PkReqStartArenaMatch
	{
		[ProtoMember(1)]
		public ArenaMatchType ArenaMatchType;
		[ProtoMember(2)]
		public long DefenceUid;
		[ProtoMember(3)]
		public long EnemyUid;
		/// <summary>
		/// A nested contract with no initializer; it is null unless set before sending.
		/// </summary>
		[ProtoMember(4)]
		public PkDeckInfo DeckInfo;
	}

	[ProtoContract]
	public class PkResArenaDefenceList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkArenaDefenceInfo> DefenceInfoList = new List<PkArenaDefenceInfo>();
	}

	[ProtoContract]
	public class PkResArenaEnemyDeckInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkCharacterInfo> EnemyList = new List<PkCharacterInfo>();
	}

	[ProtoContract]
	public class PkResArenaEnemyList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// TimeSpan is not a protobuf scalar; protobuf-net writes it in its own encoding, which the
		/// other side must read the same way.
		/// </summary>
		[ProtoMember(2)]
		public TimeSpan RemainTime;
		[ProtoMember(3)]
		public int ArenaTicket;
		[ProtoMember(4)]
		public TimeSpan ArenaTicketRemainTime;
		[ProtoMember(5)]
		public List<PkArenaEnemyInfo> EnemyList = new List<PkArenaEnemyInfo>();
	}

	[ProtoContract]
	public class PkResArenaFriendList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkArenaFriendInfo> FriendList = new List<PkArenaFriendInfo>();
	}

	[ProtoContract]
	public class PkResArenaRankerList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkArenaRankerInfo> RankerList = new List<PkArenaRankerInfo>();
	}

	[ProtoContract]
	public class PkResArenaRanking
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Ranking;
		[ProtoMember(3)]
		public int Score;
		[ProtoMember(4)]
		public int WinNum;
		[ProtoMember(5)]
		public int RewardNum;
		[ProtoMember(6)]
		public int RankingRewardIndex;
		[ProtoMember(7)]
		public int ArenaDataIndex;
		/// <summary>
		/// A duration rather than a point in time; turning it into an end time is up to the
		/// receiver.
		/// </summary>
		[ProtoMember(8)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkResArenaReplayData
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public byte[] ReplayData;
		[ProtoMember(3)]
		public long EnemyUid;
		[ProtoMember(4)]
		public long DefenceUid;
	}

	[ProtoContract]
	public class PkResArenaTournament
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public TimeSpan RemainTime;
		[ProtoMember(3)]
		public int RivalDataId;
	}

	[ProtoContract]
	public class PkResArenaWinReward
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int RewardNum;
		[ProtoMember(3)]
		public PkRewardResultInfo RewardResultInfo;
	}

	[ProtoContract]
	public class PkResEndArenaMatch
	{
		[ProtoMember(1)]
		public ArenaMatchType ArenaMatchType;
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
		public int RivalDataId;
		[ProtoMember(8)]
		public PkRewardResultInfo RewardResultInfo;
		[ProtoMember(9)]
		public int MyNewScore;
		[ProtoMember(10)]
		public int MyChangedScore;
		[ProtoMember(11)]
		public List<PkItemInfo> WinRewardInfoList = new List<PkItemInfo>();
		[ProtoMember(12)]
		public int EnemyNewScore;
		[ProtoMember(13)]
		public int EnemyChangedScore;
		[ProtoMember(14)]
		public long EnemyUid;
	}

	[ProtoContract]
	public class PkResJoinArenaTournament
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public TimeSpan RemainTime;
		[ProtoMember(3)]
		public int ArenaRivalDataId;
	}

	[ProtoContract]
	public class PkResRefreshArenaEnemyList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public TimeSpan RemainTime;
		[ProtoMember(3)]
		public int Cash;
		[ProtoMember(4)]
		public List<PkArenaEnemyInfo> EnemyList = new List<PkArenaEnemyInfo>();
	}

	[ProtoContract]
	public class PkResStartArenaMatch
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public string MatchKey;
		[ProtoMember(3)]
		public List<PkDropInfo> DropList = new List<PkDropInfo>();
		[ProtoMember(4)]
		public List<PkCharacterInfo> DeckCharacterInfoList = new List<PkCharacterInfo>();
		[ProtoMember(5)]
		public List<PkTechniqueInfo> AcademyTechniqueList = new List<PkTechniqueInfo>();
		[ProtoMember(6)]
		public int ArenaTicket;
		[ProtoMember(7)]
		public TimeSpan ArenaTicketRemainTime;
		[ProtoMember(8)]
		public ArenaMatchType ArenaMatchType;
		[ProtoMember(9)]
		public long EnemyUid;
		[ProtoMember(10)]
		public long DefenceUid;
		[ProtoMember(11)]
		public List<PkTechniqueInfo> EnemyAcademyTechniqueList = new List<PkTechniqueInfo>();
	}
}
