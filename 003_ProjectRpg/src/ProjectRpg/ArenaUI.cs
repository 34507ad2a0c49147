/*
 * Main arena popup that hosts the tab panels (enemy list, tournament, defence, ranking, reward
 * list, friends), the win-reward buttons and the player info. Initialize sets a static instance
 * and OnWillBeClosed clears it. OnChainActions subscribes the child panels to ArenaInfoManager
 * response events and funnels each panel's battle choice into this popup's own
 * OnActionSelectArenaBattle. Each toggle handler hides every panel and optional object, activates
 * one panel and syncs the toggle group. On a real open, an empty arena defence deck sends the
 * player to the defence editor first. The first close of that editor then requests the enemy list.
 */
namespace ProjectRpg
{
	using UnityEngine;
	using UnityEngine.UI;
	using Protocol;


	public class ArenaUI : PopupBaseUI 
	{
		static private ArenaUI	s_instance;

		/// <summary>
		/// Serializable group for the six tab toggles, so the inspector shows them together.
		/// </summary>
		[System.Serializable]
		public class ArenaToggle
		{
			public Toggle	EnemyToggle;
			public Toggle	RivalToggle;	//대회
			public Toggle	DefenseToggle;
			public Toggle	RankToggle;
			public Toggle	RewardToggle;
			public Toggle	FriendToggle;

			public void SetToggle(Toggle toggle)
			{
				// Turns on only the toggle passed in and turns the other five off; a toggle that
				// is none of the six turns all of them off.
				EnemyToggle.isOn 	= (EnemyToggle == toggle);
				RivalToggle.isOn    = (RivalToggle == toggle);
				DefenseToggle.isOn  = (DefenseToggle == toggle);
				RankToggle.isOn     = (RankToggle == toggle);
				RewardToggle.isOn   = (RewardToggle == toggle);
				FriendToggle.isOn 	= (FriendToggle == toggle);
			}
		}

		public static ArenaUI 	Instance
		{
			get 
			{
				// Callers get null rather than a popup that is closing or already closed, so they
				// must check for null.
				if( null == s_instance || s_instance.IsClosing || s_instance.IsClosedUI)
					return null;

				return s_instance; 
			}
		}

		[SerializeField]
		private ArenaToggle 				m_arenaToggle;

		[SerializeField]
		private ArenaRewardUI				m_arenaRewardUI;

		[SerializeField]
		private ArenaEnemyListUI			m_arenaEnemyUI;

		[SerializeField]
		private ArenaTournamentUI			m_arenaTournamentUI;	//대회

		[SerializeField]
		private ArenaDefenceListUI			m_arenaDefenceUI;

		[SerializeField]
		private ArenaRankingListUI			m_arenaRankingUI;

		[SerializeField]
		private ArenaRewardListUI			m_arenaRewardListUI;

		[SerializeField]
		private ArenaFriendListUI			m_arenaFriendUI;

		[SerializeField]
		private ArenaPlayerInfoUI			m_arenaPlayerInfoUI;

		[SerializeField]
		private Text 						m_arenaWinCount;

		[SerializeField]
		private GameObject					m_refreshBtn;

		[SerializeField]
		private GameObject					m_friendDesc;

		[SerializeField]
		private GameObject                  m_rewardItemPrefab;

		[SerializeField]
		private Text 						m_arenaRewardRemainTime;

		/// <summary>
		/// False until the defence deck check is settled. It becomes true at open when the deck
		/// already has members, or on the first close of the defence editor.
		/// </summary>
		private bool m_completeArenaDef = false;

		/// <summary>
		/// Arguments are match type, uid, rival data id and defence uid, passed on unchanged from
		/// whichever panel the player used.
		/// </summary>
		public event System.Action<ArenaMatchType,long, int,  long> OnActionSelectArenaBattle;	//아레나 요청 보냄

		/// <summary>
		/// Raised only by the close button, just before the popup is destroyed; the back button
		/// destroys the popup without raising it.
		/// </summary>
		public event System.Action 								   OnActionCancelArenaBattle;

