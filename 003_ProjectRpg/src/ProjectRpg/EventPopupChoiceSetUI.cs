/*
 * Popup for choosing one equipment set. The list reports the chosen set, and six slots preview the
 * equipment that set would give. The preview comes from a generated-equipment entry whose id is
 * computed from the set id and the equipment package product. Select reports the current choice to
 * OnActionSelectSetItem and closes, while the back button closes without reporting.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
	// 스크롤 목록을 가지고, 선택한 종류를 표시하는 슬롯을 가지고, 선택버튼이 있다.
	public class EventPopupChoiceSetUI : PopupBaseUI
	{
		public event Action<SetItemID> OnActionSelectSetItem;

		[SerializeField]
		private EventPopupChoiceSetListUI m_choiceSetListUI = null;

		[SerializeField]
		private EventPopupChoiceSetItemSlotUI[] m_equipSlotuis = null;

		private SetItemID m_selectSetItemID = SetItemID.None;
		
		public override void Initialize()
		{
			base.Initialize();

			m_selectSetItemID = SetItemID.None;
			m_choiceSetListUI.Initialize();
		}		

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_choiceSetListUI.CloseUI();
			OnActionSelectSetItem = null;
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			// Subscribes to the list's selection event so each selection redraws the six slots.
			m_choiceSetListUI.OnActionRefreshSetItemSlot += OnRefreshSetItemSlot;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			
			m_choiceSetListUI.OnActionRefreshSetItemSlot -= OnRefreshSetItemSlot;
		}
		
		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		/// <summary>
		/// The choice is always recorded, but a missing product, an id not defined in
		/// GenerateEquipmentID, or missing data blanks all slots instead of leaving stale
		/// equipment.
		/// </summary>
		private void OnRefreshSetItemSlot(SetItemID setItemID)
		{	
			m_selectSetItemID = setItemID;

			var productItemData = GameData.Instance.GetShopProductData(ShopProductID.ProductEquipmentPackage);
			if (productItemData == null)
			{
				ResetSetItemSlots();
				return;
			}

			// The id is the set id times 1000 plus the product's ProductSet04itemID times 10, so
			// set 3 with 5 gives 3050.
			var generateEquipmentID = (GenerateEquipmentID)((int)setItemID * 1000 + productItemData.ProductSet04itemID * 10);
			if(!Enum.IsDefined(typeof(GenerateEquipmentID), generateEquipmentID))
			{
				ResetSetItemSlots();
				return;
			}

			var generateEquipmentData = GameData.Instance.GetGenerateEquipmentData(generateEquipmentID);
			if(generateEquipmentData == null)
			{
				ResetSetItemSlots();
				return;
			}

			
			// Slots 0 to 5 take the six equipment ids in order, so m_equipSlotuis needs at least
			// six entries.
			SetEquipItemSlot(m_equipSlotuis[0], generateEquipmentData.EquipmentId01);
			SetEquipItemSlot(m_equipSlotuis[1], generateEquipmentData.EquipmentId02);
			SetEquipItemSlot(m_equipSlotuis[2], generateEquipmentData.EquipmentId03);
			SetEquipItemSlot(m_equipSlotuis[3], generateEquipmentData.EquipmentId04);
			SetEquipItemSlot(m_equipSlotuis[4], generateEquipmentData.EquipmentId05);
			SetEquipItemSlot(m_equipSlotuis[5], generateEquipmentData.EquipmentId06);
		}

		// 너무 개별화하면 너무 귀찮아짐.. 그냥 일단 주루룩 설정하자.
		private void SetEquipItemSlot(EventPopupChoiceSetItemSlotUI slotUI, EquipmentID equipmentID)
		{
			// Every preview slot uses rank 6 and normal rarity, whatever the equipment.
			int rank = 6;
			RarityType rarityType = RarityType.Normal;
			
			var equipmentData = GameData.Instance.GetEquipmentData(equipmentID);
			slotUI.SetUp(equipmentData, rank, rarityType);
		}

		private void ResetSetItemSlots()
		{
			foreach(var slotUI in m_equipSlotuis)
			{
				slotUI.ResetUI();
			}
		}

		/// <summary>
		/// Reports the last selection, which can be None if nothing was ever selected, then closes.
		/// </summary>
		public void OnClickSelect()
		{
			if (OnActionSelectSetItem != null)
			{
				OnActionSelectSetItem(m_selectSetItemID);
			}

			DestroyUI();
		}
	}
}
