/*
 * Tracks how many of each awaken material the player holds, and checks or spends the materials
 * that an awakening step requires. AwakenMaterialInventory keeps one AwakenMaterialInfo per
 * material ID, and each entry pairs the ID and amount with static data fetched from GameData when
 * the entry is created. Amounts are written as absolute values through UpdateAwakenMaterialInfo
 * and read through GetAmount. Only the two consume methods reduce them, and those methods share
 * AwakenData's four-slot requirement layout with IsEnoughAwakenMaterial.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
	public class AwakenMaterialInfo
	{		
		public AwakenMaterialID ID
		{ get; private set; }

		public AwakenMaterialData AwakenMaterialData
		{ get; private set; }

		public int Amount
		{ get; private set; }

		/// <summary>
		/// The static data is looked up once here; when GameData has no entry the error is logged,
		/// but the object is still built with a null AwakenMaterialData.
		/// </summary>
		public AwakenMaterialInfo(AwakenMaterialID id, int amount)
		{
			ID = id;
			Amount = amount;

			AwakenMaterialData = Singleton<GameData>.Instance.GetAwakenMaterialData(ID);
			if (AwakenMaterialData == null)
			{
				DalnoTix.LogError("Failed AwakenMaterialInfo : awaken material data is null (" + ID + ")");
			}
		}

		public void UpdateAmount(int amount)
		{
			Amount = amount;
		}
	}

	[System.Serializable]
	public class AwakenMaterialInventory
	{		
		private readonly Dictionary<AwakenMaterialID, AwakenMaterialInfo> m_awakenMaterialDictionary =
			new Dictionary<AwakenMaterialID, AwakenMaterialInfo>();

		public AwakenMaterialInfo GetAwakenMaterialInfo(AwakenMaterialID id)
		{
			AwakenMaterialInfo awakenMaterialInfo;
			return m_awakenMaterialDictionary.TryGetValue(id, out awakenMaterialInfo) ? awakenMaterialInfo : null;
		}

		/// <summary>
		/// The amount replaces the stored value rather than adding to it, so a total of 7 followed
		/// by 4 leaves 4.
		/// </summary>
		public void UpdateAwakenMaterialInfo(AwakenMaterialID id, int amount)
		{
			AwakenMaterialInfo awakenMaterialInfo;			
			if (m_awakenMaterialDictionary.TryGetValue(id, out awakenMaterialInfo))
			{				
				awakenMaterialInfo.UpdateAmount(amount);
			}
			else
			{				
				awakenMaterialInfo = new AwakenMaterialInfo(id, amount);
				// An entry for AwakenMaterialID.None is built and then discarded, so None never
				// becomes a key.
				if (awakenMaterialInfo.ID != AwakenMaterialID.None)
				{
					m_awakenMaterialDictionary.Add(id, awakenMaterialInfo);
				}				
			}
		}

		public int GetAmount(AwakenMaterialID id)
		{
			AwakenMaterialInfo awakenMaterialInfo = GetAwakenMaterialInfo(id);
			return awakenMaterialInfo != null ? awakenMaterialInfo.Amount : 0;
		}

		/// <summary>
		/// Checks the four requirement slots in order and stops at the first one that is short,
		/// skipping slots whose ID is None; holding 3 of a material whose slot asks for 5 returns
		/// false, and so does a null or None awaken record.
		/// </summary>
		public bool IsEnoughAwakenMaterial(AwakenData awakenData)
		{
			if (awakenData == null || awakenData.ID == AwakenID.None)
			{
				return false;
			}

			int amount = 0;
			if (awakenData.RequireAwakenMaterialId01 != AwakenMaterialID.None)
			{
				amount = GetAmount(awakenData.RequireAwakenMaterialId01);
				if (amount < awakenData.AwakenMaterial01num)
				{
					return false;
				}
			}
			if (awakenData.RequireAwakenMaterialId02 != AwakenMaterialID.None)
			{
				amount = GetAmount(awakenData.RequireAwakenMaterialId02);
				if (amount < awakenData.AwakenMaterial02num)
				{
					return false;
				}
			}
			if (awakenData.RequireAwakenMaterialId03 != AwakenMaterialID.None)
			{
				amount = GetAmount(awakenData.RequireAwakenMaterialId03);
				if (amount < awakenData.AwakenMaterial03num)
				{
					return false;
				}
			}
			if (awakenData.RequireAwakenMaterialId04 != AwakenMaterialID.None)
			{
				amount = GetAmount(awakenData.RequireAwakenMaterialId04);
				if (amount < awakenData.AwakenMaterial04num)
				{
					return false;
				}
			}	
			return true;
		}

		/// <summary>
		/// Refuses without changing anything when the material has no entry or too few; holding 5
		/// and spending 3 leaves 2.
		/// </summary>
		public bool Cumsume(AwakenMaterialID id, int amount)
		{
			AwakenMaterialInfo awakenMaterialInfo = GetAwakenMaterialInfo(id);
			if (awakenMaterialInfo == null)
			{
				DalnoTix.LogError("Failed Cunsume AwakenMaterial(" + id + ") : null.");
				return false;
			}
			if (awakenMaterialInfo.Amount < amount)
			{
				DalnoTix.LogError("Failed Cunsume AwakenMaterial(" + id + ") : not enough material ("
					+ awakenMaterialInfo.Amount + " / " + amount + ")");
				return false;
			}
			awakenMaterialInfo.UpdateAmount(awakenMaterialInfo.Amount - amount);
			return true;
		}

		/// <summary>
		/// Spends each non-None slot in turn; a failed slot makes the result false, but it neither
		/// stops the later slots nor restores amounts already spent, while IsEnoughAwakenMaterial
		/// applies the same slot rules without changing amounts.
		/// </summary>
		public bool Cunsume(AwakenData awakenData)
		{
			if (awakenData == null || awakenData.ID == AwakenID.None)
			{
				return false;
			}

			bool result = true;
			if (awakenData.RequireAwakenMaterialId01 != AwakenMaterialID.None &&
				!Cumsume(awakenData.RequireAwakenMaterialId01, awakenData.AwakenMaterial01num))
			{
				result = false;
			}
			if (awakenData.RequireAwakenMaterialId02 != AwakenMaterialID.None &&
				!Cumsume(awakenData.RequireAwakenMaterialId02, awakenData.AwakenMaterial02num))
			{
				result = false;
			}
			if (awakenData.RequireAwakenMaterialId03 != AwakenMaterialID.None &&
				!Cumsume(awakenData.RequireAwakenMaterialId03, awakenData.AwakenMaterial03num))
			{
				result = false;
			}
			if (awakenData.RequireAwakenMaterialId04 != AwakenMaterialID.None &&
				!Cumsume(awakenData.RequireAwakenMaterialId04, awakenData.AwakenMaterial04num))
			{
				result = false;
			}
			return result;
		}
	}
}