		/// <summary>
		/// Initialize
		/// </summary>
		/// <returns>void</returns>
		public override void Initialize()
		{
			base.Initialize();

			// Instance returns this from here until OnWillBeClosed clears it.
			s_instance = this;

			m_arenaPlayerInfoUI.Initialize();
			m_arenaEnemyUI.Initialize();
			m_arenaTournamentUI.Initialize();
			m_arenaDefenceUI.Initialize();
			m_arenaRankingUI.Initialize();
			m_arenaRewardListUI.Initialize();
			m_arenaFriendUI.Initialize();
			m_arenaRewardUI.Initialize();
			m_completeArenaDef = false;
			// Hidden until the first ranking response supplies a settlement time through
			// RefreshArenaRewardRemainTime.
			m_arenaRewardRemainTime.gameObject.SetActive(false);
		
			if(!m_isPreloadUI)
			{
				// Preloaded copies skip this request. Its response, through OnResArenaRanking,
				// fills the win count, reward buttons, reward list and settlement timer.
				GameRequest.Instance.GetArenaRanking();
			}
		}

        

		/// <summary>
		/// Opens the tab for the given match type; a match type with no case leaves the current tab
		/// as it is.
		/// </summary>
		public void OpenUI(ArenaMatchType type)
		{
			switch(type)
			{
			case ArenaMatchType.Enemy:OnClickEnemyToggle();break;
			case ArenaMatchType.Tournament:OnClickRivalToggle();break;
			case ArenaMatchType.Defence:OnClickDefenceToggle();break;
			case ArenaMatchType.Friend:OnClickFriendToggle();break;
			}
		}

        protected override void OnCompleteOpenUI()
        {
			base.OnCompleteOpenUI();

			if(!m_isPreloadUI)
			{
				// Only a real, non-preloaded open checks the defence deck.
				CheckArenaDeckEmpty();
			}
        }

		private void CheckArenaDeckEmpty()
		{
			var deckInfo = GameCharacterManager.Instance.GetDeckInfo(DeckType.ArenaDefence);
			// A missing or empty defence deck opens the defence editor at once. Leaving the flag
			// false lets that editor's close handler follow up.
			if(deckInfo == null || deckInfo.IsEmpty())
			{
				m_completeArenaDef = false;
				OnClickArenaDefence();
			}
			else
			{
				m_completeArenaDef = true;
			}
		}

