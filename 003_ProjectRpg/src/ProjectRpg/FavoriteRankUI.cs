/*
 * Popup that hosts the favorite ranking list and asks the server for the popular character list
 * once opening completes, except when preloaded. The list's own response handler fills it.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class FavoriteRankUI : PopupBaseUI
	{
		[SerializeField]
		private FavoriteRankListUI m_favoriteRankListUI = null;

		public override void Initialize()
		{
			base.Initialize();
			m_favoriteRankListUI.Initialize();
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			m_favoriteRankListUI.CloseUI();	
		}
		
		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			if (m_isPreloadUI)
				return;
			
			GameRequest.Instance.GetPopularCharacterList();
		}
	}
}
