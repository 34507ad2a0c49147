/*
 * Hosts the four arena win-reward buttons and routes their clicks. A click requests the win reward
 * from the server when the player has enough wins and that bonus is still unclaimed. Otherwise, if
 * the bonus is still unclaimed, it opens a preview of the reward item. RefreshRewardState repaints
 * every button and is called by ArenaUI after ranking and win-reward responses.
 */
namespace ProjectRpg
{
	using UnityEngine;
	using UnityEngine.UI;
	public class ArenaRewardUI : BaseUI 
	{
		[SerializeField]
		private ArenaRewardBtnUI	m_btnReward1;

		[SerializeField]
		private ArenaRewardBtnUI	m_btnReward2;

		[SerializeField]
		private ArenaRewardBtnUI	m_btnReward3;

		[SerializeField]
		private ArenaRewardBtnUI	m_btnReward4;

		/// <summary>
		/// Initialize
		/// </summary>
		/// <returns>void</returns>
		public override void Initialize()
		{
			// Each button only loads its bonus data on its first successful Initialize, so
			// repeating this call is cheap.
			base.Initialize();	

			m_btnReward1.Initialize();
			m_btnReward2.Initialize();
			m_btnReward3.Initialize();
			m_btnReward4.Initialize();
		}

		public void OnClickReward1()
		{
			OnProcessReward(ArenaBonusID.ArenaBonus01);
		}

		public void OnClickReward2()
		{
			OnProcessReward(ArenaBonusID.ArenaBonus02);
		}

		public void OnClickReward3()
		{
			OnProcessReward(ArenaBonusID.ArenaBonus03);
		}

		public void OnClickReward4()
		{
			OnProcessReward(ArenaBonusID.ArenaBonus04);
		}

		public void RefreshRewardState()
		{
			m_btnReward1.RefreshUI();
			m_btnReward2.RefreshUI();
			m_btnReward3.RefreshUI();
			m_btnReward4.RefreshUI();
		}

		private void OnProcessReward(ArenaBonusID arenaBonusID)
		{
			if(CanReqReward(arenaBonusID))
			{
				// The request carries no bonus ID; the same call serves whichever eligible button
				// was pressed.
				GameRequest.Instance.RecvArenaWinReward();
			}
			else if((int)arenaBonusID > ArenaInfoManager.Instance.RewardNum)
			{
				// Reached for unclaimed bonuses the player cannot take yet, for example too few
				// wins. Bonuses already claimed do nothing when clicked.
				PreviewRewardItem(arenaBonusID);
			}
		}

		/// <summary>
		/// All three checks must pass: the bonus data exists, WinNum reaches RequireVictory, and
		/// the bonus is not yet claimed.
		/// </summary>
		private bool CanReqReward(ArenaBonusID arenaBonusID)
		{
			ArenaBonusData arenaBonusData = GameData.Instance.GetArenaBonusData(arenaBonusID);
			if(arenaBonusData == null)
			{
				return false;
			}

			if(!EnoughWinToReqReward(arenaBonusData))
			{
				return false;
			}

			if( !CanReqReward((int)arenaBonusID) )
			{
				return false;
			}

			return true;
		}

		private bool EnoughWinToReqReward(ArenaBonusData arenaBonusData)
		{
			return ArenaInfoManager.Instance.WinNum >= arenaBonusData.RequireVictory;
		}

		/// <summary>
		/// Claimable only while RewardNum is below the bonus's enum value: with RewardNum 1, a
		/// value of 2 passes and a value of 1 fails.
		/// </summary>
		private bool CanReqReward(int rewardIndex)
		{
			return ArenaInfoManager.Instance.RewardNum < rewardIndex;
		}

		private void PreviewRewardItem(ArenaBonusID arenaBonusID)
		{
			var rewardUI = UIManager.Instance.LoadUI<CommonRewardUI>();
			ArenaBonusData arenaBonusData = GameData.Instance.GetArenaBonusData(arenaBonusID);
			if(arenaBonusData != null)
			{
				// The preview gets the reward's item type, ID and amount plus the required win
				// count.
				rewardUI.SetUp(arenaBonusData.RewardItemType, arenaBonusData.RewardItemID, arenaBonusData.RewardItemValue,
				               CommonRewardUI.RewardUIType.ArenaWinReward, true, arenaBonusData.RequireVictory);
			}
		}		
	}
}