		private void OnResCloseArenaDefUI()
		{
			// Does nothing while the application is quitting.
			if(GameCharacterManager.IsApplicationIsQuitting)
			    return;

			// UI가 닫히고 한번만 실행한다.
			if(!m_completeArenaDef)
			{
				var deckInfo = GameCharacterManager.Instance.GetDeckInfo(DeckType.ArenaDefence);
				// The enemy list is requested only if the player actually filled the deck. The
				// flag is set either way, so later closes of the editor do nothing.
				if(deckInfo != null && !deckInfo.IsEmpty())
				{
				
						GameRequest.Instance.EnqueueRequest(GameRequest.Instance.GetArenaEnemyList);
					
				}
				m_completeArenaDef = true;
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			s_instance = null;

			m_arenaPlayerInfoUI.CloseUI();
			m_arenaEnemyUI.CloseUI();
			m_arenaTournamentUI.CloseUI();
			m_arenaDefenceUI.CloseUI();
			m_arenaRankingUI.CloseUI();
			m_arenaRewardListUI.CloseUI();
			m_arenaFriendUI.CloseUI();

			// Clearing both events detaches outside subscribers, so none are called after the
			// popup has closed.
			OnActionSelectArenaBattle = null;
			OnActionCancelArenaBattle = null;
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			// All four battle-capable panels report through OnSelectArenaBattle, which raises this
			// popup's event again.
			m_arenaEnemyUI.OnActionSelectArenaBattle 				+= OnSelectArenaBattle;

			m_arenaTournamentUI.OnActionSelectArenaBattle 		    += OnSelectArenaBattle;

			m_arenaFriendUI.OnActionSelectArenaBattle 				+= OnSelectArenaBattle;

			m_arenaDefenceUI.OnActionSelectArenaBattle 				+= OnSelectArenaBattle;

			ArenaInfoManager.Instance.OnActionResArenaRanking 		+= OnResArenaRanking;

			ArenaInfoManager.Instance.OnActionResArenaWinReward 	+= OnResArenaWinReward;

			// Child handlers are subscribed straight to the manager, so each panel receives its
			// responses even while its tab is hidden.
			ArenaInfoManager.Instance.OnActionResArenaEnemyList     += m_arenaEnemyUI.OnResArenaEnemyList;

			ArenaInfoManager.Instance.OnActionResRefreshArenaEnemyList += m_arenaEnemyUI.OnResRefreshArenaEnemyList;

			ArenaInfoManager.Instance.OnActionResArenaTournament    += m_arenaTournamentUI.OnActionResArenaTournament;

			ArenaInfoManager.Instance.OnActionResArenaDefenceList 	+= m_arenaDefenceUI.OnResArenaDefenceList;

			ArenaInfoManager.Instance.OnActionResArenaRankerList 	+= m_arenaRankingUI.OnResArenaRankerList;

			ArenaInfoManager.Instance.OnActionResArenaFriendList    += m_arenaFriendUI.OnResArenaFriendList;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			// Unsubscribing is skipped while the application quits, so ArenaInfoManager.Instance
			// is not touched then.
			if (!ArenaInfoManager.IsApplicationIsQuitting)
			{
				ArenaInfoManager.Instance.OnActionResArenaRanking 		-= OnResArenaRanking;

				ArenaInfoManager.Instance.OnActionResArenaWinReward  	-= OnResArenaWinReward;

				ArenaInfoManager.Instance.OnActionResArenaEnemyList     -= m_arenaEnemyUI.OnResArenaEnemyList;

				ArenaInfoManager.Instance.OnActionResRefreshArenaEnemyList -= m_arenaEnemyUI.OnResRefreshArenaEnemyList;
				
				ArenaInfoManager.Instance.OnActionResArenaTournament    -= m_arenaTournamentUI.OnActionResArenaTournament;
				
				ArenaInfoManager.Instance.OnActionResArenaDefenceList 	-= m_arenaDefenceUI.OnResArenaDefenceList;

				ArenaInfoManager.Instance.OnActionResArenaRankerList 	-= m_arenaRankingUI.OnResArenaRankerList;

				ArenaInfoManager.Instance.OnActionResArenaFriendList    -= m_arenaFriendUI.OnResArenaFriendList;
			}
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}	

		private void SetDeactiveAllListUI()
		{
			m_arenaEnemyUI.SetActive(false);

			m_arenaTournamentUI.SetActive(false);

			m_arenaDefenceUI.SetActive(false);

			m_arenaRankingUI.SetActive(false);

			m_arenaRewardListUI.SetActive(false);

			m_arenaFriendUI.SetActive(false);
		}

		private void SetDeactiveAllOptionGameObject()
		{
			m_refreshBtn.SetActive(false);
			m_friendDesc.SetActive(false);
		}

		private void OnSelectArenaBattle(ArenaMatchType matchType, long uid, int rivalDataid,  long defenceUid)
		{
			if(OnActionSelectArenaBattle != null)
			{
				OnActionSelectArenaBattle(matchType, uid, rivalDataid, defenceUid);
			}
		}

		private void OnResArenaRanking()
		{
			m_arenaWinCount.text 	= ArenaInfoManager.Instance.WinNum.ToString();
			m_arenaRewardUI.RefreshRewardState();
			m_arenaRewardListUI.OnResArenaRanking();
			// The settlement time is shown once per ranking response; it is not counted down
			// between responses.
			RefreshArenaRewardRemainTime(ArenaInfoManager.Instance.RemainRankingRewardTime);
		}

		private void OnResArenaWinReward()
		{
			m_arenaRewardUI.RefreshRewardState();
			PopupArenaWinRewardItem();
		}

		private void PopupArenaWinRewardItem()
		{
			// RewardNum is read after the win-reward response and cast to a bonus ID, so the popup
			// shows the bonus whose enum value equals the current reward count.
			var arenaData = GameData.Instance.GetArenaBonusData((ArenaBonusID)ArenaInfoManager.Instance.RewardNum);
			if(arenaData == null)
			{
				return;
			}
			// Only gold, cash, awaken material and moon stone rewards open the item popup; other
			// item types show nothing here.
			switch(arenaData.RewardItemType)
			{
			case ItemType.Gold:
			case ItemType.Cash:
			case ItemType.AwakenMaterial:
			case ItemType.MoonStone:
				// The item popup is built from m_rewardItemPrefab, and this popup's game object is
				// passed as the second argument.
				var UI = UIManager.Instance.LoadUI<CommonItemInfoUI>(m_rewardItemPrefab, gameObject );
				UI.Setup(arenaData.RewardItemType, arenaData.RewardItemID, arenaData.RewardItemValue);
				break;
            }
		}

		private void RefreshArenaRewardRemainTime(System.TimeSpan remainTime)
		{
			m_arenaRewardRemainTime.gameObject.SetActive(true);
			// Uses the largest unit that is not zero. 2 days 3 hours uses the day string, 0 days 5
			// hours the hour string, and anything under an hour, even zero or negative, the minute
			// string.
			if(remainTime.Days > 0)
			{
				m_arenaRewardRemainTime.text = string.Format("{0} {1}", GameData.Instance.GetString(StringID.UiPopupArenaCalculate),
				                                             GameData.Instance.GetTimeSpanDayString(remainTime, true));
			}
			else if(remainTime.Hours > 0)
			{
				m_arenaRewardRemainTime.text = string.Format("{0} {1}", GameData.Instance.GetString(StringID.UiPopupArenaCalculate),
				                                             GameData.Instance.GetTimeSpanHourString(remainTime, true));
			}
			else
			{
				m_arenaRewardRemainTime.text = string.Format("{0} {1}", GameData.Instance.GetString(StringID.UiPopupArenaCalculate),
				                                             GameData.Instance.GetTimeSpanMinuteString(remainTime));
			}
		}

		public void OnClickCloseButton()
		{
			if(OnActionCancelArenaBattle != null)
			{
				OnActionCancelArenaBattle();
			}

			DestroyUI();
		}		

		public void OnClickEnemyToggle()
		{
			SetDeactiveAllListUI();
			SetDeactiveAllOptionGameObject();
			m_arenaEnemyUI.OnSelect();
			m_arenaToggle.SetToggle(m_arenaToggle.EnemyToggle);
			// Only the enemy tab shows the refresh button, which opens ArenaRenewalPopupUI through
			// OnClickRefreshEnemyList.
			m_refreshBtn.SetActive(true);
		}

		public void OnClickRivalToggle()
		{
			SetDeactiveAllListUI();
			SetDeactiveAllOptionGameObject();
			m_arenaTournamentUI.OnSelect();
			m_arenaToggle.SetToggle(m_arenaToggle.RivalToggle);
		}

		public void OnClickDefenceToggle()
		{
			SetDeactiveAllListUI();
			SetDeactiveAllOptionGameObject();

			m_arenaDefenceUI.OnSelect();
			m_arenaToggle.SetToggle(m_arenaToggle.DefenseToggle);
		}

		public void OnClickRankingToggle()
		{
			SetDeactiveAllListUI();
			SetDeactiveAllOptionGameObject();

			m_arenaRankingUI.OnSelect();
			m_arenaToggle.SetToggle(m_arenaToggle.RankToggle);
		}

		public void OnClickRewardToggle()
		{
			SetDeactiveAllListUI();
			SetDeactiveAllOptionGameObject();

			// The reward list has no OnSelect: it is activated here directly and then filled by
			// SetUpRewardList.
			m_arenaRewardListUI.SetActive(true);
			m_arenaRewardListUI.SetUpRewardList();
			m_arenaToggle.SetToggle(m_arenaToggle.RewardToggle);
		}

		public void OnClickFriendToggle()
		{
			SetDeactiveAllListUI();
			SetDeactiveAllOptionGameObject();

			m_arenaFriendUI.OnSelect();
			m_arenaToggle.SetToggle(m_arenaToggle.FriendToggle);
			// The friend description is shown only on the friend tab; every other tab hides it
			// through SetDeactiveAllOptionGameObject.
			m_friendDesc.SetActive(true);
		}

		public void OnClickRefreshEnemyList()
		{
			UIManager.Instance.LoadUI<ArenaRenewalPopupUI>();
		}

		public void OnClickArenaDefence()
		{
			var defencUI = UIManager.Instance.LoadUI<ArenaDefenceUI>();
			// A handler is added each time the editor opens, but OnResCloseArenaDefUI acts only
			// while m_completeArenaDef is false.
			defencUI.OnActionCloseUI += OnResCloseArenaDefUI;
		}
	}
}
