/*
 * Protobuf-net message contracts for a character board, covering viewing a post's character,
 * paging a post list, recommending a post and writing one. Each member is written under its
 * ProtoMember tag, so the tag number fixes the wire layout and a field can be renamed without
 * affecting existing messages.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqCharacterBoardCharacterInfo
	{
		[ProtoMember(1)]
		public long ContentUid;
	}

	[ProtoContract]
	public class PkReqCharacterBoardList
	{
		[ProtoMember(1)]
		public int CharacterId;
		/// <summary>
		/// An unset field decodes as zero. Protobuf-net does not write a zero value, so the
		/// receiver cannot tell an explicit zero from a missing field.
		/// </summary>
		[ProtoMember(2)]
		public long LastContentUid;
		/// <summary>
		/// The enum goes on the wire as its underlying integer, so changing the enum's numeric
		/// values changes what existing messages mean.
		/// </summary>
		[ProtoMember(3)]
		public CharacterBoardListType ListType;
	}

	[ProtoContract]
	public class PkReqCharacterBoardRecommend
	{
		[ProtoMember(1)]
		public long ContentUid;
	}

	[ProtoContract]
	public class PkReqCharacterBoardWrite
	{
		[ProtoMember(1)]
		public long CharacterUid;
		[ProtoMember(2)]
		public int Type;
		[ProtoMember(3)]
		public string Content;
		[ProtoMember(4)]
		public bool IsOpenCharacter;
		[ProtoMember(5)]
		public int CharacterId;
	}

	[ProtoContract]
	public class PkResCharacterBoardCharacterInfo
	{
		[ProtoMember(1)]
		public long ContentUid;
		[ProtoMember(2)]
		public int Lv;
		[ProtoMember(3)]
		public string Nickname;
		[ProtoMember(4)]
		public int ArenaPoint;
		[ProtoMember(5)]
		public int ArenaRanking;
		[ProtoMember(6)]
		public PkCharacterInfo CharacterInfo;
		/// <summary>
		/// Result has tag 7, after the payload. Decoding matches fields by tag rather than by
		/// position, so this order has no effect on the wire.
		/// </summary>
		[ProtoMember(7)]
		public PacketResultCode Result;
	}

	[ProtoContract]
	public class PkResCharacterBoardList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// Both lists are created in their initializers, so a new or decoded instance holds an
		/// empty list rather than null when the message carries no entries.
		/// </summary>
		[ProtoMember(2)]
		public List<PkCharacterBoardContentInfo> ContentList = new List<PkCharacterBoardContentInfo>();
		[ProtoMember(3)]
		public List<PkCharacterBoardContentInfo> BestContentList = new List<PkCharacterBoardContentInfo>();
		[ProtoMember(4)]
		public long MinContentUid;
	}

	[ProtoContract]
	public class PkResCharacterBoardRecommend
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long RecommendNum;
		[ProtoMember(3)]
		public long ContentUid;
	}

	[ProtoContract]
	public class PkResCharacterBoardWrite
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
	}
}
