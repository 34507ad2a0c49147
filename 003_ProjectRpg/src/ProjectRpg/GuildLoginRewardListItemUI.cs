
/*
 * Draws one attendance reward tier: up to three reward slots, a description built from the tier's
 * attendance condition, and a selection mark. Null data clears the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildLoginRewardListItemUI : BaseUI
	{
		[SerializeField] private Text								m_desc;

		[SerializeField] private GameObject							m_selectMark;

		[SerializeField] private GuildAttendanceRewardSlotUI		m_rewardSlotUI1;

		[SerializeField] private GuildAttendanceRewardSlotUI		m_rewardSlotUI2;

		[SerializeField] private GuildAttendanceRewardSlotUI		m_rewardSlotUI3;

		public override void	Initialize()
		{
			base.Initialize();
			ClearUI();
		}

		public void		Setup(GuildAttendanceData data, bool isSelect)
		{
			if(null == data)
			{
				ClearUI();
				return;
			}

			SetRewardSlot(m_rewardSlotUI1, data.RewardType01, data.RewardId01, data.RewardNum01);
			SetRewardSlot(m_rewardSlotUI2, data.RewardType02, data.RewardId02, data.RewardNum02);
			SetRewardSlot(m_rewardSlotUI3, data.RewardType03, data.RewardId03, data.RewardNum03);

			// The tier's attendance condition value fills the description string's {0} argument.
			m_desc.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildAttendanceRewardDesc), data.AttedanceConditionValue);
			m_selectMark.SetActive(isSelect);
		}

		private void ClearUI()
		{
			// The slots are hidden directly here. During Setup, a slot with ItemType.None also
			// hides itself in SetItem.
			m_rewardSlotUI1.SetActive(false);
			m_rewardSlotUI2.SetActive(false);
			m_rewardSlotUI3.SetActive(false);

			m_selectMark.SetActive(false);
			m_desc.text = string.Empty;
		}

		private void	SetRewardSlot(GuildAttendanceRewardSlotUI slotUI, ItemType itemType, int itemId, int amount)
		{
			// isMyReward is always true here, so every slot shows its amount with the guild
			// attendance bonus percentage applied.
			slotUI.SetItem(itemType, itemId, amount, true);
		}
	}
}
