/*
 * Request and reply for creating an account, as protobuf-net contracts where each ProtoMember
 * number is the field's wire tag.
 */
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqCreateAccount
	{
		[ProtoMember(1)]
		public string AccountId;
		[ProtoMember(2)]
		public string AccountKey;
	}

	[ProtoContract]
	public class PkResCreateAccount
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public string AccountId;
		[ProtoMember(3)]
		public string AccountKey;
	}
}
