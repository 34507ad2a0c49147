
/*
 * A popup that wraps the attendance reward list. It initializes the list, passes the guild's
 * current reward ID through so that row is marked, closes the list on close, and destroys itself
 * on back.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class GuildLoginRewardInfoUI : PopupBaseUI
	{
		[SerializeField] private GuildLoginRewardInfoListUI		m_guildLoginRewardListItemUI;

		public override void	Initialize()
		{
			base.Initialize();
			m_guildLoginRewardListItemUI.Initialize();
		}

		public void	Setup(GuildAttendanceID guildAttendanceID)
		{
			m_guildLoginRewardListItemUI.Setup(guildAttendanceID);
		}

		protected override void	OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_guildLoginRewardListItemUI.CloseUI();
		}

		protected override void	OnEventBackButton()
		{
			DestroyUI();
		}
	}
}
