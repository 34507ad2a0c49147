/*
 * Popup wrapping an EquipmentInfoBaseUI for one piece of equipment, with either an OK or a Sell
 * button. SetEquipmentInfo remembers the item's UID, the sell handler sends that UID to
 * EquipmentController, and closing resets it to 0.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class CommonEquipInfoUI : PopupBaseUI
	{
		#region Serialize Variable

		[SerializeField]
		EquipmentInfoBaseUI	m_equipmentInfoUI;
		[SerializeField]
		GameObject			m_okBtn;
		[SerializeField]
		GameObject			m_sellBtn;

		#endregion

		#region Private Variable


		#endregion

		#region Public Variable

		public long EquipmentUID { get; private set; }

		#endregion

		#region Public Function

		public override void Initialize()
		{
			base.Initialize();

			m_equipmentInfoUI.Initialize();
		}

		public void SetEquipmentInfo(EquipmentInfo equipmentInfo, GameCharacterInfo ownerGameCharacterInfo, bool canSell = false)
		{
			m_equipmentInfoUI.SetEquipmentInfo(equipmentInfo, ownerGameCharacterInfo);

			// Exactly one of the two buttons is visible, depending on canSell.
			m_okBtn.SetActive(!canSell);
			m_sellBtn.SetActive(canSell);

			if (equipmentInfo == null)
			{
				EquipmentUID = 0L;
			}
			else
			{
				EquipmentUID = equipmentInfo.UID;
			}
		}

		#endregion

		#region EventHandler

		public void OnClickCloseButton()
		{
			DestroyUI();
		}

		public void OnClickSellButton()
		{
			// The popup is destroyed only in the success callback. The failure callback is null,
			// so the popup stays open if the sale does not go through.
			Singleton<EquipmentController>.Instance.ReqEquipmentSell(EquipmentUID,
				() =>
				{
					DestroyUI();
				},
				null);
		}

		#endregion

		#region Private Function

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_equipmentInfoUI.CloseUI();
			EquipmentUID = 0L;
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		#endregion
	}
}
