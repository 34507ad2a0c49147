/*
 * Provides the scrollable world list for the hero usage ranking. Each item shows one world's icon
 * and name and, when clicked, raises its world ID. The list re-raises that ID through its own
 * OnActionSelectWorld event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class RankingOfHerosUsedWorldListItemUI : BaseUI
	{
		[SerializeField]
		private RawImage m_worldIcon = null;
		[SerializeField]
		private Text m_worldNameText = null;

		private WorldID m_worldID = WorldID.None;
		
		public event Action<WorldID> OnActionSelectWorld;

		public void SetupUI(WorldID worldID)
		{
			// Clearing first keeps a reused item from showing the previous world if the new id is
			// rejected.
			Clear();
			
			WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
			// A rejected world leaves the item cleared with a None id, so clicking it does
			// nothing.
			if (null == worldData || WorldID.None == worldID)
			{
				return;
			}
			
			m_worldID = worldID;

			m_worldIcon.texture = Singleton<GameData>.Instance.GetWorldIcon(worldData);
			m_worldNameText.text = Singleton<GameData>.Instance.GetString(worldData.Name);
		}

		public void OnClickUI()
		{
			if (WorldID.None == m_worldID)
			{
				return;
			}
			
			if (null != OnActionSelectWorld)
			{
				OnActionSelectWorld(m_worldID);
			}
		}
		
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			Clear();
		}

		private void Clear()
		{
			m_worldID = WorldID.None;
			
			m_worldIcon.texture = null;
			m_worldNameText.text = String.Empty;
		}
	}

	public class RankingOfHerosUsedWorldListUI : ScrollListBoxUI<WorldID, RankingOfHerosUsedWorldListItemUI>
	{
		public event Action<WorldID> OnActionSelectWorld;
		
		public void LoadAndAddWorldListItemUI(WorldID worldID)
		{
			RankingOfHerosUsedWorldListItemUI itemUI = AddListItem(worldID, m_listRoot);
			if (null == itemUI)
			{
				DalnoTix.LogError("error failed add RankingOfHerosUsedWorldListItemUI : " + worldID);
				return;
			}
			
			itemUI.SetupUI(worldID);
			// Each item is subscribed when added. DestoryItemUI removes the handler before the
			// base destroy so that destroyed items drop the list's handler.
			itemUI.OnActionSelectWorld += OnSelectWorld;
		}

		private void OnSelectWorld(WorldID worldID)
		{
			if (null != OnActionSelectWorld)
			{
				OnActionSelectWorld(worldID);
			}
		}

		protected override void DestoryItemUI(RankingOfHerosUsedWorldListItemUI itemUI)
		{
			itemUI.OnActionSelectWorld -= OnSelectWorld;
			
			base.DestoryItemUI(itemUI);
		}
	}
}
