/*
 * Login reward popup for the NewUserDailyRewardData table. Icon cells are built once per instance,
 * through m_isFirstLoad, after both SetUp has been called and the popup has finished opening,
 * whichever comes second. Cells are created three per frame, checked according to
 * PlayerInfo.NewUserAttendanceDay, and the latest attended day plays the effect only when SetUp
 * asked for it.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

namespace ProjectRpg
{
    public class LoginRewardNewUI : PopupBaseUI 
    {
		[SerializeField] private GameObject m_dayGroup;
		[SerializeField] private Transform[] m_rewaridIconTrs;

		private bool m_isNeedAttendanceEffect;
		private bool m_setupCompelete;

		private System.Collections.Generic.Dictionary<int, LoginRewardIconUI> m_rewardIconDictionary = new System.Collections.Generic.Dictionary<int, LoginRewardIconUI>();

    	public override void Initialize()
        {
            base.Initialize();
            m_dayGroup.SetActive(false);
            m_setupCompelete = false;
        }

		public void SetUp(bool isAttendance)
		{	
			m_isNeedAttendanceEffect = isAttendance;
            m_setupCompelete = true;
			// If opening is already complete, the list is built now; otherwise OnCompleteOpenUI
			// builds it later.
			if (IsCompleteOpen)
			{
				MakeLoginRewardList();
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// Stops a batched build that is still running when the popup closes.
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

		private void MakeLoginRewardList()
		{
			m_dayGroup.SetActive(true);

			if (m_isFirstLoad && m_setupCompelete)
			{
				StartCoroutine(InitLoginRewardList());
				m_isFirstLoad = false;
			}
		}


		private IEnumerator InitLoginRewardList()
		{
			if (m_rewaridIconTrs == null)
			{
				yield break;
			}

			// Waits at most one frame; it does not loop until opening completes.
			if (!IsCompleteOpen)
			{
				yield return null;
			}
            
			System.Collections.Generic.List<NewUserDailyRewardData> dailyRewardDatas =
				GameData.Instance.NewUserDailyRewardDataList
					   .Where(data => data.ID != NewUserDailyRewardDataType.None).ToList();
					
			// Three cells per frame: with 7 slots, successive frames build cells 0-2, 3-5, then 6.
			int iter = 3;

			for (int i = 0; i < m_rewaridIconTrs.Length; )
			{
				for (int iterCount = 0; iterCount < iter && (i < m_rewaridIconTrs.Length); ++iterCount, ++i)
				{
					NewUserDailyRewardData global = null;

					if (i < dailyRewardDatas.Count)
					{
						global = dailyRewardDatas[i];
					}

                    // i is 0-based while the attendance day is 1-based. With NewUserAttendanceDay
                    // 2, cells 0 and 1 are checked and cell 1 gets the effect.
                    SetDayIcon(i, global, i < Singleton<PlayerInfo>.Instance.NewUserAttendanceDay,
                        (i == Singleton<PlayerInfo>.Instance.NewUserAttendanceDay - 1 && m_isNeedAttendanceEffect) );
				}

				yield return null;
			}
		}

		private void SetDayIcon(int index, NewUserDailyRewardData data, bool isAttendance, bool needAttendanceEffect)
		{
			LoginRewardIconUI loginRewardIconUI = UIManager.Instance.LoadBaseUIToParent<LoginRewardIconUI>(m_rewaridIconTrs[index].gameObject);
			loginRewardIconUI.SetUp(index, data, isAttendance, needAttendanceEffect);

			// Only the first icon for an index is stored.
			if (m_rewardIconDictionary.ContainsKey(index))
			{
				return;
			}

			m_rewardIconDictionary.Add(index, loginRewardIconUI);
		}


	}
}
