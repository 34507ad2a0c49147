/*
 * A singleton that holds the player's four item inventories and turns server item packets into
 * updates on them. Each packet's ItemType picks the inventory, and its ItemId is cast to that
 * inventory's ID enum; the amount is passed on as the new total. Types outside the four are logged
 * and skipped, and nothing is removed or cleared here.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
	public class ItemInventory : Singleton<ItemInventory>
	{
		/// <summary>
		/// The sub-inventories are created inline, so they exist before Initialize runs.
		/// </summary>
		[SerializeField]
		private AwakenMaterialInventory m_awakenMaterialInventory = new AwakenMaterialInventory();
		[SerializeField]
		private MoonStoneInventory m_moonStoneInventory = new MoonStoneInventory();
		[SerializeField]
		private HeroPieceInventory m_heroPieceInventory = new HeroPieceInventory();
		[SerializeField]
		private SeasonEventInventory m_seasonEventInventory = new SeasonEventInventory();

		public AwakenMaterialInventory AwakenMaterialInventory
		{ get { return m_awakenMaterialInventory; } }

		public MoonStoneInventory MoonStoneInventory
		{ get { return m_moonStoneInventory; } }

		public HeroPieceInventory HeroPieceInventory
		{ get { return m_heroPieceInventory; } }

		public SeasonEventInventory SeasonEventInventory
		{ get { return m_seasonEventInventory; } }

		/// <summary>
		/// Runs the same path as UpdateItems without clearing first, so entries left from earlier
		/// updates remain.
		/// </summary>
		public void Initialize(IEnumerable<PkItemInfo> itemInfos)
		{			
			UpdateItems(itemInfos);
		}

		/// <summary>
		/// A null sequence is ignored; otherwise the packets are routed in order, so a later packet
		/// for the same item overwrites an earlier one.
		/// </summary>
		public void UpdateItems(IEnumerable<PkItemInfo> itemInfos)
		{						
			if (itemInfos == null)
			{
				return;
			}

			foreach (PkItemInfo itemInfo in itemInfos)
			{
				switch ((ItemType)itemInfo.ItemType)
				{
					case ItemType.AwakenMaterial:
						m_awakenMaterialInventory.UpdateAwakenMaterialInfo((AwakenMaterialID)itemInfo.ItemId, itemInfo.Amount);
						break;
					case ItemType.MoonStone:
						m_moonStoneInventory.UpdateMoonStoneInfo((MoonStoneID)itemInfo.ItemId, itemInfo.Amount);
						break;
					case ItemType.Piece:
						m_heroPieceInventory.UpdateHeroPieceInfo((HeroPieceID)itemInfo.ItemId, itemInfo.Amount);
						break;
					case ItemType.SeasonEventGoods:
						m_seasonEventInventory.UpdateSeasonEventGoodsInfo((SeasonEventGoodsID)itemInfo.ItemId, itemInfo.Amount);
						break;
					default: 
						DalnoTix.LogError("Unmanaged item : Type(" + itemInfo.ItemType + "), ID(" + itemInfo.ItemId + "), Amount(" + itemInfo.Amount + ")");
						break;
				}
			}
		}

		/// <summary>
		/// Applies the same routing as UpdateItems to a single packet and ignores null.
		/// </summary>
		public void UpdateItem(PkItemInfo pkItemInfo)
		{			
			if (pkItemInfo == null)
			{
				return;
			}
			UpdateItem((ItemType)pkItemInfo.ItemType, pkItemInfo.ItemId, pkItemInfo.Amount);
		}
			         
		/// <summary>
		/// Dispatches by ItemType; for example, AwakenMaterial with ID 3 and amount 10 sets
		/// AwakenMaterialID 3 to 10.
		/// </summary>
		public void UpdateItem(ItemType itemType, int itemId, int amount)
		{			
			switch (itemType)
			{			
				case ItemType.AwakenMaterial:
					m_awakenMaterialInventory.UpdateAwakenMaterialInfo((AwakenMaterialID)itemId, amount);
					break;
				case ItemType.MoonStone:
					m_moonStoneInventory.UpdateMoonStoneInfo((MoonStoneID)itemId, amount);
					break;
				case ItemType.Piece:
					m_heroPieceInventory.UpdateHeroPieceInfo((HeroPieceID)itemId, amount);
					break;
				case ItemType.SeasonEventGoods:
					m_seasonEventInventory.UpdateSeasonEventGoodsInfo((SeasonEventGoodsID)itemId, amount);
					break;
				default: 
					DalnoTix.LogError("Unmanaged item : Type(" + itemType + "), ID(" + itemId + "), Amount(" + amount + ")");
					break;
			}
		}
	}
}
