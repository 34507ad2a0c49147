/*
 * Shows the popular character ranking received from the server. Each response rebuilds the list
 * and shows an empty-state text when the result fails or is empty. Otherwise a coroutine adds the
 * rows over several frames, and closing the list stops that coroutine.
 */
using System.Collections;
using UnityEngine;

namespace ProjectRpg
{
	public class FavoriteRankListUI : ScrollListBoxUI<int,FavoriteRankingListItemUI>
	{
		[SerializeField]
		private GameObject m_emptyText = null;
		
		public override void Initialize()
		{
			base.Initialize();	
			m_emptyText.SetActive(false);
		}
		
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();	
			StopAllCoroutines();
		}
		
		protected override void OnChainActions()
		{
			base.OnChainActions();
			GameRequest.Instance.OnResPopularCharacterList += OnResGetPopularCharacterList;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			if (GameRequest.IsApplicationIsQuitting == false)
			{
				GameRequest.Instance.OnResPopularCharacterList -= OnResGetPopularCharacterList;
			}
		}
		
		private void OnResGetPopularCharacterList(Protocol.PkResPopularCharacterList pkResPopularCharacterList)
		{			
			ClearListItems();
			// The empty text is shown up front so that every early return below leaves it visible.
			m_emptyText.SetActive(true);

			if (!NetEventErrorHandler.CheckPacketResult(pkResPopularCharacterList.Result, pkResPopularCharacterList.GetType().Name)) return;
			
			//List가 Null or Empty 일 경우 텍스트 Active
			if (pkResPopularCharacterList.PopularCharacterInfoList == null ||
			    pkResPopularCharacterList.PopularCharacterInfoList.Count <= 0)
				return;
			
			//List가 있을 경우만 Inactive 및 목록 추가
			m_emptyText.SetActive(false);
			StartCoroutine(CreateList(pkResPopularCharacterList.PopularCharacterInfoList));
		}
		
		/// <summary>
		/// Scrolling is turned off while rows are added, and a frame passes after every fourth row
		/// because count must exceed 3. With 10 entries it yields after the 4th and 8th rows, adds
		/// the last two, then turns scrolling back on.
		/// </summary>
		private IEnumerator CreateList(System.Collections.Generic.List<Protocol.PkPopularCharacterInfo> chrList)
		{
			ClearListItems();
			m_scrollRect.enabled = false;
			
			var iter = 3;
			var count = 0;
			
			foreach(var info in chrList)
			{
				var listBoxUI = AddListItem(info.CharacterId, m_listRoot);						
				if(listBoxUI != null)
				{
					listBoxUI.Setup(info);
				}
				
				++count;
				if(count > iter)
				{
					count = 0;
					yield return null;
				}
			}

			m_scrollRect.enabled = true;
			yield return null;
		}
	}
}
