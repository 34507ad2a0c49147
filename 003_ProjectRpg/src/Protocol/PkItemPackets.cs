/*
 * Protobuf-net message contracts for equipment, awaken material and hero piece requests and their
 * responses. Each field's ProtoMember number is its tag on the wire, so both ends must agree on
 * it. Changing or reusing a number breaks already built peers, while renaming a field does not.
 * Request classes carry only item identifiers, ids and counts. Response classes add a
 * PacketResultCode and the updated values, such as Gold, item lists or a new character.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqDisassembleEquipment
	{
		[ProtoMember(1)]
		public List<long> ItemUidList = new List<long>();
	}

	[ProtoContract]
	public class PkReqEnchantEquipment
	{
		[ProtoMember(1)]
		public long ItemUid;
	}

	[ProtoContract]
	public class PkReqEnchantEquipmentMulti
	{
		[ProtoMember(1)]
		public long ItemUid;
		[ProtoMember(2)]
		public int Number;
	}

	[ProtoContract]
	public class PkReqEquipmentInfo
	{
		[ProtoMember(1)]
		public string Nickname;
		[ProtoMember(2)]
		public long EquipmentUid;
	}

	[ProtoContract]
	public class PkReqModificationEquipment
	{
		[ProtoMember(1)]
		public long ItemUid;
	}

	[ProtoContract]
	public class PkReqRefineAwakenMaterial
	{
		[ProtoMember(1)]
		public int Amount;
		[ProtoMember(2)]
		public int AwakenMaterialId;
	}

	[ProtoContract]
	public class PkReqSellEquipment
	{
		[ProtoMember(1)]
		public List<long> EquipmentUidList = new List<long>();
	}

	[ProtoContract]
	public class PkReqUseHeroPiece
	{
		[ProtoMember(1)]
		public int HeroPieceId;
	}

	[ProtoContract]
	public class PkResDisassembleEquipment
	{
	}

	[ProtoContract]
	public class PkResEnchantEquipment
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long ItemUid;
		[ProtoMember(3)]
		public int EnchantNum;
		[ProtoMember(4)]
		public int AddedOptionAttributeType;
		[ProtoMember(5)]
		public int AddedOptionPercentage;
		[ProtoMember(6)]
		public int Gold;
	}

	[ProtoContract]
	public class PkResEnchantEquipmentMulti
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// Each element is a complete PkResEnchantEquipment nested as a sub-message with its own
		/// Result, separate from the outer Result of this class.
		/// </summary>
		[ProtoMember(2)]
		public List<PkResEnchantEquipment> ResEnchantEquipmentList = new List<PkResEnchantEquipment>();
	}

	[ProtoContract]
	public class PkResEquipmentInfo
	{
	}

	[ProtoContract]
	public class PkResModificationEquipment
	{
	}

	[ProtoContract]
	public class PkResRefineAwakenMaterial
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public List<PkItemInfo> UpdateItemInfoList = new List<PkItemInfo>();
	}

	[ProtoContract]
	public class PkResSellEquipment
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public List<long> EquipmentUidList = new List<long>();
	}

	[ProtoContract]
	public class PkResUseHeroPiece
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public int HeroPieceId;
		[ProtoMember(4)]
		public int HeroPieceNum;
		[ProtoMember(5)]
		public PkCharacterInfo NewCharacterInfo;
	}
}
