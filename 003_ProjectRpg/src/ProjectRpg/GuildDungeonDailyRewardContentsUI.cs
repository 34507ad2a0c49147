/*
 * Shows the daily guild dungeon reward tab: a list of damage-score rewards and one line describing
 * the extra rewards given by damage rank. The list and the text are built the first time the tab
 * is enabled and reused after that.
 */
namespace ProjectRpg
{
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonDailyRewardContentsUI : BaseUI
    {
        [SerializeField]
        private GuildDungeonDailyRewardListUI m_dailyRewardListUI = null;

        /// <summary>
        /// 추가 보상 정보
        /// </summary>
        [SerializeField]
        private Text m_additionalRewardInfoText;

        /// <summary>
        /// 추가 보상 정보 설명
        /// </summary>
        private string m_additionalRewardInfoDesc;

        //----------------------------------------------------------------------	
        public override void Initialize()
        {
            base.Initialize();
            m_dailyRewardListUI.Initialize();
            // Cleared so that the extra-reward text is built again after a re-initialize.
            m_additionalRewardInfoDesc = string.Empty;
        }

		public void SetEnableUI(bool isEnable)
        {
            SetActive(isEnable);

            if (!isEnable)
            {
                return;
            }

            // The list is filled only while it is empty, so switching tabs does not rebuild it.
            if (m_dailyRewardListUI.ItemCount == 0)
            {
                m_dailyRewardListUI.SetupListUI();
            }

            SetAdditionalRewardInfoText();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_dailyRewardListUI.CloseUI();
        }

        /// <summary>
        /// 추가 보상 정보 텍스트 세팅
        /// </summary>
        private void SetAdditionalRewardInfoText()
        {
            // 최초 한번만 세팅
            if (string.IsNullOrEmpty(m_additionalRewardInfoDesc))
            {
                // Each rank entry fills the localized format with RequireDamageRank as {0} and
                // RewardGuildShopPoint as {1}, and entries are joined with ", ". If the data list
                // is empty the text stays empty and is rebuilt on every call.
                StringBuilder infoText = new StringBuilder();
                foreach (GuildDungeonDailyRewardData dailyRankRewardData in Singleton<GameData>.Instance.GuildDungeonDailyRankRewardDataList)
                {
                    if (infoText.Length > 0)
                    {
                        infoText.Append(", ");
                    }
                    infoText.Append(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonDailyRankingReward), dailyRankRewardData.RequireDamageRank, dailyRankRewardData.RewardGuildShopPoint));
                }

                m_additionalRewardInfoDesc = infoText.ToString();
            }

            m_additionalRewardInfoText.text = m_additionalRewardInfoDesc;
        }
    }
}
