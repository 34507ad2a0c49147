/*
 * Keeps the amount of each moon stone the player holds, one MoonStoneInfo per ID with static data
 * from GameData, and raises a parameterless event after every write.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class MoonStoneInfo
	{
		public MoonStoneID ID
		{ get; private set; }

		public MoonStoneData MoonStoneData
		{ get; private set; }

		public int Amount
		{ get; private set; }

		/// <summary>
		/// A missing data entry and a starting amount of 0 or less are both logged, yet the object
		/// is still made and stored with those values.
		/// </summary>
		public MoonStoneInfo(MoonStoneID id, int amount)
		{
			ID = id;
			Amount = amount;

			MoonStoneData = Singleton<GameData>.Instance.GetMoonStoneData(ID);
			if (MoonStoneData == null)
			{
				DalnoTix.LogError("Failed MoonStoneInfo : moonstone data is null (" + ID + ")");
			}

			if (Amount <= 0)
			{
				DalnoTix.LogError("Failed MoonStoneInfo : amount (" + Amount + ")");
			}
		}

		public void UpdateAmount(int amount)
		{
			Amount = amount;
		}
	}

	[Serializable]
	public class MoonStoneInventory
	{
		private readonly Dictionary<MoonStoneID, MoonStoneInfo> m_moonStoneDictionary =
			new Dictionary<MoonStoneID, MoonStoneInfo>();

		public event Action OnActionMoonStoneAmountUpdate;

		/// <summary>
		/// Sets the absolute amount and creates the entry the first time an ID appears; listeners
		/// get no ID or amount and must query GetAmount.
		/// </summary>
		public void UpdateMoonStoneInfo(MoonStoneID id, int amount)
		{
			MoonStoneInfo moonStoneInfo;
			if (m_moonStoneDictionary.TryGetValue(id, out moonStoneInfo))
			{
				moonStoneInfo.UpdateAmount(amount);
			}
			else
			{
				m_moonStoneDictionary.Add(id, new MoonStoneInfo(id, amount));
			}

			if (OnActionMoonStoneAmountUpdate != null)
			{
				OnActionMoonStoneAmountUpdate();
			}
		}

		/// <summary>
		/// Returns 0 for an ID that was never updated.
		/// </summary>
		public int GetAmount(MoonStoneID id)
		{
			MoonStoneInfo moonStoneInfo = GetMoonStoneInfo(id);
			return moonStoneInfo != null ? moonStoneInfo.Amount : 0;
		}

		private MoonStoneInfo GetMoonStoneInfo(MoonStoneID id)
		{
			MoonStoneInfo moonStoneInfo;
			return m_moonStoneDictionary.TryGetValue(id, out moonStoneInfo) ? moonStoneInfo : null;
		}
	}
}
