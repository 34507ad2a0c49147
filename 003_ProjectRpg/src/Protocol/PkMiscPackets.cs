/*
 * Protobuf-net contracts for login and the chat server list; PkReqLogin sends credentials, market
 * and account type, and PkResLogin answers with a result code and a Uid.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqLogin
	{
		[ProtoMember(1)]
		public string Id;
		[ProtoMember(2)]
		public string AccountKey;
		[ProtoMember(3)]
		public PelrilioMarket Market;
		[ProtoMember(4)]
		public AccountType Type;
	}

	[ProtoContract]
	public class PkResChatServerList
	{
		[ProtoMember(1)]
		public List<PkServerInfo> ServerList = new List<PkServerInfo>();
	}

	[ProtoContract]
	public class PkResLogin
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long Uid;
	}
}
