/*
 * Popup showing each guild member's dungeon damage in two tabs: yesterday's score and the
 * accumulated score. Initialize locks both toggles and, unless the UI is being preloaded, queues a
 * request for the member list. The response handler, subscribed in OnChainActions, stores that
 * list. Setup runs only once the list has arrived and the open has completed. It is therefore
 * tried from both the response and OnCompleteOpenUI, and whichever call comes second does the
 * work. Both tab lists receive the same member list.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildDungeonSituationInfoUI : PopupBaseUI
	{
		#region Field
		
		private static GuildDungeonSituationInfoUI s_instance;
		
		[SerializeField]
		private Toggle m_yesterdayScoreToggle;
		
		[SerializeField]
		private Toggle m_accruedScoreToggle;
		
		[SerializeField]
		private GuildDungeonSituationListUI m_yesterdayScoreSituationListUI;
		[SerializeField]
		private GuildDungeonSituationListUI m_accruedScoreSituationListUI;
		
		/// <summary>
		/// Member list from the last successful response. It is null until the response arrives and
		/// again after close.
		/// </summary>
		private List<PkGuildMemberDungeonInfo> m_pkMemberDungeonInfoList;
		#endregion
		#region Property
		
		public static GuildDungeonSituationInfoUI Instance 
		{
			get
			{
				if( null == s_instance || s_instance.IsClosing || s_instance.IsClosedUI )
					return null;
				
				return s_instance;
			}
		}
		#endregion
		#region Method
		
		public override void Initialize()
		{
			base.Initialize();
			
			s_instance = this;

			m_yesterdayScoreSituationListUI.Initialize();
			m_accruedScoreSituationListUI.Initialize();

			m_pkMemberDungeonInfoList = null;
			// The toggles stay locked until SetupSituationList has data, so a tab can't be opened
			// empty.
			m_yesterdayScoreToggle.interactable = false;
			m_accruedScoreToggle.interactable = false;

			// A preloaded popup sends no request here, and OnCompleteOpenUI also skips setup for
			// it.
			if( false == m_isPreloadUI )
			{
				Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetGuildDungeonMemberInfoList);
			}
		}
		
		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			if( false == m_isPreloadUI )
			{
				SetupSituationList();
			}
		}
		
		public void OnClickCloseButton()
		{
			DestroyUI();
		}

		public void OnChangedYesterdaySituationToggle( bool isOn )
		{
			m_yesterdayScoreSituationListUI.SetEnableUI(isOn);
		}

		public void OnChangedAccruedSituationToggle( bool isOn )
		{
			m_accruedScoreSituationListUI.SetEnableUI(isOn);
		}
		#endregion
		#region Local Method

		private void OnNetResGuildDungeonMemberInfoList( PkResGuildDungeonMemberInfoList pkResGuildDungeonMemberInfoList )
		{
			// A failed result is dropped silently, which leaves the toggles locked and the lists
			// empty.
			if( pkResGuildDungeonMemberInfoList.Result != PacketResultCode.Success )
				return;

			m_pkMemberDungeonInfoList = pkResGuildDungeonMemberInfoList.MemberDungeonInfoList;
			SetupSituationList();
		}

		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();
			
			s_instance = null;

			m_pkMemberDungeonInfoList = null;
			
			m_yesterdayScoreSituationListUI.CloseUI();
			m_accruedScoreSituationListUI.CloseUI();
		}
		
		protected override void OnChainActions()
		{
			base.OnChainActions();
			
			Singleton<GameRequest>.Instance.OnResGuildDungeonMemberInfoList += OnNetResGuildDungeonMemberInfoList;
		}
		
		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			
			// While the application is quitting, the GameRequest singleton is not touched, so the
			// unsubscribe is skipped.
			if( false == Singleton<GameRequest>.IsApplicationIsQuitting )
			{
				Singleton<GameRequest>.Instance.OnResGuildDungeonMemberInfoList -= OnNetResGuildDungeonMemberInfoList;
			}
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		private void SetupSituationList()
		{
			// Example: if the response arrives mid-open, IsCompleteOpen is false and this returns
			// at once. OnCompleteOpenUI then calls again with the stored list and goes on to set
			// up.
			if( false == IsCompleteOpen || null == m_pkMemberDungeonInfoList )
				return;
			
			m_yesterdayScoreSituationListUI.SetMemberDungeonInfoList(m_pkMemberDungeonInfoList);
			m_accruedScoreSituationListUI.SetMemberDungeonInfoList(m_pkMemberDungeonInfoList);

			// Enabling the yesterday list builds its rows, since it has none yet. The accrued list
			// builds its rows only when its tab is turned on.
			m_yesterdayScoreSituationListUI.SetEnableUI(true);

			m_yesterdayScoreToggle.interactable = true;
			m_accruedScoreToggle.interactable = true;

			// Turns the yesterday tab on so the toggle matches the list just shown.
			if( false == m_yesterdayScoreToggle.isOn )
				m_yesterdayScoreToggle.isOn = true;
		}
		#endregion 
	}
}
