/*
 * Popup that refreshes the arena enemy list, either free once ArenaInfoManager's cooldown has run
 * out, or for cash after a confirmation dialog. Initialize shows the cash price. Unless the popup
 * is a preloaded copy, it also starts a once-per-second timer that rewrites the free button's
 * label and whether it can be pressed. Closing cancels that timer. Both paths send
 * ReqRenewalEnemyList and then destroy the popup.
 */
namespace ProjectRpg
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	public class ArenaRenewalPopupUI : PopupBaseUI
	{
		[SerializeField]
		private Text	m_renewalBtnText;

		[SerializeField]
		private Text	m_renewalCashCost;

		[SerializeField]
		private Button	m_freeRenewalBtn;

		/// <summary>
		/// ArenaRenewalPopupUI
		/// </summary>
		/// <returns>void</returns>
		public override void Initialize()
		{
			base.Initialize();

			// The price is stored as a float constant and truncated to an int for display.
			int renewalCashCost = (int)GameData.Instance.GetConstantValue(FloatConstantID.ArenaListRenewalCash);
			m_renewalCashCost.text = renewalCashCost.ToString(); 
			if(!m_isPreloadUI)
			{
				// The first call comes at once, so the label is right before the first second
				// passes.
				InvokeRepeating("RefreshFreeRenewalState", 0.0f, 1.0f);
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			CancelInvoke();
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		private void RefreshFreeRenewalState()
		{
		    var remainTime = ArenaInfoManager.Instance.RemainTimeSpan;
			string btnText = GameData.Instance.GetString(StringID.UiPopupArenaListRenewalButton01);

			if (remainTime > TimeSpan.Zero)
			{
				// Only the Minutes and Seconds components are shown, so 1h 2m 5s left displays as
				// "(02:05)" after the base label.
				btnText = string.Format("{0}({1:D2}:{2:D2})", btnText, remainTime.Minutes, remainTime.Seconds);
			}

			m_renewalBtnText.text = btnText;
			// The free button is usable only when no time remains, including zero or negative
			// spans.
			m_freeRenewalBtn.interactable = remainTime <= TimeSpan.Zero;
		}

		public void OnClickRenewalbyCash()
		{
			UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupArenaListRenewalCash),
			             () => {ArenaInfoManager.Instance.ReqRenewalEnemyList(false); DestroyUI();},
			             null,
			             UILayer.None);
		}

		public void OnClickFreeRenewal()
		{
			ArenaInfoManager.Instance.ReqRenewalEnemyList(true);
			DestroyUI();
		}

	}
}
