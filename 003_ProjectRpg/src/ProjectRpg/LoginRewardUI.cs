/*
 * Login reward popup for the DailyRewardData table, titled according to the player's UserClass.
 * Cells are built once, after both SetUp and open completion, three per frame, with check marks
 * from PlayerInfo.AttendanceDay. RefreshAttendanceDay re-evaluates the check marks on cells
 * already built, using the current attendance day.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class LoginRewardUI : PopupBaseUI
	{
		[SerializeField] private Text               m_title;
		[SerializeField] private GameObject         m_dayGroup;
		[SerializeField] private Transform[]        m_rewaridIconTrs;
		
		private bool    m_isNeedAttendanceEffect;
		private bool    m_setupCompelete;

		/// <summary>
		/// Built cells by slot index, used by RefreshAttendanceDay.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, LoginRewardIconUI>   m_rewardIconDictionary = new System.Collections.Generic.Dictionary<int, LoginRewardIconUI>();

		public override void Initialize()
		{
			base.Initialize();
			// The title is fixed at Initialize from the UserClass at that time.
			SetTitle();

			m_dayGroup.SetActive(false);
			m_setupCompelete = false;
		}

        public void SetUp(bool isAttendance)
        {
            m_isNeedAttendanceEffect = isAttendance;
            m_setupCompelete = true;
            if (IsCompleteOpen)
            {
                MakeLoginRewardList();
            }
        }

		public void RefreshAttendanceDay()
		{
			// Nothing exists before the build starts. During the batched build, only the cells
			// created so far are refreshed.
			if (m_isFirstLoad)
			{
				return;
			}

			foreach (LoginRewardIconUI loginRewardIconUI in m_rewardIconDictionary.Values)
			{
				loginRewardIconUI.RefreshIcon();
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			StopAllCoroutines();
		}

		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

            if (m_isPreloadUI == true)
            {
                return;
            }

            MakeLoginRewardList();
        }


        protected override void OnEventBackButton()
        {
            DestroyUI();
		}

		private void SetTitle()
		{
			// Any other UserClass leaves the title text unchanged.
			switch (Singleton<PlayerInfo>.Instance.UserClass)
			{
				case Protocol.UserClass.User_0:
					m_title.text = GameData.Instance.GetString(StringID.UiPopupLoginRewardNewPlayerTitle);
					break;
				case Protocol.UserClass.User_1:
					m_title.text = GameData.Instance.GetString(StringID.UiPopupLoginRewardTitle);
					break;
				case Protocol.UserClass.User_2:
					m_title.text = GameData.Instance.GetString(StringID.UiPopupLoginRewardReturnPlayerTitle);
					break;
			}
		}

		private void SetDayIcon(int index, DailyRewardData data, bool isAttendance, bool needAttendanceEffect)
		{
			LoginRewardIconUI loginRewardIconUI = UIManager.Instance.LoadBaseUIToParent<LoginRewardIconUI>(m_rewaridIconTrs[index].gameObject);
			loginRewardIconUI.SetUp(index, data, isAttendance, needAttendanceEffect);

			if (m_rewardIconDictionary.ContainsKey(index))
			{
				return;
			}

			m_rewardIconDictionary.Add(index, loginRewardIconUI);
		}

		private void MakeLoginRewardList()
		{
			m_dayGroup.SetActive(true);

			if (m_isFirstLoad && m_setupCompelete)
			{
				// The flag is cleared right after starting, so a later call only re-activates the
				// day group.
				StartCoroutine(InitLoginRewardList());
				m_isFirstLoad = false;
			}
		}


		private IEnumerator  InitLoginRewardList()
		{
			if (  m_rewaridIconTrs == null)
			{
				yield break;
			}

			if (!IsCompleteOpen)
			{
				// Waits one frame, only when opening has not completed.
				yield return null;
			}

			// Slots map to table entries by position; slots past the end of the array get null and
			// hide.
			DailyRewardData[] dailyRewardDatas = Singleton<GameData>.Instance.DailyRewardDataList;
			int iter = 3;

			for (int i = 0; i < m_rewaridIconTrs.Length; )
			{
				for (int iterCount = 0; iterCount < iter && (i <  m_rewaridIconTrs.Length); ++iterCount, ++i)
				{
					DailyRewardData global = null;

					if ( i < dailyRewardDatas.Length)
					{
						global = dailyRewardDatas[i];
					}

					// With AttendanceDay 4, cells 0-3 are checked, and cell 3 gets the effect if
					// SetUp passed true.
					SetDayIcon(i, global, i < Singleton<PlayerInfo>.Instance.AttendanceDay, (i ==  Singleton<PlayerInfo>.Instance.AttendanceDay - 1) && m_isNeedAttendanceEffect);
				}

				yield return null;
			}
		}
	}
}
