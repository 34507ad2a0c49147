/*
 * Lets the player pick unequipped equipment of one type at a time and sell the picked items in a
 * single controller request. OpenUI stores the character and the starting type. SetupUI then runs
 * either right away, if the popup has finished opening, or later from OnCompleteOpenUI. Clicking a
 * list item flips its selection, adds it to or removes it from a sell list keyed by equipment uid,
 * and reprices the total. The sell list is cleared on every tab change and setup. After a
 * successful sell response the current tab is reloaded, the counts are updated and any info popup
 * showing a sold item is closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg.CharacterBoxUI
{
	/// <summary>
	/// 장비 판매 UI
	/// </summary>
	public class CharacterEquipmentSellUI : PopupBaseUI
	{
		#region Inspector serialize variables
		/// <summary>
		/// Each entry supplies a Type, a TabToggle and a CountText, and every entry's CountText is
		/// refreshed after setup and after a sale.
		/// </summary>
		[SerializeField]
		private CharacterEquipmentUI.EquipmentTabInfo[] m_equipmentTabInfos = null;
		[SerializeField]
		private CharacterEquipmentListUI m_equipmentListUI = null;
		[SerializeField]
		private GameObject m_equipEmptyMark = null;
		[SerializeField]
		private Text m_priceText = null;

		[SerializeField]
		private Transform m_equipmentPopupPositionTransform = null;
		[SerializeField]
		private GameObject m_equipmentInfoPopupPrefab = null;

		// 아이템 보유현황
		[SerializeField]
		private Text m_curEquipmentCount = null;
		[SerializeField]
		private Text m_maxEquipmentStorageSize = null;
		#endregion

		#region member variables
		private CommonEquipInfoUI m_equipmentInfoPopupUI = null;
		private GameCharacterInfo m_characterInfo = null;

		/// <summary>
		/// Filled from m_equipmentTabInfos; if two entries share a Type, the first one wins because
		/// later duplicates are skipped.
		/// </summary>
		private readonly Dictionary<EquipType, CharacterEquipmentUI.EquipmentTabInfo> m_equipTabInfoDictionary =
			new Dictionary<EquipType, CharacterEquipmentUI.EquipmentTabInfo>();
		/// <summary>
		/// Keyed by equipment uid, so an item cannot be queued twice; its Values are passed both to
		/// the price calculation and to the sell request.
		/// </summary>
		private readonly SortedList<long, EquipmentInfo> m_sellEquipmentInfoList =
			new SortedList<long, EquipmentInfo>();

		/// <summary>
		/// Set by SetupUI so OnCompleteOpenUI does not repeat a setup already done by OpenUI;
		/// cleared on close so the next open sets up again.
		/// </summary>
		private bool m_isSetup = false;
		private EquipType m_setupEquipType;
		#endregion


		/// <summary>
		/// 요청을 처리하는 동안 대기해야 하는 경우 true
		/// </summary>
		private bool IsWait
		{
			get { return Singleton<EquipmentController>.Instance.IsWaitResponse; }
		}

		/// <summary>
		/// 현재 보고있는 장비 타입
		/// </summary>
		public EquipType CurEquipType
		{
			get;
			private set;
		}

		/// <summary>
		/// 초기화
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			m_equipmentListUI.Initialize();

			foreach (CharacterEquipmentUI.EquipmentTabInfo tabInfo in m_equipmentTabInfos)
			{
				if (m_equipTabInfoDictionary.ContainsKey(tabInfo.Type) == false)
				{
					m_equipTabInfoDictionary.Add(tabInfo.Type, tabInfo);
				}
			}

			m_characterInfo = null;

			// None never equals a real tab, so the first SetChangedEquipType call with a valid
			// type always proceeds.
			CurEquipType = EquipType.None;

			m_isSetup = false;
			// Default starting tab when the popup completes opening without OpenUI having supplied
			// one.
			m_setupEquipType = EquipType.Necklace;
		}

		/// <summary>
		/// open UI
		/// </summary>
		/// <param name="characterInfo"></param>
		/// <param name="equipType"></param>
		public void OpenUI(GameCharacterInfo characterInfo, EquipType equipType)
		{
			m_characterInfo = characterInfo;
			m_setupEquipType = equipType;

			// If opening is still in progress, OnCompleteOpenUI performs the setup instead once it
			// finishes.
			if (IsCompleteOpen)
			{
                SetupUI();
			}
		}

		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			if (m_isSetup == false)
			{
				SetupUI();
			}
		}

		//투구 탭
		public void OnToggleChangedHelm(bool isOn)
		{
			// Only the switch-on event changes the tab; passing false keeps the current selection
			// when the tab is already shown.
			if (isOn == false) return;

			SetChangedEquipType(EquipType.Helm, false);
		}

		//무기 탭
		public void OnToggleChangedWeapon(bool isOn)
		{
			if (isOn == false) return;

			SetChangedEquipType(EquipType.Weapon, false);
		}

		//신발 탭
		public void OnToggleChangedShoes(bool isOn)
		{
			if (isOn == false) return;

			SetChangedEquipType(EquipType.Shoes, false);
		}

		//갑옷 탭
		public void OnToggleChangedArmor(bool isOn)
		{
			if (isOn == false) return;

			SetChangedEquipType(EquipType.Armor, false);
		}

		//목걸이 탭
		public void OnToggleChangedNecklace(bool isOn)
		{
			if (isOn == false) return;

			SetChangedEquipType(EquipType.Necklace, false);
		}

		//반지 탭
		public void OnToggleChangedRing(bool isOn)
		{
			if (isOn == false) return;

			SetChangedEquipType(EquipType.Ring, false);
		}

		//판매 버튼
		public void OnClickSellButton()
		{
			// Blocks a second sell request while the controller is still awaiting a response.
			if (IsWait)
			{
				return;
			}

			// With nothing selected, no request is sent.
			if (m_sellEquipmentInfoList.Count == 0)
			{
				return;
			}

			// The outcome is handled by OnResultEquipmentSell through the controller event
			// subscribed in OnChainActions.
			Singleton<EquipmentController>.Instance.ReqEquipmentSell(m_sellEquipmentInfoList.Values, null, null);
		}

		//취소 버튼
		public void OnClickCancelButton()
		{
			if (IsWait)
			{
				return;
			}

			DestroyUI();
		}

		/// <summary>
		/// Clicking the same item twice first queues it and then removes it, so the shown price
		/// returns to its earlier value; the info popup is shown on both clicks.
		/// </summary>
		private void OnEventEquipmentListItemUI(long equipmentUid)
		{
			var equipInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(equipmentUid);
			if (equipInfo == null)
			{
				return;
			}

			// show info
			LoadEquipmentInfoPopupUI(equipInfo);

			// toggle
			CharacterEquipmentListItemUI equipListItemUI = m_equipmentListUI.GetEquipListItemUI(equipmentUid);
			if(equipListItemUI != null)
			{
				equipListItemUI.Select(!equipListItemUI.IsSelect);

				// add/remove to sell list
				if(equipListItemUI.IsSelect)
				{
					if (m_sellEquipmentInfoList.ContainsKey(equipListItemUI.UID) == false)
					{
						m_sellEquipmentInfoList.Add(equipListItemUI.UID, equipInfo);
					}
				}
				else
				{
					if (m_sellEquipmentInfoList.ContainsKey(equipListItemUI.UID))
					{
						m_sellEquipmentInfoList.Remove(equipListItemUI.UID);
					}
				}

				// cost
				RefreshCostText();
			}
		}

		/// <summary>
		/// Restores each refreshed item's selection from the sell list, so that what the list shows
		/// matches what will be sold.
		/// </summary>
		private void OnEventRefreshItmeUI(CharacterEquipmentListItemUI equipmentListItemUI)
		{
			if(equipmentListItemUI == null)
			{
				return;
			}

			// select
			equipmentListItemUI.Select(m_sellEquipmentInfoList.ContainsKey(equipmentListItemUI.UID));
		}

		private void OnResultEquipmentSell(Protocol.PacketResultCode result, List<long> sellEquipUidList)
		{
			// Failed or empty results change nothing on screen, and the selection is kept.
			if (result != Protocol.PacketResultCode.OK ||
				sellEquipUidList == null || sellEquipUidList.Count == 0)
			{
				return;
			}

			// refresh
			SetChangedEquipType(this.CurEquipType, true);

			// refresh count
			RefreshAllEquipmentTypeCountTexts();
			RefreshTotalEquipmentCountText();

			// close info ui
			foreach(long sellEquipUID in sellEquipUidList)
			{
				// Once the popup is closed the field is null, so the remaining uids skip this
				// check.
				if(m_equipmentInfoPopupUI != null && m_equipmentInfoPopupUI.EquipmentUID == sellEquipUID)
				{
					CloseEquipmentInfoPopupUI();
				}
			}
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Lets the next open run SetupUI again.
			m_isSetup = false;

			CloseEquipmentInfoPopupUI();

			m_characterInfo = null;
			m_sellEquipmentInfoList.Clear();
			m_equipTabInfoDictionary.Clear();

			m_equipmentListUI.CloseUI();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			m_equipmentListUI.OnActionClickListItem += OnEventEquipmentListItemUI;
			m_equipmentListUI.OnActionRefreshItemData += OnEventRefreshItmeUI;

			Singleton<EquipmentController>.Instance.OnActionResultEquipmentSell += OnResultEquipmentSell;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			m_equipmentListUI.OnActionClickListItem -= OnEventEquipmentListItemUI;
			m_equipmentListUI.OnActionRefreshItemData -= OnEventRefreshItmeUI;

			if(Singleton<EquipmentController>.IsApplicationIsQuitting == false)
			{
				// 컨트롤러가 사라진 이후에 장비 판매 UI가 사라질 때 이벤트를 제거하려고 하면 컨트롤러도 없는 상태라서, 다시 컨트롤러를 생성하려고한다
				// 다시 컨트롤러를 생성하려고 할 때 null처리를 해주지 않으면 컨트롤러를 초기화해주지 않는 문제가 발생한다. 
				Singleton<EquipmentController>.Instance.OnActionResultEquipmentSell -= OnResultEquipmentSell;
			}
		}

		/// <summary>
		/// ui를 갱신한다.
		/// </summary>
		private void SetupUI()
		{
			// Set before the tab change so the completion callback does not start a second setup.
			m_isSetup = true;

			m_sellEquipmentInfoList.Clear();

			// change equip tab
			CharacterEquipmentUI.EquipmentTabInfo tabInfo = GetEquipmentTabInfo(m_setupEquipType);
			if (tabInfo != null)
			{
				// Turning the toggle on leads to the tab change; if it is already on, setting it
				// again has no effect, so the refresh is forced directly.
				if (tabInfo.TabToggle.isOn == false)
				{
					tabInfo.TabToggle.isOn = true;
				}
				else
				{
					SetChangedEquipType(m_setupEquipType, true);
				}
			}
			else
			{
				// An unknown type leaves the list unrefreshed, but the counts and the price are
				// still updated below.
				DalnoTix.LogError("failed enable character equipment sell ui : not fount tab info : " + m_setupEquipType, true);
			}

			RefreshAllEquipmentTypeCountTexts();
			RefreshTotalEquipmentCountText();
			RefreshCostText();
		}

		/// <summary>
		/// 장비 타입 탭을 변경한다
		/// </summary>
		/// <param name="equipType"></param>
		/// <param name="isForceRefresh"></param>
		private void SetChangedEquipType(EquipType equipType, bool isForceRefresh)
		{
			if (equipType == EquipType.None)
			{
				DalnoTix.LogError("invalid equip type : " + equipType, true);
				return;
			}

			// Reselecting the shown tab without force is a no-op and keeps the selections.
			if (CurEquipType == equipType && isForceRefresh == false)
			{
				return;
			}

			CurEquipType = equipType;
			// Selections belong to the shown type; clearing them on every switch keeps the sell
			// list within one tab.
			m_sellEquipmentInfoList.Clear();

			RefreshCostText();

			// equip list
			m_equipmentListUI.Refresh(this.CurEquipType);
			// Read after Refresh so the empty mark reflects the newly loaded list.
			m_equipEmptyMark.SetActive(m_equipmentListUI.CurListItemCount == 0);
		}

		/// <summary>
		/// 총 장비 카운트 갱신
		/// </summary>
		private void RefreshTotalEquipmentCountText()
		{
			m_curEquipmentCount.text = Singleton<EquipmentController>.Instance.UnequippedCount.ToString();
			// For example, an unequipped count of 37 and a storage size of 200 display as "37" and
			// "/200".
			m_maxEquipmentStorageSize.text = string.Format("/{0}", Singleton<EquipmentController>.Instance.MaxStorageSize);
		}

		/// <summary>
		/// 장비 탭의 숫자 카운트 갱신
		/// </summary>
		private void RefreshAllEquipmentTypeCountTexts()
		{
			foreach(CharacterEquipmentUI.EquipmentTabInfo equipTabInfo in m_equipmentTabInfos)
			{
				RefreshEquipmentTypeCountText(equipTabInfo);
			}
		}

		/// <summary>
		/// 장비 탭의 숫자 카운트 표시 갱신
		/// </summary>
		/// <param name="tabInfo"></param>
		private void RefreshEquipmentTypeCountText(CharacterEquipmentUI.EquipmentTabInfo tabInfo)
		{
			if(tabInfo != null)
			{
				List<EquipmentInfo> equipInfoList = Singleton<EquipmentController>.Instance.GetUnequippedInfoList(tabInfo.Type);
				// A null list counts as zero and displays as "(0)".
				int count = equipInfoList != null ? equipInfoList.Count : 0;
				tabInfo.CountText.text = string.Format("({0})", count);
			}
		}

		/// <summary>
		/// 비용을 갱신한다
		/// </summary>
		private void RefreshCostText()
		{
			// An empty selection skips the controller and shows 0.
			int cost = 0;
			if (m_sellEquipmentInfoList.Count > 0)
			{
				cost = Singleton<EquipmentController>.Instance.CalcEquipmentListPrice(m_sellEquipmentInfoList.Values);
			}

			// N0 adds group separators and no decimals, for example 12345 becomes "12,345" under a
			// culture that uses commas.
			m_priceText.text = string.Format("{0:N0}", cost);
		}

		/// <summary>
		/// 장비 탭 정보 가져옴
		/// </summary>
		/// <param name="equipType"></param>
		/// <returns></returns>
		private CharacterEquipmentUI.EquipmentTabInfo GetEquipmentTabInfo(EquipType equipType)
		{
			CharacterEquipmentUI.EquipmentTabInfo info;
			if (m_equipTabInfoDictionary.TryGetValue(equipType, out info))
			{
				return info;
			}

			return null;
		}

		/// <summary>
		/// 장비 정보창 UI 생성
		/// </summary>
		private void LoadEquipmentInfoPopupUI(EquipmentInfo equipmentInfo)
		{
			// The popup is created once and reused; its close event clears the field, so the next
			// click creates a new one.
			if (m_equipmentInfoPopupUI == null)
			{
				m_equipmentInfoPopupUI = UIManager.Instance.LoadUI<CommonEquipInfoUI>(
					m_equipmentInfoPopupPrefab, m_equipmentPopupPositionTransform.gameObject);

				if (m_equipmentInfoPopupUI == null)
				{
					// If loading fails, no info is shown, but the caller still toggles the
					// selection.
					return;
				}

				m_equipmentInfoPopupUI.OnActionCloseUI += () =>
				{
					m_equipmentInfoPopupUI = null;
				};
			}

			// owner 꼭 넣어야 함
			m_equipmentInfoPopupUI.SetEquipmentInfo(equipmentInfo, m_characterInfo, false);
		}

		/// <summary>
		/// 장비 정보창 닫는다
		/// </summary>
		private void CloseEquipmentInfoPopupUI()
		{
			if (m_equipmentInfoPopupUI != null)
			{
				m_equipmentInfoPopupUI.DestroyUI();
				// Cleared after destroy so later calls neither reuse nor destroy the same popup
				// twice.
				m_equipmentInfoPopupUI = null;
			}
		}
	}
}
