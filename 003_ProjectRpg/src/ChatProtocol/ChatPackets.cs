/*
 * Wire types for the chat server: result codes, chat channel kinds, the command number of each
 * packet, and the protobuf-net packet classes. protobuf-net writes each field under its
 * [ProtoMember] tag number, not its name or position, so a changed tag makes the packet unreadable
 * to the other side. Most Req commands are followed by their Res at the next number. ReqLoginTest
 * and ReqMessage have no Res of their own.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ChatProtocol
{
	public enum ChatPacketResultCode
	{
		SUCCESS = 0,
		/// <summary>
		/// Same value as SUCCESS, so a switch may name only one of the two.
		/// </summary>
		Success = SUCCESS,
	}

	public enum ChatType
	{
		World = 1,
		/// <summary>
		/// An alias of World, so it is also 1 on the wire.
		/// </summary>
		ALL = World,
		Guild = 2,
		Server = 3,
		Admin = 4,
	}

	public enum GameMessageType
	{
		Summon = 1,
		Evolution = 2,
		Synthesis = 3,
		Equipment = 4,
		SecretDungeon = 5,
		TrialAllClear = 6,
	}

	public enum ChatPacketCommand
	{
		ReqLogin = 1,
		ResLogin = 2,
		ReqLoginTest = 3,
		ReqEnterChannel = 4,
		ResEnterChannel = 5,
		ReqLeaveChannel = 6,
		ResLeaveChannel = 7,
		ReqMoveChannel = 8,
		ResMoveChannel = 9,
		ReqEnterGuildChannel = 10,
		ResEnterGuildChannel = 11,
		ReqLeaveGuildChannel = 12,
		ResLeaveGuildChannel = 13,
		ReqMessage = 14,
		NotifyMessage = 15,
		NotifyMessageList = 16,
		ReqKeepAlive = 17,
		ResKeepAlive = 18,
	}

	[ProtoContract]
	public class ChatPkNotifyMessage
	{
		[ProtoMember(1)]
		public ChatType Type;
		[ProtoMember(2)]
		public string Sender;
		[ProtoMember(3)]
		public string Message;
		/// <summary>
		/// Starts as an empty list, so a message sent with no params reads as empty rather than
		/// null.
		/// </summary>
		[ProtoMember(4)]
		public List<int> param = new List<int>();
	}

	[ProtoContract]
	public class ChatPkNotifyMessageList
	{
		[ProtoMember(1)]
		public List<ChatPkNotifyMessage> MessageList = new List<ChatPkNotifyMessage>();
		[ProtoMember(2)]
		public ChatType Type;
	}

	[ProtoContract]
	public class ChatPkReqEnterChannel
	{
		[ProtoMember(1)]
		public int ChannelId;
	}

	[ProtoContract]
	public class ChatPkReqEnterGuildChannel
	{
		[ProtoMember(1)]
		public long GuildUid;
		[ProtoMember(2)]
		public string GuildKey;
	}

	[ProtoContract]
	public class ChatPkReqLogin
	{
		[ProtoMember(1)]
		public string AccountKey;
		[ProtoMember(2)]
		public string Nickname;
		/// <summary>
		/// A long here, while ChatPkReqLoginTest carries its Uid as an int.
		/// </summary>
		[ProtoMember(3)]
		public long Uid;
	}

	[ProtoContract]
	public class ChatPkReqLoginTest
	{
		[ProtoMember(1)]
		public string Nickname;
		[ProtoMember(2)]
		public int Uid;
	}

	[ProtoContract]
	public class ChatPkReqMessage
	{
		[ProtoMember(1)]
		public ChatType Type;
		[ProtoMember(2)]
		public string Message;
	}

	[ProtoContract]
	public class ChatPkReqMoveChannel
	{
		[ProtoMember(1)]
		public int ChannelId;
	}

	[ProtoContract]
	public class ChatPkResEnterChannel
	{
		[ProtoMember(1)]
		public ChatPacketResultCode Result;
		[ProtoMember(2)]
		public int ChannelId;
	}

	[ProtoContract]
	public class ChatPkResEnterGuildChannel
	{
		[ProtoMember(1)]
		public ChatPacketResultCode Result;
	}

	[ProtoContract]
	public class ChatPkResLeaveChannel
	{
		[ProtoMember(1)]
		public ChatPacketResultCode Result;
	}

	[ProtoContract]
	public class ChatPkResLeaveGuildChannel
	{
		[ProtoMember(1)]
		public ChatPacketResultCode Result;
	}

	[ProtoContract]
	public class ChatPkResLogin
	{
		[ProtoMember(1)]
		public ChatPacketResultCode Result;
	}

	[ProtoContract]
	public class ChatPkResMoveChannel
	{
		[ProtoMember(1)]
		public ChatPacketResultCode Result;
		[ProtoMember(2)]
		public int ChannelId;
	}
}
