/*
 * Scroll list of heroes for the training center, keyed by character UID. OpenUI stores the
 * selection callback, resets sorting to rank, sorts the given UIDs with the current comparer, and
 * fills the list synchronously on the first open and asynchronously afterwards. SetItemData binds
 * each row to its GameCharacterInfo and marks it selected if the hero is in a temporary training
 * slot. Row clicks pass through SelectCharacterSlot to the stored callback. The sort dropdown's
 * buttons call SetSort, which swaps the comparer, re-sorts and closes the dropdown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class TrainingCenterCustomList : CustomScrollListBoxUI<long, TrainingCenterHeroListItemUI>
	{
		/// <summary>
		/// Inspector-wired widgets of the sort dropdown: the panel, its label and one toggle per
		/// sort type.
		/// </summary>
		[System.Serializable]
		public class SortDropDown
		{
			public GameObject DropDownObject;

			public Text SortType;
			public Toggle RankToggle;
			public Toggle LevelToggle;
			public Toggle ElementalToggle;
		}

		enum SortType
		{
			Rank = 0,
			Level,
			Elemental,
		}

		[SerializeField] SortDropDown m_sortDropDown;
		SortType m_sortType;
		public event System.Action<GameCharacterInfo> OnActionSelectCharacterSlot;


		public void OpenUI (IEnumerable<GameCharacterInfo> characterInfos, System.Action<GameCharacterInfo> onSelectCharSlot)
		{
			// Assignment replaces any handler left from a previous open instead of adding to it.
			OnActionSelectCharacterSlot = onSelectCharSlot;

			// 갱신 - 데이터리스트에 무엇인가 남아잇는 상태이면 안됨. ( 객체는 재활용 할수 있음. )
			if (m_dataList.Count != 0) {
				DalnoTix.LogError ("TrainingCenterCustomList - m_dataList is not empty.");
				RemoveAll ();
			}
			// This sets OnFuncCompareListItem to the rank comparer before the sort below uses it.
			OnClickSortRank ();

			List<long> uids = characterInfos.Select(info => info.UID).ToList();
			uids.Sort((a, b) => {
				return OnFuncCompareListItem(a, b);
			});

			// The first open fills the list synchronously; later opens use the async path.
			if (m_isFirstLoad) {
				m_isFirstLoad = false;
				SetDataList (uids);
			} else {
				SetDataListAsync (uids);
			}
		}

		public void OnRefreshTrainingSlotInfo(long uid, bool isSelect)
		{
			var trainingSlot = GetListItem (uid);

			// A UID with no row is ignored.
			if (trainingSlot == null) {
				return;
			}

			trainingSlot.Select (isSelect);
		}

		public void RefreshTrainingSlotExpAll()
		{
			foreach (var slot in m_itemList) {
				// Null entries in the item list are skipped.
				if (slot != null) {
					slot.UpdateExpUI ();
				}
			}
		}

		public void RefreshTrainingSlotExp(long uid)
		{
			var slot = GetListItem (uid);
			if (slot != null) {
				slot.UpdateExpUI ();
			}
		}

		protected override void SetItemData (long uID, TrainingCenterHeroListItemUI item)
		{
			var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo (uID);
			item.OpenUI (characterInfo);
			item.Select (Singleton<TrainingCenterManager>.Instance.IsContainTrainingTempSlot (uID));

			// item.OpenUI clears OnActionClickSlot just before this, so a reused row ends up with
			// exactly this one handler.
			item.OnActionClickSlot += SelectCharacterSlot;
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed ();
			RemoveAll ();
		}

		void SetSort(SortType sortType)
		{
			m_sortType = sortType;
			// Each case checks its toggle, sets the label text, and installs the matching
			// comparer.
			switch (sortType) {
			case SortType.Rank:
				m_sortDropDown.RankToggle.isOn = true;
				m_sortDropDown.SortType.text = Singleton<GameData>.Instance.GetString (StringID.UiChaManageArrayRank);
				OnFuncCompareListItem = OnCompareSortRank;
				break;

			case SortType.Level:
				m_sortDropDown.LevelToggle.isOn = true;
				m_sortDropDown.SortType.text = Singleton<GameData>.Instance.GetString (StringID.UiChaManageArrayLevel);
				OnFuncCompareListItem = OnCompareSortLevel;
				break;

			case SortType.Elemental:
				m_sortDropDown.ElementalToggle.isOn = true;
				m_sortDropDown.SortType.text = Singleton<GameData>.Instance.GetString (StringID.UiChaManageArrayElemental);
				OnFuncCompareListItem = OnCompareSortElemental;
				break;
			}
			// Re-sorts the current rows with the new comparer, then hides the dropdown.
			SortListBox ();
			m_sortDropDown.DropDownObject.SetActive (false);
		}

		void SelectCharacterSlot(GameCharacterInfo characterInfo)
		{
			// A null character is not passed on to the callback.
			if (characterInfo == null) {
				return;
			}

			if (OnActionSelectCharacterSlot != null) {
				OnActionSelectCharacterSlot (characterInfo);
			}
		}

		public void OnClickSortDropDownBtn()
		{
			bool isActive = m_sortDropDown.DropDownObject.activeSelf;
			// Flips the dropdown between shown and hidden.
			m_sortDropDown.DropDownObject.SetActive (!isActive);
		}

		public void OnClickSortRank()
		{
			SetSort (SortType.Rank);
		}

		public void OnClickSortLv()
		{
			SetSort (SortType.Level);
		}

		public void OnClickSortElemental()
		{
			SetSort (SortType.Elemental);
		}

		/// <summary>
		/// The comparers resolve each UID through GameCharacterManager and delegate to
		/// CharacterCompare, always passing false as the third argument.
		/// </summary>
		int OnCompareSortRank(long uID1, long uID2)
		{
			var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
			var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);
			return CharacterCompare.OnCompareSortRank (characterInfo1, characterInfo2, false);
		}

		int OnCompareSortLevel(long uID1, long uID2)
		{
			var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
			var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);
			return CharacterCompare.OnCompareSortLevel (characterInfo1, characterInfo2, false);
		}

		int OnCompareSortElemental(long uID1, long uID2)
		{
			var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
			var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);
			return CharacterCompare.OnCompareSortElemental (characterInfo1, characterInfo2, false);
		}
	}
}
