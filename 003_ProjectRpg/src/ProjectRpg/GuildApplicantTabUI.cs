/*
 * Lists the players applying to join the player's guild, one row per applicant keyed by player
 * uid. Setup shows the tab, builds the rows from GuildManager's applicant list, and clears the
 * guild's new-notice flag. After that, the list changes only through GuildManager's
 * applicant-removal event. Closing sets m_isFirstLoad back to true, so the next Setup rebuilds the
 * rows from current data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildApplicantTabUI : ScrollListBoxUI<long, GuildMemberListItemUI>
	{
		[SerializeField]
		private Text			m_applicantCount;		// guild applicant count
		[SerializeField]
		private GameObject		m_emptyText;

		public override void Initialize()
		{
			base.Initialize();

			m_applicantCount.text = string.Empty;
		}

		public void		Setup()
		{
			SetActive(true);

			RefreshApplicantMember();

			Singleton<GuildManager>.Instance.RemoveNewNotice();
		}

		public void		OnClickRemoveAll()
		{
			// Sends uid 0. OnRemoveApplicantMember treats uid 0 as clearing the whole list.
			Singleton<GuildManager>.Instance.ReqRejectJoinGuild(0);
		}

		protected override void	OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// Without this reset, reopening the tab would skip the rebuild in
			// RefreshApplicantMember and keep the rows from the last visit.
			m_isFirstLoad = true;
		}

		protected override void	OnChainActions()
		{
			base.OnChainActions();
			Singleton<GuildManager>.Instance.OnActionRemoveApplicantMember += OnRemoveApplicantMember;
		}

		protected override void	OnUnchainActions()
		{
			base.OnUnchainActions();
			// While the application is quitting, the unsubscribe is skipped so the GuildManager
			// instance is not touched during shutdown.
			if (!Singleton<GuildManager>.IsApplicationIsQuitting)
			{
				Singleton<GuildManager>.Instance.OnActionRemoveApplicantMember -= OnRemoveApplicantMember;
			}
		}

		private void	RefreshApplicantMember()
		{
			// Rows are built only once per opening of the tab.
			if ( m_isFirstLoad )
			{
				ClearListItems();

				var members = Singleton<GuildManager>.Instance.GetApplicantMemberInfos();
				foreach (var member in members)
				{
					GuildMemberListItemUI itemUI = AddListItem(member.PlayerUid, m_listRoot);
					itemUI.SetMemberInfo(member, GuildMemberListItemUI.GuildMemberUIType.Applicant);
				}

				RefreshApplacantMemberCount();
				m_isFirstLoad = false;
			}
		}

		private void	OnRemoveApplicantMember(long playerUid)
		{
			// A uid of 0 stands for every applicant. Any other uid removes just that player's row.
			if (playerUid == 0)
				ClearListItems();
			else
				RemoveListItem(playerUid);

			RefreshApplacantMemberCount();
		}

		private void	RefreshApplacantMemberCount()
		{
			m_applicantCount.text = Singleton<GuildManager>.Instance.ApplicantMemberNum.ToString();
			// The empty-list text shows only when the manager's applicant count is exactly zero.
			m_emptyText.SetActive(Singleton<GuildManager>.Instance.ApplicantMemberNum == 0);
		}
	}
}
