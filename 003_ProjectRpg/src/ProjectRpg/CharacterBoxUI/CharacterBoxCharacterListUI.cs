/*
 * Shows the player's characters as a scrollable list of slots keyed by character UID, with an
 * extension slot keyed by long.MinValue appended while the inventory is not at its maximum.
 * Initialize restores the saved sort type and direction from GameListSortInfo. OpenUI then stores
 * the box state, callback and manager, builds and sorts the UID list through
 * OnFuncCompareListItem, fills the list, selects the first child and updates the count text. The
 * remaining public methods react to events from the rest of the box: they refresh, remove or mark
 * individual slots, and persist and reapply sort changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
	public class CharacterBoxCharacterListUI : CustomScrollListBoxUI<long, CharacterBoxCharacterListItemUI>
	{
		public enum SortType
		{
			Rank,
			Level,
			Elemental,
			Type,
		}

		/// <summary>
		/// Sentinel key for the extension slot; SetItemData and the comparators receive it like any
		/// character UID.
		/// </summary>
		private const long ExtendSlotKey = long.MinValue;

		/// <summary>
		/// Zero means no slot is selected; OpenUI resets it to 0 and SelectCharacterSlot only
		/// deselects a previous slot when it is non-zero.
		/// </summary>
		public long SelectedCharID { get; private set; }
		public bool IsVisitMode { get; private set; }

		[SerializeField]
		private Text m_characterCountText;

		[SerializeField]
		private Button m_listOrderButton;

		[SerializeField]
		private GameObject m_descendingOrderMark = null; // 내림차순.
		[SerializeField]
		private GameObject m_ascendingOrderMark = null; // 오름차순.

		[SerializeField]
		private SimpleDropDownUI m_sortTypeDropDownUI;

		[SerializeField]
		private GameObject m_collectionButtonObject;

		private IGameCharacterManager m_characterManager;
		private BoxState m_boxState;
		private bool m_isAscendingOrder = false; // 오름차순 여부. (true : 오름차순, false : 내림차순)
		/// <summary>
		/// Saved as an int under a fixed key, so reordering the enum members changes how both the
		/// dropdown index and the stored value are read.
		/// </summary>
		private SortType m_sortType; // 정렬 변경 UI의 SortType과 같도록 유지. (인덱스로 변환할 수 있게)

		private Action<GameCharacterInfo, bool> OnActionSelectSlot; // 캐릭터 슬롯 버튼 클릭 했을 때.


		public override void Initialize()
		{
			base.Initialize();

			// The cast does not range-check, so a stored value outside 0 to 3 becomes an unnamed
			// SortType.
			m_sortType = (SortType)GameListSortInfo.GetValue("CharacterBoxHeroSortType");
			// Any stored value other than 1, including a missing one read as another number, gives
			// descending order.
			m_isAscendingOrder = GameListSortInfo.GetValue("CharacterBoxHeroAscendingOrder") == 1;
		}

		public void OpenUI(BoxState boxState, Action<GameCharacterInfo, bool> eventHandlerSelectSlot, IGameCharacterManager gameCharacterManager, bool isVisitMode)
		{
			m_boxState = boxState;
			OnActionSelectSlot = eventHandlerSelectSlot;
			m_characterManager = gameCharacterManager;
			IsVisitMode = isVisitMode;

			SelectedCharID = 0;

			m_collectionButtonObject.SetActive(!IsVisitMode);

			// Leftover entries are logged and cleared so reopening does not add the same UIDs a
			// second time.
			if (m_dataList.Count != 0)
			{
				DalnoTix.LogError("CharacterBoxCharacterListUI - m_dataList is not empty.", true);
				RemoveAll();
			}

			// 정렬 옵션 표시.
			m_sortTypeDropDownUI.Initialize(((int)m_sortType));
			RefreshListOrderMark();

			IEnumerable<GameCharacterInfo> collected = m_characterManager.GetInventoryCharacterInfos();
			var dataList = new List<long>();

			foreach (GameCharacterInfo ci in collected)
			{
				dataList.Add(ci.UID);
			}

			// 마지막에는 확장 슬롯 아이템이 들어가 있어야 한다.
			if (m_characterManager.IsMaxInventorySlotCount == false)
				dataList.Add(ExtendSlotKey);

			// The comparator also receives ExtendSlotKey, so where the extension slot ends up
			// depends on how CharacterCompare treats the info looked up for it.
			dataList.Sort((a, b) =>
			{
				return OnFuncCompareListItem(a, b);
			});

			// 최초 로드는  하면서, 한번만 비활성화 한다.
			if (m_isFirstLoad == true)
			{
				m_isFirstLoad = false;
				SetDataList(dataList);
			}
			else
			{
				SetDataListAsync(dataList);
			}

			// Selects the first child of the content after filling, which also clears that
			// character's new mark.
			RefreshList();

			RefreshCharacterCountText();
		}

		/// <summary>
		/// 캐릭터 정보 UI를 갱신한다.
		/// </summary>
		public void RefreshCharacter(long uid)
		{
			CharacterBoxCharacterListItemUI item = GetListItem(uid);
			if (item != null)
			{
				item.Refresh();
			}
		}


		public void RemoveCharacters(IEnumerable<long> removeUIDs)
		{
			foreach (var uid in removeUIDs)
			{
				RemoveCharacter(uid);
			}
		}

		public void RemoveCharacter(long uid)
		{
			RemoveListItem(uid);
			RefreshCharacterCountText();
		}

		public void SelectCharacterSlot(long uid)
		{
			// Returns early for the already selected UID, so reselecting does not clear the new
			// mark again.
			if (SelectedCharID == uid)
				return;

			m_characterManager.ClearNewCharacterCheck(uid);

			// Linear search; a UID not in the data list leaves the selection unchanged, although
			// its new mark has already been cleared.
			foreach (var d in m_dataList)
			{
				if (d == uid)
				{
					if (SelectedCharID != 0)
					{
						var prevItem = GetListItem(SelectedCharID);
						if (prevItem != null)
						{
							prevItem.SelectSlot(false);
						}
					}

					SelectedCharID = uid;
					var item = GetListItem(SelectedCharID);
					if (item != null)
					{
						item.SelectSlot(true);
					}
					break;
				}
			}
		}

		public void OnChangeBoxState(BoxState state)
		{
			m_boxState = state;

			// Only existing items are updated here; items created later receive m_boxState through
			// SetItemData.
			foreach (var item in m_itemList)
			{
				item.OnChangeBoxState(m_boxState);
			}
		}

		public void OnChangeOrderType()
		{
			m_isAscendingOrder = !m_isAscendingOrder;

			// Stored as 1 or 0 to match how Initialize reads it back.
			GameListSortInfo.SetInfo("CharacterBoxHeroAscendingOrder", m_isAscendingOrder == true ? 1 : 0);

			RefreshListOrder();
		}

		public void OnEventChangeSortType(int sortType)
		{
			m_sortType = (SortType)sortType;

			GameListSortInfo.SetInfo("CharacterBoxHeroSortType", (int)m_sortType);

			RefreshListSort();
		}

		/// <summary>
		/// Once the inventory reaches its maximum the extension slot is removed; RemoveCharacter
		/// already updates the count text before the call below repeats it.
		/// </summary>
		public void OnEventUnlockCharacterSlot()
		{
			if (m_characterManager.IsMaxInventorySlotCount == true)
				RemoveCharacter(ExtendSlotKey);

			RefreshCharacterCountText();
		}

		public void OnEventChangeRepresentativeCharacter(long prevUid, long newUid)
		{
			var prevItem = GetListItem(prevUid);
			if (prevItem != null)
			{
				prevItem.Refresh();
			}

			var item = GetListItem(newUid);
			if (item != null)
			{
				item.Refresh();
			}
		}

		public void OnEventLockCharacter(long characterUid, bool isLock)
		{
			var item = GetListItem(characterUid);
			if (item != null)
				item.Refresh();
		}

		public void OnEventGrowthTarget(long uid, bool isTarget)
		{
			var invokeTargetItem = GetListItem(uid);
			if (invokeTargetItem != null)
				invokeTargetItem.SelectedGrowthTarget(isTarget);

			// Every other item loses its target mark and every item, the invoked one included,
			// loses its victim mark; if the UID has no item, all target marks are cleared.
			foreach (var item in m_itemList)
			{
				if (invokeTargetItem == null || item != invokeTargetItem)
					item.SelectedGrowthTarget(false);

				item.SelectedGrowthVictim(false);
			}
		}

		public void OnEventGrowthVictim(long uid, bool isVictim)
		{
			var invokeTargetItem = GetListItem(uid);
			if (invokeTargetItem == null)
				return;

			invokeTargetItem.SelectedGrowthVictim(isVictim);
		}

		public void OnEventSellCharacter(long uid)
		{
			RemoveCharacter(uid);
			// After removal, the first remaining child becomes the selection.
			RefreshList();
		}

		protected override void SetItemData(long uID, CharacterBoxCharacterListItemUI item)
		{
			GameCharacterInfo charInfo = m_characterManager.GetCharacterInfo(uID);
			// The extension slot is recognised only by its key; the item is told through this flag
			// rather than through charInfo.
			bool IsExtendSlot = (uID == ExtendSlotKey);

			item.OpenUI(m_characterManager, charInfo, m_boxState, IsExtendSlot);
			item.OnActionClickSlot += OnActionSelectSlot;
			item.SelectSlot(SelectedCharID == uID);

			// 육성 타겟 표시.
			if (IsVisitMode == false && m_boxState == BoxState.Growth)
			{
				if (m_characterManager.IsGrowthTarget(uID) == true)
				{
					item.SelectedGrowthTarget(true);
				}
				else if (m_characterManager.IsGrowthVictim(uID))
				{
					item.SelectedGrowthVictim(true);
				}
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			m_sortTypeDropDownUI.CloseDropDownMenu();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();
			// Paired with the removal in OnUnchainActions so the dropdown calls
			// OnEventChangeSortType once per subscription.
			m_sortTypeDropDownUI.OnActionChanged += OnEventChangeSortType;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			m_sortTypeDropDownUI.OnActionChanged -= OnEventChangeSortType;
		}

		private void RefreshList(int selectIndex = 0)
		{
			if (m_customContent.transform.childCount > 0)
			{
				// Clamped to the child range, so with 3 children a selectIndex of 5 becomes 2;
				// children are read in transform order, not data-list order.
				selectIndex = Mathf.Clamp(selectIndex, 0, m_customContent.transform.childCount - 1);

				CharacterBoxCharacterListItemUI item = m_customContent.transform.GetChild(selectIndex).GetComponent<CharacterBoxCharacterListItemUI>();
				if (item != null)
				{
					SelectCharacterSlot((item).UID);
				}
			}
		}

		private void RefreshCharacterCountText()
		{
			if (IsVisitMode == true)
			{
				m_characterCountText.text = string.Empty;
				return;
			}

			// Shows owned count over unlocked slots, for example "12 / 30"; visit mode shows
			// nothing.
			m_characterCountText.text = string.Format("{0} / {1}", m_characterManager.InventoryCharacterCount, m_characterManager.UnlockInventorySlotCount);
		}

		#region Order & Sort

		private void RefreshListOrderMark()
		{
			m_descendingOrderMark.SetActive(!m_isAscendingOrder);
			m_ascendingOrderMark.SetActive(m_isAscendingOrder);
		}

		private void RefreshListOrder()
		{
			RefreshListOrderMark();

			SortListBox();
		}

		private void RefreshListSort()
		{
			// Chooses the comparator that SortListBox and later list builds use; an unnamed
			// SortType leaves the previous comparator in place.
			switch (m_sortType)
			{
				case SortType.Rank:
				OnFuncCompareListItem = OnCompareSortRank;
				break;

				case SortType.Level:
				OnFuncCompareListItem = OnCompareSortLevel;
				break;

				case SortType.Elemental:
				OnFuncCompareListItem = OnCompareSortElemental;
				break;

				case SortType.Type:
				OnFuncCompareListItem = OnCompareSortType;
				break;
			}

			SortListBox();
		}

		/// <summary>
		/// Each comparator looks up both UIDs through the manager and passes the infos and the
		/// current direction flag to CharacterCompare, so a direction toggle takes effect on the
		/// next sort without changing the comparator.
		/// </summary>
		private int OnCompareSortRank(long uID1, long uID2)
		{
			GameCharacterInfo character1 = m_characterManager.GetCharacterInfo(uID1);
			GameCharacterInfo character2 = m_characterManager.GetCharacterInfo(uID2);

			return CharacterCompare.OnCompareSortRank(character1, character2, m_isAscendingOrder);
		}

		private int OnCompareSortLevel(long uID1, long uID2)
		{
			GameCharacterInfo character1 = m_characterManager.GetCharacterInfo(uID1);
			GameCharacterInfo character2 = m_characterManager.GetCharacterInfo(uID2);

			return CharacterCompare.OnCompareSortLevel(character1, character2, m_isAscendingOrder);
		}

		private int OnCompareSortElemental(long uID1, long uID2)
		{
			GameCharacterInfo character1 = m_characterManager.GetCharacterInfo(uID1);
			GameCharacterInfo character2 = m_characterManager.GetCharacterInfo(uID2);

			return CharacterCompare.OnCompareSortElemental(character1, character2, m_isAscendingOrder);
		}

		private int OnCompareSortType(long uID1, long uID2)
		{
			GameCharacterInfo character1 = m_characterManager.GetCharacterInfo(uID1);
			GameCharacterInfo character2 = m_characterManager.GetCharacterInfo(uID2);

			return CharacterCompare.OnCompareSortType(character1, character2, m_isAscendingOrder);
		}

		#endregion
	}
}
