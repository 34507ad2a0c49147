/*
 * Protobuf-net contracts for mail list and gift requests and responses; fields are matched by
 * their ProtoMember tag numbers, not by name or declaration order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqMailList
	{
		[ProtoMember(1)]
		public long LastMailUid;
	}

	[ProtoContract]
	public class PkReqRecvAllSocialPointMail
	{
		/// <summary>
		/// StartMailUid and EndMailUid travel as two separate tags, and the type sets no rule on
		/// their order or on whether the bounds are included.
		/// </summary>
		[ProtoMember(1)]
		public long StartMailUid;
		[ProtoMember(2)]
		public long EndMailUid;
	}

	[ProtoContract]
	public class PkReqRecvMailGift
	{
		[ProtoMember(1)]
		public long MailUid;
	}

	[ProtoContract]
	public class PkResMailList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkMailInfo> MailList = new List<PkMailInfo>();
	}

	[ProtoContract]
	public class PkResRecvAllSocialPointMail
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int FriendshipPoint;
		[ProtoMember(3)]
		public List<long> MailUidList = new List<long>();
	}

	[ProtoContract]
	public class PkResRecvMailGift
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public PkRewardResultInfo RewardResultInfo;
		[ProtoMember(3)]
		public long MailUid;
	}
}
