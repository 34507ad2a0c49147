/*
 * Main guild dungeon popup. It shows the current dungeon, the reset countdown, the guild's rank
 * and total damage, the player's own scores, the remaining entry tickets and the guild ranking
 * list. Once open, and only if the player is in a guild and the UI is not preloaded, it queues the
 * dungeon-info and ranking-list requests. Their response handlers, subscribed in OnChainActions,
 * fill the screen. A successful dungeon-info response sets m_isCompletedSetup, which gates the
 * reward, rule, situation and user-ranking popups, and enables the join button. Joining checks
 * playability, reset time and tickets, then hands the dungeon id to the callback given to SetupUI.
 */
using System;
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
	public class GuildDungeonUI : PopupBaseUI 
	{
		#region Field

		private static GuildDungeonUI s_instance;

		[SerializeField]
		private GuildDungeonActivityInfoUI m_dungeonActivityInfoUI;
		[SerializeField]
		private UnityEngine.UI.Text m_dungeonResetRemainTimeText;
		[SerializeField]
		private UnityEngine.UI.Text m_dungeonNameText;
		[SerializeField]
		private UnityEngine.UI.Text m_totalDamageText;
		[SerializeField]
		private UnityEngine.UI.RawImage m_guildRankIcon;
		[SerializeField]
		private UnityEngine.UI.Text m_guildRankText;
		[SerializeField]
		private UnityEngine.UI.RawImage m_guildDungeonTicketIcon;
		[SerializeField]
		private UnityEngine.UI.Text m_guildDungeonTicketCountText;
		[SerializeField]
		private UnityEngine.UI.Text m_myYesterdayDamageInfoText;
		[SerializeField]
		private UnityEngine.UI.Text m_myTodayDamageInfoText;
		[SerializeField]
		private UnityEngine.UI.Button m_joinDungeonButton;
		[SerializeField]
		private GuildDungeonRankingListUI m_guildDungeonRankingListUI;
		
		/// <summary>
		/// Set only by a successful dungeon-info response; until then the four sub-popup buttons do
		/// nothing.
		/// </summary>
		private bool m_isCompletedSetup;
		/// <summary>
		/// MinValue means no reset time is known yet, and RefreshResetTimeText skips the countdown
		/// in that state.
		/// </summary>
		private DateTime m_dungeonResetTime = DateTime.MinValue;
		/// <summary>
		/// Stays None until the dungeon-info response supplies the id that the join callback
		/// receives.
		/// </summary>
		private DungeonID m_guildDungeonID;
		/// <summary>
		/// Whether the server allows entry right now, copied from the dungeon-info response.
		/// </summary>
		private bool m_isEnablePlay;
		#endregion
		
		#region Event
		/// <summary>
		/// Set by SetupUI and cleared on close; joining does nothing while it is null.
		/// </summary>
		private event Action<DungeonID> OnActionJoinGuildDungeon;
		#endregion

		#region Property

		public static GuildDungeonUI Instance 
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
			m_isCompletedSetup = false;

			m_dungeonActivityInfoUI.Initialize();
			m_guildDungeonRankingListUI.Initialize();

			m_guildDungeonID = DungeonID.None;

			m_guildDungeonTicketIcon.texture = Singleton<GameData>.Instance.GetGuildDungeonTicketIcon();
			// The join button stays disabled until dungeon info arrives.
			m_joinDungeonButton.interactable = false;
			m_isEnablePlay = false;

			SetTotalDamageText(0);
			SetMyYesterdayDamageText(0, 0);
			SetMyTodayDamageText(0);
			SetGuildDungeonTicketCountText(0);
			// A rank of -1 is shown as "-" until real data replaces it.
			SetGuildRank(-1);
		}

		public void SetupUI(Action<DungeonID> onActionJoinGuildDungeon)
		{
			OnActionJoinGuildDungeon = onActionJoinGuildDungeon;
		}
		
		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();
			
			// Both requests are queued rather than sent here. A player without a guild keeps the
			// placeholder values set in Initialize.
			if( false == m_isPreloadUI && Singleton<GuildManager>.Instance.IsJoinedGuild )
			{
				Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetGuildDungeonInfo);
				Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetGuildDungeonRankingList);
			}
		}

		public void OnClickCloseButton()
		{
			DestroyUI();
		}

		public void OnClickJoinDungeonButton()
		{
			// The checks run in order, and the first one that fails shows its dialog and stops.
			// The order is: play not allowed now, dungeon time already run out, then fewer than
			// one ticket. The callback runs only when all three pass.
			if( m_isEnablePlay == false )
			{
				UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiPopupAlertGuildDungeonNotEnter ), null, UILayer.None );
				return;
			}

			TimeSpan remainTime = Singleton<ServerTime>.Instance.GetRemainTime(m_dungeonResetTime, true);
			
			if (remainTime <= TimeSpan.Zero)
			{
				UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiPopupGuildDungeonCompleteDesc ), null, UILayer.None );
				return;
			}

			if( Singleton<GuildManager>.Instance.GuildDungeonTicket < 1 )
			{
				UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiPopupGuildDungeonTicketLackDesc ), null, UILayer.None );
				return;
			}

			if( null != OnActionJoinGuildDungeon )
			{
				OnActionJoinGuildDungeon(m_guildDungeonID);
			}
		}

		public void OnClickRewardInfoButton()
		{
			// Also ignored while that popup is already open, so at most one is live. Instance
			// returns null for a closing popup, which lets a new one load.
			if( false == m_isCompletedSetup || null != GuildDungeonRewardInfoUI.Instance )
				return;
			
			UIManager.Instance.LoadUI<GuildDungeonRewardInfoUI>();
		}

		public void OnClickRuleInfoButton()
		{
			if( false == m_isCompletedSetup || null != GuildDungeonRuleInfoUI.Instance )
				return;
			
			UIManager.Instance.LoadUI<GuildDungeonRuleInfoUI>();
		}

		public void OnClickSituationButton()
		{
			if( false == m_isCompletedSetup || null != GuildDungeonSituationInfoUI.Instance )
				return;
			
			UIManager.Instance.LoadUI<GuildDungeonSituationInfoUI>();
		}

		public void OnClickUserRankingButton()
		{
			if( false == m_isCompletedSetup || null != GuildDungeonUserRankingUI.Instance )
				return;
			
			UIManager.Instance.LoadUI<GuildDungeonUserRankingUI>();
		}

		private void OnNetResGuildDungeonInfo( PkResGuildDungeonInfo pkResGuildDungeonInfo )
		{
			// A result that CheckPacketResult rejects leaves the screen untouched and setup
			// incomplete.
			if( false == NetEventErrorHandler.CheckPacketResult( pkResGuildDungeonInfo.Result, typeof(PkResGuildDungeonInfo).ToString() ) )
				return;

			m_guildDungeonID = (DungeonID)pkResGuildDungeonInfo.DungeonId;
			
			m_dungeonActivityInfoUI.SetupUI(m_guildDungeonID);
			// The server's RemainTime is turned into an absolute end time, which drives both the
			// countdown and the join check.
			m_dungeonResetTime = Singleton<ServerTime>.Instance.GetEndTime(pkResGuildDungeonInfo.RemainTime);
			// The ticket count is stored in GuildManager because the join check reads it from
			// there.
			Singleton<GuildManager>.Instance.SetGuildDungeonTicket(pkResGuildDungeonInfo.RemainTicket);

			SetGuildDungeonTicketCountText(pkResGuildDungeonInfo.RemainTicket);
			SetGuildRank(pkResGuildDungeonInfo.Ranking);
			SetTotalDamageText(pkResGuildDungeonInfo.WeeklyTotalDamage);
			SetMyYesterdayDamageText(pkResGuildDungeonInfo.MyYesterdayDamage, pkResGuildDungeonInfo.MyYesterdayRanking);
			SetMyTodayDamageText(pkResGuildDungeonInfo.MyTodayDamage);

			// The button becomes clickable even when play isn't allowed, so a click can show why
			// in a dialog.
			m_joinDungeonButton.interactable = true;
			m_isEnablePlay = pkResGuildDungeonInfo.IsEnablePlay;

			m_isCompletedSetup = true;
		}

		private void OnNetResGuildDungeonRankingList( PkResGuildDungeonRankingList pkResGuildDungeonRankingList)
		{
			// Only a result that passes CheckPacketResult replaces the ranking rows.
			if( NetEventErrorHandler.CheckPacketResult( pkResGuildDungeonRankingList.Result, typeof(PkResGuildDungeonRankingList).ToString() ) )
				m_guildDungeonRankingListUI.SetupUI(pkResGuildDungeonRankingList.GuildDungeonRankingInfoList);
		}

		private void OnNetResGuildDungeonGuildInfo( PkResGuildInfo guildInfo )
		{
			// Handles GuildManager's guild-info result event. A null packet or any non-success
			// result shows the UiAlertPopupGuildFindingNone dialog. Otherwise a GuildInfoUI is
			// loaded and filled.
			if (guildInfo == null || guildInfo.Result != PacketResultCode.Success)
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildFindingNone), null, UILayer.None);
			}
			else
			{
				GuildInfoUI ui = UIManager.Instance.LoadUI<GuildInfoUI>();
				if (ui != null)
				{
					ui.Setup(guildInfo);
				}
			}
		}
		#endregion

		#region Local Method

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			s_instance = null;
			// Drops the join callback so a closed popup no longer holds it.
			OnActionJoinGuildDungeon = null;

			m_guildDungeonRankingListUI.CloseUI();
		}
		
		protected override void OnChainActions()
		{
			base.OnChainActions();
			
			Singleton<GameRequest>.Instance.OnResGuildDungeonInfo += OnNetResGuildDungeonInfo;
			Singleton<GameRequest>.Instance.OnResGuildDungeonRankingList += OnNetResGuildDungeonRankingList;
			Singleton<GuildManager>.Instance.OnActionResGuildDungeonGuildInfo += this.OnNetResGuildDungeonGuildInfo;
		}
		
		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			// Each singleton is checked on its own, and neither is touched while the application
			// is quitting.
			if( false == Singleton<GameRequest>.IsApplicationIsQuitting )
			{
				Singleton<GameRequest>.Instance.OnResGuildDungeonInfo -= OnNetResGuildDungeonInfo;
				Singleton<GameRequest>.Instance.OnResGuildDungeonRankingList -= OnNetResGuildDungeonRankingList;
			}
			
			if( false == Singleton<GuildManager>.IsApplicationIsQuitting )
			{
				Singleton<GuildManager>.Instance.OnActionResGuildDungeonGuildInfo -= this.OnNetResGuildDungeonGuildInfo;
			}
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}
		
		private void SetTotalDamageText(long damage)
		{
			m_totalDamageText.text = string.Format("{0:N0}", damage);
		}
		
		private void SetMyYesterdayDamageText(long damage, int rank)
		{
			// The localized template receives damage as {0} and rank as {1}.
			m_myYesterdayDamageInfoText.text = string.Format(Singleton<GameData>.Instance.GetString( StringID.UiPopupGuildDungeonYesterdayScore ) , damage, rank);
		}
		
		private void SetMyTodayDamageText(long damage)
		{
			m_myTodayDamageInfoText.text = string.Format(Singleton<GameData>.Instance.GetString( StringID.UiPopupGuildDungeonTodayScore ) , damage);
		}

		private void SetGuildDungeonTicketCountText(int count)
		{
			m_guildDungeonTicketCountText.text = string.Format("{0:N0}", count);
		}

		private void SetGuildRank( int rank )
		{
			m_guildRankIcon.texture = ResourceManager.LoadTexturePool(GameConstant.GuildDungeonRankIcon.GetRankIcon(rank));
			// Ranks below 1, such as the -1 set in Initialize, show as "-".
			m_guildRankText.text = rank >= 1 ? rank.ToString() : "-";
		}

		private void RefreshResetTimeText()
		{
			// No countdown is shown until the dungeon-info response has set a reset time.
			if (m_dungeonResetTime <= DateTime.MinValue )
				return;
			
			TimeSpan remainTime = Singleton<ServerTime>.Instance.GetRemainTime(m_dungeonResetTime, true);
			
			// Whole days are split off first. For example, 2 days 3h 4m 5s remaining gives days 2
			// and shows "2", then the day label, then " 03:04:05".
			int days = Mathf.FloorToInt((float)remainTime.TotalDays);
			
			if (days > 0)
			{
				m_dungeonResetRemainTimeText.text = string.Format("{0}{1} {2:D2}:{3:D2}:{4:D2}", days, Singleton<GameData>.Instance.GetString(StringID.UiCommonDay), remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
			}
			else
			{
				// Under a day, Hours already holds the whole remainder, so 3h 4m 5s shows as
				// "03:04:05".
				m_dungeonResetRemainTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
			}
		}

		/// <summary>
		/// Runs every frame so the countdown ticks.
		/// </summary>
		private void Update()
		{
			RefreshResetTimeText();
		}
		#endregion 
	}
}
