/*
 * Displays how many of one awaken material, set in the inspector, the inventory holds. A click
 * raises the material ID, unless the material's rank is 3 or higher, in which case a notice dialog
 * is shown instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class RefineryAwakenListSlotUI : BaseUI
	{
		[SerializeField]
		private AwakenMaterialID m_awakenMaterialID = AwakenMaterialID.None;
		[SerializeField]
		private Text m_materialCount = null;

		private int m_count = 0;

		public event Action<AwakenMaterialID> OnActionClickAwakenMaterial;
		
		/// <summary>
		/// The count is read from AwakenMaterialInventory only when Refresh is called, so it goes
		/// stale until the owner refreshes it again.
		/// </summary>
		public void Refresh()
		{
			int count = Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount(m_awakenMaterialID);
			m_count = count;
			
			m_materialCount.text = Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount(m_awakenMaterialID).ToString();
		}

		public void OnClickItem()
		{
			AwakenMaterialData awakenData = Singleton<GameData>.Instance.GetAwakenMaterialData(m_awakenMaterialID);

			if(awakenData.Rank >= 3) //임시로 3성이상 클릭 못하게 조치
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupRefinerySelectDisabledNotice), null);
				return;
			}

			if(OnActionClickAwakenMaterial != null)
				OnActionClickAwakenMaterial(m_awakenMaterialID);
		}
	}
}
