/*
 * Keeps the amount of each hero piece the player holds, one HeroPieceInfo per ID with its static
 * data from GameData, and notifies listeners whenever an amount is written.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class HeroPieceInfo
	{		
		public HeroPieceID ID
		{ get; private set; }

		public HeroPieceData HeroPieceData
		{ get; private set; }

		public int Amount
		{ get; private set; }

		/// <summary>
		/// A missing GameData entry is logged, but the object is still made with a null
		/// HeroPieceData.
		/// </summary>
		public HeroPieceInfo(HeroPieceID id, int amount)
		{
			ID = id;
			Amount = amount;

			HeroPieceData = Singleton<GameData>.Instance.GetHeroPieceData(ID);
			if (HeroPieceData == null)
			{
				DalnoTix.LogError("Failed HeroPieceInfo : hero piece data is null (" + ID + ")");
			}
		}

		public void UpdateAmount(int amount)
		{
			Amount = amount;
		}
	}

	[System.Serializable]
	public class HeroPieceInventory
	{		
		private readonly Dictionary<HeroPieceID, HeroPieceInfo> m_heroPieceDictionary = new Dictionary<HeroPieceID, HeroPieceInfo>();

		public event Action<HeroPieceID, int> OnActionHeroPieceAmountUpdate;

		/// <summary>
		/// Sets the absolute amount and adds an entry the first time an ID appears, without
		/// filtering the ID; on both paths it then raises the event with the ID and the new amount.
		/// </summary>
		public void UpdateHeroPieceInfo(HeroPieceID id, int amount)
		{
			HeroPieceInfo heroPieceInfo;
			if (m_heroPieceDictionary.TryGetValue(id, out heroPieceInfo))
			{
				heroPieceInfo.UpdateAmount(amount);
			}
			else
			{
				m_heroPieceDictionary.Add(id, new HeroPieceInfo(id, amount));
			}

			if (OnActionHeroPieceAmountUpdate != null)
			{
				OnActionHeroPieceAmountUpdate(id, amount);
			}
		}

		/// <summary>
		/// An ID that was never updated reports 0.
		/// </summary>
		public int GetAmount(HeroPieceID id)
		{
			HeroPieceInfo heroPieceInfo = GetHeroPieceInfo(id);
			return heroPieceInfo != null ? heroPieceInfo.Amount : 0;
		}

		public HeroPieceInfo GetHeroPieceInfo(HeroPieceID id)
		{
			HeroPieceInfo heroPieceInfo;
			return m_heroPieceDictionary.TryGetValue(id, out heroPieceInfo) ? heroPieceInfo : null;
		}

		public IEnumerable<HeroPieceInfo> GetHeroPieces()
		{
			return m_heroPieceDictionary.Values;
		}
	}
}
