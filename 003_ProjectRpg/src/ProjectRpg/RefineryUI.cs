/*
 * Runs the refinery popup, which has several awaken material lists, the RefineryInfoUI panel for
 * the chosen material, and gold and cash readouts kept current through PlayerInfo events. Picking
 * a material sets it up in the panel. OnClickRefine checks the state and asks for confirmation
 * before ReqRefineAwakenMaterial sets m_isWait and sends the request. A successful response
 * applies gold and item updates and starts the panel's tweens, and the panel's finish event clears
 * m_isWait and refreshes the counts. While m_isWait is set, new refines and closing are refused.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

// 속성별 승급가루 제련 UI
namespace ProjectRpg
{
	public class RefineryUI : PopupBaseUI
	{
		[SerializeField]
		private Text m_title = null;

		[SerializeField]
		private RefineryAwakenListUI [] m_awakenListUis = null;
		[SerializeField]
		private RefineryInfoUI m_refineryInfoUI = null;

		[SerializeField]
		private Text m_textGold = null;
		[SerializeField]
		private Text m_textCash = null;

		private AwakenMaterialID m_selectID = AwakenMaterialID.None;
		/// <summary>
		/// True from sending a request until a failed response or the panel's finish event.
		/// </summary>
		private bool m_isWait = false;



		public override void Initialize()
		{
			base.Initialize();

			foreach(RefineryAwakenListUI awakenListUI in m_awakenListUis)
			{
				awakenListUI.Initialize();
			}

			m_refineryInfoUI.Initialize();

			m_selectID = AwakenMaterialID.None;
			
			// The title is the name of the VillageRefinery building data.
			BuildingData buildingData = Singleton<GameData>.Instance.GetBuildingData(BuildingID.VillageRefinery);
			m_title.text = Singleton<GameData>.Instance.GetString(buildingData.Name);

			m_isWait = false;
			OnRefreshCash(Singleton<PlayerInfo>.Instance.Cash);
			OnRefreshGold(Singleton<PlayerInfo>.Instance.Gold);
		}

		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			// Refreshing the counts also clears the info panel, so every opening starts with no
			// material shown.
			RefreshAwakenMeterialInfo();
		}
		
		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();

			foreach(RefineryAwakenListUI awakenListUI in m_awakenListUis)
			{
				awakenListUI.CloseUI();
			}

			m_refineryInfoUI.CloseUI();
		}

		protected override void OnEventBackButton()
		{
			OnClickCloseUI();
		}
		
		protected override void OnChainActions()
		{
			base.OnChainActions();

			foreach (var awakenListUi in m_awakenListUis)
			{
				awakenListUi.OnActionClickAwakenMaterial += SelectAwakenMaterial;
			}

			m_refineryInfoUI.OnActionFinishEvent += FinishEvent;

			Singleton<GameRequest>.Instance.OnResRefineAwakenMaterial += OnResRefineAwakenMaterial;
			Singleton<PlayerInfo>.Instance.OnActionSetCash += OnRefreshCash;
			Singleton<PlayerInfo>.Instance.OnActionSetGold += OnRefreshGold;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			foreach (var awakenListUi in m_awakenListUis)
			{
				awakenListUi.OnActionClickAwakenMaterial -= SelectAwakenMaterial;
			}

			m_refineryInfoUI.OnActionFinishEvent -= FinishEvent;

			// Detaching from the singletons is skipped when they report that the application is
			// quitting.
			if (false == Singleton<GameRequest>.IsApplicationIsQuitting)
			{
				Singleton<GameRequest>.Instance.OnResRefineAwakenMaterial -= OnResRefineAwakenMaterial;
			}

			if(false == Singleton<PlayerInfo>.IsApplicationIsQuitting)
			{
				Singleton<PlayerInfo>.Instance.OnActionSetCash -= OnRefreshCash;
				Singleton<PlayerInfo>.Instance.OnActionSetGold -= OnRefreshGold;
			}
		}

		// 속성들의 갯수 보유
		private void RefreshAwakenMeterialInfo()
		{
			foreach(RefineryAwakenListUI awakenListUI in m_awakenListUis)
			{
				awakenListUI.Refresh();
			}

			m_refineryInfoUI.Clear();
		}

		// 속성 승급 가루 선택
		private void SelectAwakenMaterial(AwakenMaterialID id)
		{
			m_selectID = id;
			m_refineryInfoUI.Setup(id);
		}

		// 정련 이펙트 종료 후
		private void FinishEvent()
		{
			m_isWait = false;
			RefreshAwakenMeterialInfo();
		}

		// 정련 요청
		private void OnResRefineAwakenMaterial(PkResRefineAwakenMaterial pkResRefineAwakenMaterial)
		{
			// A failed response clears the wait flag and the selection without starting the
			// effect.
			if(NetEventErrorHandler.CheckPacketResult(pkResRefineAwakenMaterial.Result, typeof(PkResRefineAwakenMaterial).ToString()) == false)
			{
				m_isWait = false;
				m_selectID = AwakenMaterialID.None;
				return;
			}

			// m_isWait stays set here; the panel's finish event clears it after the effect.
			m_refineryInfoUI.StartEvent();
			Singleton<PlayerInfo>.Instance.SetGold(pkResRefineAwakenMaterial.Gold);

			if (pkResRefineAwakenMaterial.UpdateItemInfoList != null && pkResRefineAwakenMaterial.UpdateItemInfoList.Count > 0)
				Singleton<ItemInventory>.Instance.UpdateItems(pkResRefineAwakenMaterial.UpdateItemInfoList);

			// After a refine, OnClickRefine shows no confirmation until a material is picked
			// again.
			m_selectID = AwakenMaterialID.None;
		}

		private void ReqRefineAwakenMaterial()
		{
			m_isWait = true;
			m_refineryInfoUI.ReqRefine();
		}

		private bool CanRefineState()
		{
			if (m_isWait)
				return false;

			int amount = Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount(m_selectID);
			// At least 10 of the selected material are needed, the amount one refine uses.
			if (amount < 10)
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupRefineryMaterialShortageNotice), null, UILayer.None);
				return false;
			}

			return true;
		}

		private void OnRefreshCash(int cash)
		{
			m_textCash.text = string.Format("{0:N0}", cash);
		}

		private void OnRefreshGold(int gold)
		{
			m_textGold.text = string.Format("{0:N0}", gold);
		}

		public void OnClickRefine()
		{
			if (!CanRefineState())
				return;

			if (m_selectID != AwakenMaterialID.None)
			{
				// Confirming the dialog runs ReqRefineAwakenMaterial, which sends the count chosen
				// in the info panel.
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupRefineryRefineConfirmNotice), ReqRefineAwakenMaterial, null, UILayer.None);
			}
		}

		public void OnClickCloseUI()
		{
			// Closing is refused while a refine is in flight.
			if (!m_isWait)
				DestroyUI();
		}
	}
}
