/*
 * Wraps one item from a PkItemInfo packet, keeping its type, ID and amount in SecureInteger
 * holders rather than plain fields.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{		
	public class ItemInfo
	{
		private readonly SecureInteger m_secureItemType = new SecureInteger(SecureID.ItemInfoType);
		private readonly SecureInteger m_secureItemID = new SecureInteger(SecureID.ItemInfoID);
		private readonly SecureInteger m_secureAmount = new SecureInteger(SecureID.ItemInfoAmount);

		/// <summary>
		/// Each property converts between its typed value and the int stored in its own
		/// SecureInteger, and each holder is created with a distinct SecureID.
		/// </summary>
		public ItemType ItemType
		{ 
			get { return (ItemType)m_secureItemType.GetValue(); }
			private set { m_secureItemType.SetValue((int)value); }
		}

		public int ItemID
		{ 
			get { return m_secureItemID.GetValue(); }
			private set { m_secureItemID.SetValue(value); }
		}

		public int Amount
		{ 
			get { return m_secureAmount.GetValue(); }
			private set { m_secureAmount.SetValue(value); }
		}

		public ItemInfo(PkItemInfo info)
		{
			ItemType = (ItemType)info.ItemType;
			ItemID = info.ItemId;
			Amount = info.Amount;			
		}		
	}
}
