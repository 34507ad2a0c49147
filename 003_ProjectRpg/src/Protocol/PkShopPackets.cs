/*
 * Protobuf-net contracts for the cart shop, gacha, billing, roulette, wish spring, random box and
 * shop purchase requests and responses. Most responses return a PacketResultCode plus updated
 * currency amounts, item info or a PkRewardResultInfo. Billing is split in two:
 * PkReqStartPelrilioBilling is answered by a response holding an OrderId, and PkReqRecvBillingItem
 * sends an OrderId with a chosen set item id. Field numbers are wire tags and must keep their
 * meaning.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqBuyCartShop
	{
		[ProtoMember(1)]
		public int Index;
	}

	[ProtoContract]
	public class PkReqGacha
	{
		[ProtoMember(1)]
		public int GachaId;
		[ProtoMember(2)]
		public int ElementalType;
		/// <summary>
		/// DateTime is not a native protobuf type; protobuf-net writes it in its own encoding, so
		/// both ends must use a compatible serializer.
		/// </summary>
		[ProtoMember(3)]
		public DateTime ExpireTime;
	}

	[ProtoContract]
	public class PkReqPurchasableShopProduct
	{
	}

	[ProtoContract]
	public class PkReqRecvBillingItem
	{
		[ProtoMember(1)]
		public string OrderId;
		[ProtoMember(2)]
		public int ChoiceSetItemId;
	}

	[ProtoContract]
	public class PkReqSeasonEventRandomBox
	{
		[ProtoMember(1)]
		public int Id;
	}

	[ProtoContract]
	public class PkReqShopBuy
	{
		[ProtoMember(1)]
		public int ShopDataId;
	}

	[ProtoContract]
	public class PkReqStartPelrilioBilling
	{
		[ProtoMember(1)]
		public int ShopDataId;
		[ProtoMember(2)]
		public PelrilioMarket Market;
	}

	[ProtoContract]
	public class PkReqUseRoulette
	{
		[ProtoMember(1)]
		public bool IsFree;
	}

	[ProtoContract]
	public class PkReqUseWishSpring
	{
		[ProtoMember(1)]
		public int WishSpringId;
		[ProtoMember(2)]
		public bool IsFree;
	}

	[ProtoContract]
	public class PkResBillingList
	{
	}

	[ProtoContract]
	public class PkResBuyCartShop
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Index;
		[ProtoMember(3)]
		public PkRewardResultInfo RewardResultInfo;
		[ProtoMember(4)]
		public int Gold;
	}

	[ProtoContract]
	public class PkResCartShop
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int OpenSlotNum;
		[ProtoMember(3)]
		public List<PkCartShopProductInfo> ProductList = new List<PkCartShopProductInfo>();
		/// <summary>
		/// RemainTime is a duration, not an end time, and this message has no timestamp of its own
		/// to anchor it.
		/// </summary>
		[ProtoMember(4)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkResGacha
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public int Cash;
		[ProtoMember(4)]
		public int FriendshipPoint;
		[ProtoMember(5)]
		public List<PkItemInfo> UpdateItemInfoList = new List<PkItemInfo>();
		[ProtoMember(6)]
		public PkCharacterInfo NewCharacterInfo;
		[ProtoMember(7)]
		public int GachaId;
	}

	[ProtoContract]
	public class PkResOpenCartShopSlot
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int OpenSlotNum;
		[ProtoMember(3)]
		public PkCartShopProductInfo NewProduct;
		/// <summary>
		/// MoneyType is a plain int paired with MoneyValue, and the contract sets no range on
		/// either.
		/// </summary>
		[ProtoMember(4)]
		public int MoneyType;
		[ProtoMember(5)]
		public int MoneyValue;
	}

	[ProtoContract]
	public class PkResPurchasableShopProduct
	{
	}

	[ProtoContract]
	public class PkResPurchaseNumber
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// ShopDataIdList and PurchaseNumberList are independent repeated fields. The type does not
		/// enforce equal lengths or pair elements by index, so any such pairing must be kept by
		/// sender and receiver.
		/// </summary>
		[ProtoMember(2)]
		public List<int> ShopDataIdList = new List<int>();
		[ProtoMember(3)]
		public List<int> PurchaseNumberList = new List<int>();
	}

	[ProtoContract]
	public class PkResRecvBillingItem
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int ShopDataId;
		[ProtoMember(3)]
		public int PurchaseNumber;
		[ProtoMember(4)]
		public PkRewardResultInfo RewardResultInfo;
	}

	[ProtoContract]
	public class PkResRefreshCartShop
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Cash;
		[ProtoMember(3)]
		public List<PkCartShopProductInfo> ProductList = new List<PkCartShopProductInfo>();
		[ProtoMember(4)]
		public TimeSpan RemainTime;
	}

	[ProtoContract]
	public class PkResRouletteEventInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public DateTime StartTime;
		[ProtoMember(3)]
		public DateTime EndTime;
		[ProtoMember(4)]
		public int DailyGainTicket;
		[ProtoMember(5)]
		public int DailyMaxTicket;
		[ProtoMember(6)]
		public bool IsFree;
		[ProtoMember(7)]
		public int TotalTicket;
	}

	[ProtoContract]
	public class PkResSeasonEventRandomBox
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public PkItemInfo UpdateItemInfo;
		/// <summary>
		/// UpdateItemInfo and RewardInfo are both PkItemInfo and are kept apart only by their tags
		/// 2 and 3.
		/// </summary>
		[ProtoMember(3)]
		public PkItemInfo RewardInfo;
	}

	[ProtoContract]
	public class PkResShopBuy
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int ShopDataId;
		[ProtoMember(3)]
		public int PurchaseNumber;
		[ProtoMember(4)]
		public PkRewardResultInfo RewardResultInfo;
	}

	[ProtoContract]
	public class PkResSpecialGachaData
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public DateTime ExpireTime;
		[ProtoMember(3)]
		public List<int> CharacterIdList = new List<int>();
	}

	[ProtoContract]
	public class PkResStartPelrilioBilling
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int ShopDataId;
		[ProtoMember(3)]
		public string OrderId;
	}

	[ProtoContract]
	public class PkResSuccessiveGacha
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public List<PkItemInfo> UpdateItemInfoList = new List<PkItemInfo>();
		/// <summary>
		/// PkResGacha returns a single NewCharacterInfo plus Cash, FriendshipPoint and GachaId.
		/// This response instead returns a list of new characters and only Gold.
		/// </summary>
		[ProtoMember(4)]
		public List<PkCharacterInfo> NewCharacterInfoList = new List<PkCharacterInfo>();
	}

	[ProtoContract]
	public class PkResUseRoulette
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int RouletteEventDataId;
		[ProtoMember(3)]
		public PkItemInfo RewardInfo;
	}

	[ProtoContract]
	public class PkResUseWishSpring
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public PkRewardResultInfo RewardResultInfo;
		[ProtoMember(3)]
		public int WishSpringId;
		[ProtoMember(4)]
		public int RemainNum;
		[ProtoMember(5)]
		public TimeSpan RemainTime;
		/// <summary>
		/// WishSpringId matches the request's field, while SelectMenuId and RecvItemInfo have no
		/// counterpart in PkReqUseWishSpring.
		/// </summary>
		[ProtoMember(6)]
		public int SelectMenuId;
		[ProtoMember(7)]
		public PkItemInfo RecvItemInfo;
	}

	[ProtoContract]
	public class PkResWishSpringInfo
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// RemainNumList and RemainTimeList are two independent repeated fields, and nothing in the
		/// type keeps their lengths equal or links their elements.
		/// </summary>
		[ProtoMember(2)]
		public List<int> RemainNumList = new List<int>();
		[ProtoMember(3)]
		public List<TimeSpan> RemainTimeList = new List<TimeSpan>();
	}
}
