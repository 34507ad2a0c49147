/*
 * Popup with three reward tabs: daily, end and grade info. Each tab is a contents panel that its
 * toggle shows or hides. Initialize registers the static instance and hides all three panels. When
 * the open finishes, the daily panel is shown and its toggle forced on. Closing clears the
 * instance and closes the panels.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class GuildDungeonRewardInfoUI : PopupBaseUI
	{
		#region Field
		private static GuildDungeonRewardInfoUI s_instance;
		
		[SerializeField]
		private UnityEngine.UI.Toggle m_dailyRewardToggle;
		
		[SerializeField]
		private GuildDungeonDailyRewardContentsUI m_dailyRewardContentsUI;

		[SerializeField]
		private GuildDungeonEndRewardContentsUI m_endRewardContentsUI;

		[SerializeField]
		private GuildDungeonGradeInfoContentsUI m_gradeInfoContentsUI;
		#endregion
		#region Property
		
		/// <summary>
		/// Returns null while the popup is closing or closed, so callers treat a dying popup as
		/// absent and can open a new one.
		/// </summary>
		public static GuildDungeonRewardInfoUI Instance 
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
		
		public override void Initialize ()
		{
			base.Initialize ();

			s_instance = this;

			m_dailyRewardContentsUI.Initialize();
			m_endRewardContentsUI.Initialize();
			m_gradeInfoContentsUI.Initialize();

			// All panels start hidden; only OnCompleteOpenUI and the toggle handlers reveal them.
			m_dailyRewardContentsUI.SetEnableUI(false);
			m_endRewardContentsUI.SetEnableUI(false);
			m_gradeInfoContentsUI.SetEnableUI(false);
		}

		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			m_dailyRewardContentsUI.SetEnableUI(true);

			// Forces the daily toggle on so it matches the daily panel shown just above.
			if( false == m_dailyRewardToggle.isOn )
				m_dailyRewardToggle.isOn = true;
		}

		public void OnClickCloseButton()
		{
			DestroyUI();
		}
		
		public void OnChangedDailyRewardToggle( bool isOn )
		{
			m_dailyRewardContentsUI.SetEnableUI(isOn);
		}

		public void OnChangedEndRewardToggle( bool isOn )
		{
			m_endRewardContentsUI.SetEnableUI(isOn);
		}

		public void OnChangedGradeInfoToggle( bool isOn )
		{
			m_gradeInfoContentsUI.SetEnableUI(isOn);
		}
		#endregion
		#region Local Method
		
		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();

			// Cleared so Instance returns null once this popup is going away.
			s_instance = null;

			m_dailyRewardContentsUI.CloseUI();
			m_endRewardContentsUI.CloseUI();
			m_gradeInfoContentsUI.CloseUI();
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}
		#endregion 
	}
}
