/*
 * Protobuf-net contracts for the friend system: requests that name a friend by uid, a name search,
 * an invite request with no fields, and responses with friend lists, arena statistics and gift
 * timers. The responses nest PkFriendInfo, PkFriendRepresentativeCharacterInfo and PkCharacterInfo
 * from the shared info contracts. All lists start empty, so decoding a message with no entries
 * leaves them empty rather than null.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqAcceptFriend
	{
		[ProtoMember(1)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkReqDeleteFriend
	{
		[ProtoMember(1)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkReqFindFriend
	{
		/// <summary>
		/// The lowercase name has no effect on the wire because the tag identifies the field. A
		/// null string is not written and arrives as null.
		/// </summary>
		[ProtoMember(1)]
		public string name;
	}

	/// <summary>
	/// With no members, the message has zero bytes on the wire, and sending it still names the
	/// operation by its type.
	/// </summary>
	[ProtoContract]
	public class PkReqInviteFriend
	{
	}

	[ProtoContract]
	public class PkReqRequestFriend
	{
		[ProtoMember(1)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkReqSendFriendGift
	{
		[ProtoMember(1)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkReqVisitFriend
	{
		[ProtoMember(1)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkResAcceptFriend
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkResDeleteFriend
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// The enum is written as its integer value, so FriendState's numbering is part of the wire
		/// contract.
		/// </summary>
		[ProtoMember(2)]
		public FriendState State;
		[ProtoMember(3)]
		public long FriendUid;
		/// <summary>
		/// FriendDeleteNum is also returned by PkResFriendList, at tag 6.
		/// </summary>
		[ProtoMember(4)]
		public int FriendDeleteNum;
	}

	[ProtoContract]
	public class PkResFindFriend
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public PkFriendInfo FriendInfo;
		/// <summary>
		/// Ten arena counters follow, each a separate int. Zero values are omitted, so a player
		/// with no record sends almost none of them.
		/// </summary>
		[ProtoMember(3)]
		public int ArenaRank;
		[ProtoMember(4)]
		public int ArenaPoint;
		[ProtoMember(5)]
		public int ArenaWin;
		[ProtoMember(6)]
		public int ArenaLose;
		[ProtoMember(7)]
		public int ArenaDraw;
		[ProtoMember(8)]
		public int ArenaDefenceWin;
		[ProtoMember(9)]
		public int ArenaDefenceLose;
		[ProtoMember(10)]
		public int ArenaDefenceDraw;
		[ProtoMember(11)]
		public bool IsFriend;
		[ProtoMember(12)]
		public bool IsFriendRequest;
		/// <summary>
		/// These are int character ids, whereas PkResVisitFriend.DefenceDeckCharacterUidList holds
		/// long uids.
		/// </summary>
		[ProtoMember(13)]
		public List<int> DefenceDeckCharacterIdList = new List<int>();
	}

	[ProtoContract]
	public class PkResFriendList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// The friend list carries four separate PkFriendInfo lists, and the same player may appear
		/// in more than one, since the contract does not prevent it.
		/// </summary>
		[ProtoMember(2)]
		public List<PkFriendInfo> FriendList = new List<PkFriendInfo>();
		[ProtoMember(3)]
		public List<PkFriendInfo> RecvList = new List<PkFriendInfo>();
		[ProtoMember(4)]
		public List<PkFriendInfo> SendList = new List<PkFriendInfo>();
		[ProtoMember(5)]
		public List<PkFriendInfo> RecommendList = new List<PkFriendInfo>();
		[ProtoMember(6)]
		public int FriendDeleteNum;
		[ProtoMember(7)]
		public int FriendInviteNum;
	}

	[ProtoContract]
	public class PkResFriendRepresentativeCharacterList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkFriendRepresentativeCharacterInfo> RepresentativeInfoList = new List<PkFriendRepresentativeCharacterInfo>();
	}

	[ProtoContract]
	public class PkResInviteFriend
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int InviteNum;
		/// <summary>
		/// InviteNum, FailNum and SuccessNum are independent ints, and the contract does not
		/// require any sum to hold among them.
		/// </summary>
		[ProtoMember(3)]
		public int FailNum;
		[ProtoMember(4)]
		public int SuccessNum;
	}

	[ProtoContract]
	public class PkResRecommendFriendList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkFriendInfo> RecommendList = new List<PkFriendInfo>();
	}

	[ProtoContract]
	public class PkResRequestFriend
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long FriendUid;
	}

	[ProtoContract]
	public class PkResSendFriendGift
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int FriendshipPoint;
		[ProtoMember(3)]
		public long FriendUid;
		/// <summary>
		/// The cooldown is returned as a TimeSpan, matching PkFriendInfo.GiftRemainTime.
		/// </summary>
		[ProtoMember(4)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkResVisitFriend
	{
		[ProtoMember(1)]
		public long FriendUid;
		/// <summary>
		/// Each entry is a full PkCharacterInfo, while the defence deck below is given only as
		/// uids.
		/// </summary>
		[ProtoMember(2)]
		public List<PkCharacterInfo> CharacterList = new List<PkCharacterInfo>();
		[ProtoMember(3)]
		public List<long> DefenceDeckCharacterUidList = new List<long>();
		[ProtoMember(4)]
		public string Nickname;
		[ProtoMember(5)]
		public int Lv;
		[ProtoMember(6)]
		public int Exp;
		[ProtoMember(7)]
		public long RepresentativeCharacterUid;
		[ProtoMember(8)]
		public int ArenaRank;
		[ProtoMember(9)]
		public int ArenaPoint;
		[ProtoMember(10)]
		public int ArenaWin;
		[ProtoMember(11)]
		public int ArenaLose;
		[ProtoMember(12)]
		public int ArenaDraw;
		[ProtoMember(13)]
		public int ArenaDefenceWin;
		[ProtoMember(14)]
		public int ArenaDefenceLose;
		[ProtoMember(15)]
		public int ArenaDefenceDraw;
		[ProtoMember(16)]
		public bool IsFriend;
		/// <summary>
		/// Result has the last tag, 17. Decoding is by tag, so this position is harmless, but the
		/// tag must not change.
		/// </summary>
		[ProtoMember(17)]
		public PacketResultCode Result;
	}
}
