/*
 * Keeps the amount of each season event item the player holds, one SeasonEventGoodsInfo per ID
 * with its GameData record. Listeners are notified after every write through an event that carries
 * no arguments.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class SeasonEventGoodsInfo
	{
		public SeasonEventGoodsID ID
		{ get; private set; }

		public SeasonEventGoodsData SeasonEventGoodsData
		{ get; private set; }

		public int Amount
		{ get; private set; }

		/// <summary>
		/// Logs a missing GameData record or a starting amount of 0 or less, but the entry is still
		/// built, so an ID first seen with amount 0 is stored with 0.
		/// </summary>
		public SeasonEventGoodsInfo(SeasonEventGoodsID id, int amount)
		{
			ID = id;
			Amount = amount;

			SeasonEventGoodsData = Singleton<GameData>.Instance.GetSeasonEventGoodsData(ID);
			if (SeasonEventGoodsData == null)
			{
				DalnoTix.LogError("Failed SeasonEventGoodsInfo : seasonEventGoods data is null (" + ID + ")");
			}

			if (Amount <= 0)
			{
				DalnoTix.LogError("Failed SeasonEventGoodsInfo : amount (" + Amount + ")");
			}
		}

		public void UpdateAmount(int amount)
		{
			Amount = amount;
		}
	}

	[Serializable]
	public class SeasonEventInventory
	{
		private readonly Dictionary<SeasonEventGoodsID, SeasonEventGoodsInfo> m_seasonEventGoodsDictionary =
		new Dictionary<SeasonEventGoodsID, SeasonEventGoodsInfo>();

		public event Action OnActionSeasonEventGoodsAmountUpdate;

		/// <summary>
		/// The amount overwrites the stored total, so 12 followed by 5 leaves 5, and the event
		/// fires on both paths.
		/// </summary>
		public void UpdateSeasonEventGoodsInfo(SeasonEventGoodsID id, int amount)
		{
			SeasonEventGoodsInfo seasonEventGoodsInfo;
			if (m_seasonEventGoodsDictionary.TryGetValue(id, out seasonEventGoodsInfo))
			{
				seasonEventGoodsInfo.UpdateAmount(amount);
			}
			else
			{
				m_seasonEventGoodsDictionary.Add(id, new SeasonEventGoodsInfo(id, amount));
			}

			if (OnActionSeasonEventGoodsAmountUpdate != null)
			{
				OnActionSeasonEventGoodsAmountUpdate();
			}
		}

		/// <summary>
		/// An unknown ID reads as 0 through the private lookup.
		/// </summary>
		public int GetAmount(SeasonEventGoodsID id)
		{
			SeasonEventGoodsInfo seasonEventGoodsInfo = GetSeasonGoodsInfo(id);
			return seasonEventGoodsInfo != null ? seasonEventGoodsInfo.Amount : 0;
		}

		private SeasonEventGoodsInfo GetSeasonGoodsInfo(SeasonEventGoodsID id)
		{
			SeasonEventGoodsInfo seasonEventGoodsInfo;
			return m_seasonEventGoodsDictionary.TryGetValue(id, out seasonEventGoodsInfo) ? seasonEventGoodsInfo : null;
		}
	}
}
