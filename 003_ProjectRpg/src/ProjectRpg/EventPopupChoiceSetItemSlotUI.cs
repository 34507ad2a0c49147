/*
 * An equipment slot that also shows the item name. SetUp fills the base slot with the given rank
 * and rarity, passing 0 and null for its other arguments. A null item leaves the previous name in
 * place, which ResetUI clears.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class EventPopupChoiceSetItemSlotUI : EquipmentInfoBaseSlotUI
	{
		[SerializeField]
		private Text m_itemName = null;

		public override void ResetUI()
		{
			base.ResetUI();
			m_itemName.text = string.Empty;
		}

		public void SetUp(EquipmentData equipmentData, int rank, RarityType rarity)
		{
			SetEquipmentInfo(equipmentData, rank, rarity, 0, null);

			if (equipmentData != null)
			{
				m_itemName.text = GameData.Instance.GetString(equipmentData.Name);
			}
		}
	}
}
