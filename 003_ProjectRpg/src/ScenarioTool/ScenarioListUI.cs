/*
 * Lists the scenarios held by DataManager, one cut-scene kind at a time: Ids below 1000 count as
 * tutorials, and Ids from 1000 up count as scenarios. The rows are rebuilt from the shared
 * ScenarioDatasInTool list on load and whenever the kind toggle changes. Adding or removing a row
 * also adds or removes the matching record in that list. Selecting a row raises
 * OnActionSelectScenarioItem with its record and shows its description in the input field, where
 * EndEdit writes edits back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class ScenarioListUI : BaseListUI<ScenarioListItemUI>
	{
		public event Action<ScenarioDataInTool>	OnActionSelectScenarioItem;

		[SerializeField] private InputField		m_inputField;		

		private ScenarioDatasInTool	m_data;

		private ECutSceneType m_cutSceneType;


		public void		Initialize()
		{
			m_data = Singleton<DataManager>.Instance.GetScenarioData();
			m_inputField.text = string.Empty;
		}

        /// <summary>
        /// Fetches the list again rather than reusing the one from Initialize, then rebuilds the
        /// rows for the current kind.
        /// </summary>
        public void LoadData()
        {
			m_data = Singleton<DataManager>.Instance.GetScenarioData();

			ClearAll();
			foreach( var item in m_data.ListDatas )
			{
				int idx = item.Id;

				// Records of the other cut-scene kind stay in the list but get no row.
				if (!IsVaildType(item))
					continue;
					
				var listItemUI = AddListItem(idx);
				if( listItemUI==null )
					continue;

				listItemUI.SetData( item );
				listItemUI.SetIndex( idx );
				listItemUI.OnActionSelectItem += SelectEventItem;
				listItemUI.SetToggleGroup( m_toggleGroup );
			}
        }

		public void		OnClickMoveUp()
		{
			var activeUI = GetListItem( m_selectedItemIndex );
			if( activeUI==null )
				return;

			int siblingIdx = activeUI.transform.GetSiblingIndex();
			siblingIdx--;
			// Clamped at the top, so moving up the first row keeps it at sibling 0.
			if( siblingIdx<0 )
				siblingIdx = 0;

			activeUI.transform.SetSiblingIndex( siblingIdx );

			// After the slot refresh, the shared list is sorted by ascending Id, so its stored
			// order follows Id order.
			RefreshSlotIndex();

			//맥루틴프 리스트에도 인덱스 변경 요청!!
			m_data.ListDatas.Sort( (ScenarioDataInTool data1, ScenarioDataInTool data2) => { return data1.Id.CompareTo( data2.Id ); } );

			// The selection index is set to the new sibling index plus one; for example, sibling 2
			// gives 3.
			m_selectedItemIndex = siblingIdx+1;
		}

        public void		OnClickMoveDown()
		{
			var activeUI = GetListItem( m_selectedItemIndex );
			if( activeUI==null )
				return;

			int siblingIdx = activeUI.transform.GetSiblingIndex();
			siblingIdx++;
			// Clamped to the last row, m_itemList.Count - 1.
			if( siblingIdx >= m_itemList.Count )
				siblingIdx = m_itemList.Count - 1;

			activeUI.transform.SetSiblingIndex( siblingIdx );

			RefreshSlotIndex();

			//맥루틴프 리스트에도 인덱스 변경 요청!!
			m_data.ListDatas.Sort( (ScenarioDataInTool data1, ScenarioDataInTool data2) => { return data1.Id.CompareTo( data2.Id ); } );

			m_selectedItemIndex = siblingIdx+1;
		}

		public void		EndEdit( string str )
		{
			ScenarioListItemUI activeUI = GetListItem( m_selectedItemIndex );
			if( activeUI==null )
				return;

			activeUI.Data.Desc = str; 
		}

		public void OnSelectScenarioToggle(bool isOn)
		{
			// Only a toggle that turns on with a different kind rebuilds the rows; switch-off
			// events are ignored.
			if( isOn && m_cutSceneType != ECutSceneType.Scenario)
			{
				m_cutSceneType  = ECutSceneType.Scenario;
				RefreshByCutSceneType();
			}
		}

		public void OnSelectTutorialToggle(bool isOn){
			if( isOn && m_cutSceneType != ECutSceneType.Tutorial)
			{
				m_cutSceneType  = ECutSceneType.Tutorial;
				RefreshByCutSceneType();
			}
		}

		protected override void SetNewItemData(ScenarioListItemUI itemUI)
		{
			ScenarioDataInTool data = new ScenarioDataInTool();

			// New records go into the shared list at once, so they are part of the data
			// DataManager holds before any field is edited.
			m_data.ListDatas.Add( data );
			itemUI.SetData( data );
		}

		protected override bool RemoveListItem(int key)
		{
			ScenarioListItemUI item;
			if( m_itemDictionary.TryGetValue( key, out item ) )
			{
				// The record leaves the shared list before the base class removes the row. An
				// unknown key skips this step and still defers to the base.
				m_data.ListDatas.Remove( item.Data );
			}

			return base.RemoveListItem(key);
		}

		protected override void SelectEventItem( int index )
		{
			base.SelectEventItem( index );

			var activeItem = GetListItem( index );

			if( activeItem !=null )
			{
				// The description field is filled only when a listener is attached, and a null
				// Desc shows as empty.
				if( OnActionSelectScenarioItem != null )
				{
					OnActionSelectScenarioItem( activeItem.Data );
					
					if( m_inputField.text != null )
					{
						m_inputField.text = activeItem.Data.Desc == null ? string.Empty : activeItem.Data.Desc;
					}
				}
			}
		}

		protected override int GetAddIndex()
		{

			// Returns 0 for tutorials and 1000 otherwise, the same boundary IsVaildType uses to
			// split the two kinds.
			return m_cutSceneType == ECutSceneType.Tutorial ? 0 : 1000;
			
		}

		/// <summary>
		/// For example, Id 999 is a tutorial and Id 1000 is a scenario; any other kind matches
		/// nothing.
		/// </summary>
		private bool IsVaildType(ScenarioDataInTool data)
		{
			switch( m_cutSceneType)
			{
				case ECutSceneType.Scenario:
					return data.Id>=1000;					
				case ECutSceneType.Tutorial:
					return data.Id<1000;
				default:
					return false;

			}
		}

		/// <summary>
		/// The same rebuild as LoadData, but with the list already fetched.
		/// </summary>
		private void RefreshByCutSceneType()
		{
			ClearAll();

			foreach( var item in m_data.ListDatas )
			{
				int idx = item.Id;

				if (!IsVaildType(item))
					continue;
					
				var listItemUI = AddListItem(idx);
				if( listItemUI==null )
					continue;

				listItemUI.SetData( item );
				listItemUI.SetIndex( idx );
				listItemUI.OnActionSelectItem += SelectEventItem;
				listItemUI.SetToggleGroup( m_toggleGroup );
			}
		}
	}
}
