/*
 * Protobuf-net contracts for building upgrades, building techniques, free currency charges and an
 * SP reset. The responses return several counters side by side with timer values such as
 * MaxFreeChargeCashRemainTime and ApFreeChargeRemainTime. Protobuf-net encodes the TimeSpan fields
 * in its own time-span message format, so both ends need that serializer to read them. The request
 * contracts each carry a single integer id.
 */
using System;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqLearnBuildingTechnique
	{
		[ProtoMember(1)]
		public int TechniqueId;
	}

	[ProtoContract]
	public class PkReqUpgradeBuilding
	{
		[ProtoMember(1)]
		public int BuildingId;
	}

	[ProtoContract]
	public class PkReqUpgradeBuildingTechnique
	{
		[ProtoMember(1)]
		public int TechniqueId;
	}

	[ProtoContract]
	public class PkResInitializeSp
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// Sp and Cash are plain ints. Protobuf-net omits zero values, so a zero amount arrives as
		/// an unset field and reads back as zero.
		/// </summary>
		[ProtoMember(2)]
		public int Sp;
		[ProtoMember(3)]
		public int Cash;
	}

	[ProtoContract]
	public class PkResLearnBuildingTechnique
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int FreeChargeCashNum;
		/// <summary>
		/// This TimeSpan is written as a nested time-span message, not as a raw tick count. A zero
		/// span is the type's default and is left off the wire.
		/// </summary>
		[ProtoMember(3)]
		public TimeSpan MaxFreeChargeCashRemainTime;
		/// <summary>
		/// MoneyType is a bare int that goes with MoneyValue. The contract itself gives no meaning
		/// to specific MoneyType values.
		/// </summary>
		[ProtoMember(4)]
		public int MoneyType;
		[ProtoMember(5)]
		public int MoneyValue;
		[ProtoMember(6)]
		public int Ap;
		[ProtoMember(7)]
		public TimeSpan ApFreeChargeRemainTime;
		[ProtoMember(8)]
		public int TechniqueId;
	}

	[ProtoContract]
	public class PkResRecvFreeChargeCash
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int TotalCash;
		/// <summary>
		/// The free-gold response below repeats the same four-field shape at the same tags as this
		/// one, with gold in place of cash.
		/// </summary>
		[ProtoMember(3)]
		public TimeSpan MaxChargeRemainTime;
		[ProtoMember(4)]
		public int RecvCash;
	}

	[ProtoContract]
	public class PkResRecvFreeChargeGold
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int TotalGold;
		[ProtoMember(3)]
		public TimeSpan MaxChargeRemainTime;
		[ProtoMember(4)]
		public int RecvGold;
	}

	[ProtoContract]
	public class PkResUpgradeBuilding
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int FreeChargeGoldNum;
		[ProtoMember(3)]
		public TimeSpan MaxFreeChargeGoldRemainTime;
		[ProtoMember(4)]
		public int MoneyType;
		[ProtoMember(5)]
		public int MoneyValue;
		[ProtoMember(6)]
		public int BuildingId;
		/// <summary>
		/// The lowercase name has no effect on the wire, because only tag 7 identifies this field.
		/// Code that reads it must still use the lowercase spelling.
		/// </summary>
		[ProtoMember(7)]
		public int lv;
	}

	[ProtoContract]
	public class PkResUpgradeBuildingTechnique
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int FreeChargeCashNum;
		[ProtoMember(3)]
		public TimeSpan MaxFreeChargeCashRemainTime;
		[ProtoMember(4)]
		public int MoneyType;
		[ProtoMember(5)]
		public int MoneyValue;
		[ProtoMember(6)]
		public int Ap;
		[ProtoMember(7)]
		public TimeSpan ApFreeChargeRemainTime;
		[ProtoMember(8)]
		public int TechniqueId;
		/// <summary>
		/// Tags 1–8 match PkResLearnBuildingTechnique field for field. This type only adds Lv at
		/// tag 9, so the shared fields decode the same way in both.
		/// </summary>
		[ProtoMember(9)]
		public int Lv;
	}
}
