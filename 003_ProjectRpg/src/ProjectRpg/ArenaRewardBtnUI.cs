/*
 * One arena win-count reward button, bound to a bonus ID set in the inspector. The first
 * successful Initialize reads that bonus, stores its required win count and shows it as the label.
 * RefreshUI then compares ArenaInfoManager's WinNum and RewardNum to switch to the claimable look
 * (color2, effect on) or the claimed look (color3, finish effect on).
 */
namespace ProjectRpg
{
	using UnityEngine;
	using UnityEngine.UI;
	public class ArenaRewardBtnUI : BaseUI 
	{
		[SerializeField]
		private ArenaBonusID	m_arenaBonusID;

		[SerializeField]
		private Button			m_rewardBtn;

		[SerializeField]
		private Text			m_text;

		[SerializeField]
		private GameObject		m_effect;

		[SerializeField]
		private GameObject		m_finish;	//스핀하는 원형 이펙트 

		[SerializeField]
		private Color 			m_color1;

		[SerializeField]
		private Color			m_color2;

		[SerializeField]
		private Color			m_color3;

		/// <summary>
		/// Wins needed for this bonus; stays 0 until the bonus data has been found.
		/// </summary>
		private int  			m_reqWin;

		/// <summary>
		/// Initialize
		/// </summary>
		/// <returns>void</returns>
		public override void Initialize()
		{
			base.Initialize();	

			if(m_isFirstLoad)
			{
				m_text.text 	= string.Empty;
				m_text.color 	= m_color1;
				m_effect.SetActive(false);
				m_finish.SetActive(false);

				ArenaBonusData data = GameData.Instance.GetArenaBonusData(m_arenaBonusID);
				// With no data the method returns before clearing m_isFirstLoad, so the next
				// Initialize tries the lookup again.
				if(data == null)
				{
					return;
				}
				m_reqWin        = data.RequireVictory;
				m_text.text 	= data.RequireVictory.ToString(); 
				m_isFirstLoad   = false;
			}
		}

		public void RefreshUI()
		{
			if(ArenaInfoManager.Instance.WinNum >= m_reqWin)
			{
				// A bonus whose enum value is at most RewardNum counts as already claimed. Below
				// the required wins nothing changes and the label keeps the win count.
				if((int)m_arenaBonusID <= ArenaInfoManager.Instance.RewardNum)
				{
					m_text.text 	= GameData.Instance.GetString(StringID.UiPopupQuestButtonComplete);
					m_text.color 	= m_color3;
					m_effect.SetActive(false);
					m_finish.SetActive(true);
				}
				else
				{
					m_text.text 	= GameData.Instance.GetString(StringID.UiPopupQuestListButtonRewardReceive);
					m_text.color 	= m_color2;
					m_effect.SetActive(true);
					m_finish.SetActive(false);
				}
			}
		}
	}
}
