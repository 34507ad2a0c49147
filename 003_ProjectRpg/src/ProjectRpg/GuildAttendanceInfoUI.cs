

/*
 * Runs the guild daily-attendance panel: a check-in button, a reward button with a glow effect,
 * and yesterday's and today's attendance counts. Setup reads MyGuildInfo flags to enable or
 * disable both buttons. The click handlers send requests through GuildManager.
 * OnResGuildAttendance and OnResGuildAttendanceReward then apply each result, re-reading the same
 * flags so the buttons match the guild state.
 */
using UnityEngine;
using Protocol;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildAttendanceInfoUI : BaseUI
	{
		[SerializeField]
		private Button		m_attendanceBtn;
		[SerializeField]
		private Button		m_attendanceRewardBtn;
		[SerializeField]
		private GameObject	m_attendanceRewardEffect;
		[SerializeField]
		private GameObject	m_attendanceRewardBtnEffect;
		[SerializeField]	
		private Text		m_attendanceBefore;
		[SerializeField]	
		private Text		m_attendanceNow;

		public override void	Initialize()
		{
			base.Initialize();

			m_attendanceRewardEffect.SetActive(false);
		}

		public void	Setup()
		{
			// The check-in button stays clickable only while MyGuildInfo.IsAttendance is false.
			m_attendanceBtn.interactable = !Singleton<GuildManager>.Instance.MyGuildInfo.IsAttendance;
			m_attendanceRewardEffect.SetActive(false);
			RefreshGuildAttendanceRewardBtnState();
			RefreshAttendanceInfo();
		}

		public void	OnResGuildAttendance(PacketResultCode result)
		{
			// The flag is re-read before the result is checked, so the button state is updated on
			// failure as well as on success.
			m_attendanceBtn.interactable = !Singleton<GuildManager>.Instance.MyGuildInfo.IsAttendance;

			if (result == PacketResultCode.Success)
			{
				RefreshAttendanceInfo();

				m_attendanceRewardEffect.SetActive(true);
				// The reward effect hides itself after 3 seconds. If the panel is disabled first,
				// OnDisable hides it instead.
				StartCoroutine(CoroutineUtil.DelayStart(3f, () =>
				                                        {
					m_attendanceRewardEffect.SetActive(false);
				}));
			}
		}

		public void	OnResGuildAttendanceReward(PacketResultCode result)
		{
			if (result == PacketResultCode.Success)
			{
				// LoadUI can return null, so the popup is set up only when it loaded.
				CommonItemInfoUI commonItemInfoUI = UIManager.Instance.LoadUI<CommonItemInfoUI>();
				if (commonItemInfoUI != null)
				{
					commonItemInfoUI.SetUpGuildRewardInfo(Singleton<GuildManager>.Instance.MyGuildInfo.GuildAttendanceRewardId);
				}
			}

			// Runs whatever the result was, so a failed claim still leaves the button matching
			// MyGuildInfo.
			RefreshGuildAttendanceRewardBtnState();
		}

		private void	RefreshAttendanceInfo()
		{
			// Each line reads label, count, then guild capacity. For example, 12 members yesterday
			// in a 30-member guild gives "<label> 12 / 30".
			m_attendanceBefore.text	= string.Format("{0} {1} / {2}",
			                                        Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildAttendanceYesterdayCheck),
			                                        Singleton<GuildManager>.Instance.AttendanceNumBefore,
			                                        Singleton<GuildManager>.Instance.MaxGuildMemberNum);
			
			m_attendanceNow.text	= string.Format("{0} {1} / {2}",
			                                        Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildAttendanceTodayCheck),
			                                        Singleton<GuildManager>.Instance.AttendanceNumNow,
			                                        Singleton<GuildManager>.Instance.MaxGuildMemberNum);
		}

		private void	RefreshGuildAttendanceRewardBtnState()
		{
			// the reward of guild's attendance
			m_attendanceRewardBtn.interactable = !Singleton<GuildManager>.Instance.MyGuildInfo.IsRecvAttendanceReward;
			m_attendanceRewardBtnEffect.SetActive(!Singleton<GuildManager>.Instance.MyGuildInfo.IsRecvAttendanceReward);

			// A reward id of 0 turns the button and its effect off even when the reward is not yet
			// received. This check must run after the two assignments above because it overrides
			// them.
			if ((GuildAttendanceID)0 == Singleton<GuildManager>.Instance.MyGuildInfo.GuildAttendanceRewardId)
			{
				m_attendanceRewardBtn.interactable = false;
				m_attendanceRewardBtnEffect.SetActive(false);
			}
		}

		public void	OnClickGuildAttendance()
		{
			Singleton<GuildManager>.Instance.ReqGuildAttendance();
		}
		
		public void	OnClickGuildAttendanceRewardInfo()
		{
			GuildLoginRewardInfoUI guildAttendanceRewardInfoUI = UIManager.Instance.LoadUI<GuildLoginRewardInfoUI>();
			if (guildAttendanceRewardInfoUI != null)
			{
				guildAttendanceRewardInfoUI.Setup(Singleton<GuildManager>.Instance.MyGuildInfo.GuildAttendanceRewardId);
			}
		}
		
		public void	OnclickGuildAttendanceGetReward()
		{
			Singleton<GuildManager>.Instance.ReqGetGuildAttendanceReward();
		}

		/// <summary>
		/// Both effects are hidden when the panel is disabled, so neither is still showing when the
		/// panel is enabled again.
		/// </summary>
		protected override void	OnDisable()
		{
			base.OnDisable();

			m_attendanceRewardEffect.SetActive(false);
			m_attendanceRewardBtnEffect.SetActive(false);
		}
	}
}
