/*
 * Tournament tab of the arena popup. The first OnSelect after Initialize requests tournament data.
 * ArenaUI routes the response to OnActionResArenaTournament, which hides all three panels and
 * shows at most one: the opponent view when joined with a rival, the completion panel when joined
 * with rival ID 0, or the join panel when not joined. The last two paths also start a
 * once-per-second remain-time timer that requests fresh data at zero. A battle click is passed on
 * through OnActionSelectArenaBattle with the stored rival ID.
 */
namespace ProjectRpg
{
	using Protocol;
	using UnityEngine;
	using UnityEngine.UI;
	public class ArenaTournamentUI : BaseUI 
	{
		[SerializeField]
		private GameObject						m_joinGameObject;

		[SerializeField]
		private ArenaTournamentEnemyInfoUI		m_arenaTournamentEnemyInfoUI;

		[SerializeField]
		private GameObject 						m_completeGameObject;

		[SerializeField]
		private Text							m_remainTime;

		public event System.Action<ArenaMatchType,long, int,  long> OnActionSelectArenaBattle;	//아레나 요청 보냄

		/// <summary>
		/// True from Initialize until the first OnSelect, so switching back to this tab does not
		/// send a new request.
		/// </summary>
		private bool isFirstSelect;
		private int m_rivalid;
		public override void Initialize()
		{
			base.Initialize();
			m_arenaTournamentEnemyInfoUI.Initialize();
			DisableAll();
			isFirstSelect = true;
		}

		public void OnSelect()
		{
			if(isFirstSelect)
			{
				ArenaInfoManager.Instance.ReqGetArenaTournament();
				isFirstSelect = false;
			}
			SetActive(true);
		}

		public void OnActionResArenaTournament()
		{

            ArenaTournamentInfo arenaTournamentInfo  = ArenaInfoManager.Instance.GetArenaTournamentInfo();
            DisableAll();
            // A missing or invalid info leaves every panel hidden and resets the rival ID to 0, so
            // a later battle click sends 0.
            if (arenaTournamentInfo!=null && arenaTournamentInfo.IsValid)
            {

                // Kept for OnClickBattleTournament, which sends it as the rival data id.
                m_rivalid = arenaTournamentInfo.RivalDataId;
                if (arenaTournamentInfo.isJoin)
                {
			
						if(arenaTournamentInfo.RivalDataId!= 0)
						{
							m_arenaTournamentEnemyInfoUI.SetData(arenaTournamentInfo);
							m_arenaTournamentEnemyInfoUI.SetActive(true);
						}
						else
						{
							//활동 종료 
							m_completeGameObject.SetActive(true);
							CancelInvoke("InvokeUpdateRemainTime");
							InvokeRepeating("InvokeUpdateRemainTime", 0.0f ,1.0f);
						}
					}

                else
                {
                    m_joinGameObject.SetActive(true);
                    CancelInvoke("InvokeUpdateRemainTime");
                    InvokeRepeating("InvokeUpdateRemainTime", 0.0f ,1.0f);
                }
            }
            else
            {
                m_rivalid = 0;
                return;
            }
			
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			CancelInvoke("InvokeUpdateRemainTime");
			m_arenaTournamentEnemyInfoUI.CloseUI();
			// Setting the event to null drops the handler ArenaUI added in its OnChainActions.
			OnActionSelectArenaBattle = null;
		}

		private void DisableAll()
		{
			m_joinGameObject.SetActive(false);
			m_arenaTournamentEnemyInfoUI.SetActive(false);
			m_completeGameObject.SetActive(false);
		}

		private void InvokeUpdateRemainTime()
		{
            ArenaTournamentInfo arenaTournamentInfo = ArenaInfoManager.Instance.GetArenaTournamentInfo();
            // The countdown only applies to a joined player; when there is no info or the player
            // has not joined, the timer cancels itself.
            if (arenaTournamentInfo == null || arenaTournamentInfo.isJoin == false)
            {
                CancelInvoke("InvokeUpdateRemainTime");
                return;
            }

			// The localized format string receives the remaining time formatted in minutes.
			m_remainTime.text = string.Format(GameData.Instance.GetString(StringID.UiPopupArenaChllengerNextTime), GameData.Instance.GetTimeSpanMinuteString(arenaTournamentInfo.RemainTime));
			if (arenaTournamentInfo.RemainTime <= System.TimeSpan.Zero)
            {
                CancelInvoke("InvokeUpdateRemainTime");
				ArenaInfoManager.Instance.ReqGetArenaTournament();
            }
		}

		public void OnClickJoinTournament()
		{
			GameRequest.Instance.JoinArenaTournament();
		}

		public void OnClickBattleTournament()
		{
			if(OnActionSelectArenaBattle != null)
			{
				// Tournament battles pass 0 for uid and defenceUid; only the rival data id
				// identifies the opponent.
				OnActionSelectArenaBattle(ArenaMatchType.Tournament, 0, m_rivalid, 0);
			}
		}
	}
}
