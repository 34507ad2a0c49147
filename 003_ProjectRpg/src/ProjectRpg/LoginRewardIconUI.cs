/*
 * One day cell of a login reward calendar. Either SetUp overload shows or hides the cell, stores
 * its 1-based day number and fills the icon, item count and check marks. The DailyRewardData
 * overload chooses the reward fields by the player's UserClass. RefreshIcon recomputes the check
 * marks from PlayerInfo.AttendanceDay, and disabling the cell during the effect ends the effect
 * and shows the plain check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class LoginRewardIconUI : BaseUI 
	{
		[SerializeField] private Text m_day;
		[SerializeField] private RawImage m_rewardIcon;
		[SerializeField] private GameObject m_checkIcon;
        [SerializeField] private GameObject m_defaultCheckIcon;
        [SerializeField] private GameObject m_tweenObj;
		[SerializeField] private Text m_itemCount;

		/// <summary>
		/// 1-based day number set by SetDay; index 0 is day 1.
		/// </summary>
		private int m_dayIdx;

		public override void Initialize()
		{
			base.Initialize();
			m_tweenObj.SetActive(false);
		}

		
		public void SetUp(int index, DailyRewardData data, bool isAttandance, bool needAttendanceEffect)
		{
			if (data == null)
			{

				// A missing entry hides the cell and leaves its previous contents in place.
				SetActive(false);
				return;
			}

			SetActive(true);
		
			string iconName = string.Empty;
			ItemType itemType = ItemType.None;
			int itemId = 0;
			int itemNum = 0;

			// A UserClass outside the three cases leaves an empty icon name, ItemType.None and
			// zero counts.
			switch (Singleton<PlayerInfo>.Instance.UserClass)
			{
				case Protocol.UserClass.User_0:
                    iconName = data.NewDailyRewardIcon;
                    itemType = data.NewDailyRewardType;
					itemNum = data.NewDailyRewardNum;
					itemId = data.NewDailyRewardID;
					break;
				case Protocol.UserClass.User_1:
					iconName = data.NormalDailyRewardIcon;
					itemType = data.NormalDailyRewardType;
					itemNum = data.NormalDailyRewardNum;
					itemId = data.NormalDailyRewardID;
					break;
				case Protocol.UserClass.User_2:
					iconName = data.ReturnDailyRewardIcon;
					itemType = data.ReturnDailyRewardType;
					itemNum = data.ReturnDailyRewardNum;
					itemId = data.ReturnDailyRewardID;
					break;
			}

			SetDay(index);
			SetIcon(iconName, itemType, itemId, itemNum ,  isAttandance, needAttendanceEffect);
		}

		public void SetUp(int index, NewUserDailyRewardData data, bool isAttandance, bool needAttendanceEffect)
		{
			if (data == null)
			{

				SetActive(false);
				return;
			}

			SetActive(true);

			string iconName = string.Empty;
			ItemType itemType = ItemType.None;
			int itemId = 0;
			int itemNum = 0;

			iconName = data.NewUserDailyRewardIcon;
			itemType = data.NewUserDailyRewardType;
			itemNum = data.NewUserDailyRewardNum;
			itemId = data.NewUserDailyRewardID;

			SetDay(index);
			SetIcon(iconName, itemType, itemId, itemNum, isAttandance, needAttendanceEffect);
		}

		public void RefreshIcon()
		{
			// Days up to AttendanceDay are checked, and only the day equal to it plays the effect.
			// With AttendanceDay 3, day 2 shows the plain check, day 3 the effect, and day 4
			// nothing.
			var isAttendance = (m_dayIdx <= Singleton<PlayerInfo>.Instance.AttendanceDay);
			var anAttendanceEffect = (m_dayIdx == Singleton<PlayerInfo>.Instance.AttendanceDay);

			m_checkIcon.SetActive(isAttendance);
			m_defaultCheckIcon.SetActive(!anAttendanceEffect && isAttendance);

			m_tweenObj.SetActive(anAttendanceEffect);
        }

		private void SetIcon(string iconName, ItemType itemType ,int itemId, int itemNum, bool isAttendance, bool needAttendanceEffect)
		{
			m_rewardIcon.texture = GameData.Instance.GetImage(iconName, false);
			m_checkIcon.SetActive(isAttendance);
			// The plain check shows only on attended days without the effect; on the day being
			// marked, the effect object takes its place.
			m_defaultCheckIcon.SetActive(!needAttendanceEffect && isAttendance);

			m_tweenObj.SetActive(needAttendanceEffect);
            
			m_itemCount.text = GameData.Instance.GetItemCountString(itemType, itemId, itemNum, false);
		}

		private void SetDay(int index)
		{
			m_dayIdx = index + 1;
            m_day.text = m_dayIdx.ToString();
        }

		public void OnCompleteAttendanceTween()
		{
			SoundManager.PlaySFX(SoundNames.AttendanceCheck);
		}

		protected override void OnDisable()
		{
			// If the cell is disabled during the effect, the effect is swapped for the plain check
			// so the cell returns in its final checked state.
			if (m_tweenObj.activeSelf)
			{
				m_defaultCheckIcon.SetActive(true);
				m_tweenObj.SetActive(false);
			}
		}
    }
}
