
/*
 * Shows one reward as an icon and amount text, and hides the slot for ItemType.None. When
 * isMyReward is set, GuildManager's attendance bonus percentage is applied before the amount text
 * is built.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildAttendanceRewardSlotUI : BaseUI
	{
		[SerializeField]
		private RawImage	m_icon;
		[SerializeField]
		private Text		m_amount;

		public void ClearUI()
		{
			gameObject.SetActive(false);
		}

		public void	SetItem(ItemType itemType, int itemId, int amount, bool isMyReward = false)
		{
			if ( ItemType.None == itemType )
			{
				ClearUI();
			}
			else
			{
				gameObject.SetActive(true);
				m_icon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemId);

				if (isMyReward)
				{	// 길드 보상에 추가하고,
					int additionValue = Singleton<GuildManager>.Instance.GetGuildAttendanceRewardAddValue();
					if (0 != additionValue)
					{
						// A bonus of 20 gives p = 1.2, so an amount of 50 becomes 60. The int cast
						// truncates, so 7 × 1.2 = 8.4 shows 8. For ActionPoint rewards, the itemId
						// is scaled instead of the amount.
						double p	= 1 + Singleton<GuildManager>.Instance.GetGuildAttendanceRewardAddValue() / 100.0;

						if (ItemType.ActionPoint == itemType)
							itemId = (int)(itemId * p);
						else
							amount = (int)(amount * p);
					}
				}

				m_amount.text = Singleton<GameData>.Instance.GetItemCountString(itemType, itemId, amount);
			}
		}
	}
}
