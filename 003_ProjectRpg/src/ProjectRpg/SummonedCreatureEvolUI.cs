/*
 * Runs the popup for evolving one summoned creature, built from an info panel and a skill panel.
 * Initialize prepares both panels and writes the player's honor point and the small and big feed
 * costs. Setup then hands the chosen creature to the manager's evolution controller and to both
 * panels, so it must follow Initialize. While chained, the popup listens for evolution results,
 * honor point changes and the max-evolution OK button, and closing clears the evolution
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonedCreatureEvolUI : PopupBaseUI
    {
        [SerializeField]
        private SmonEvolInfoUI  m_smonEvolInfoUI;
        [SerializeField]
        private SmonEvolSkillInfoUI m_smonEvolSkillInfoUI;
        [SerializeField]
        private Text m_textHonor;
        [SerializeField]
        private Text m_feed1Cost;
        [SerializeField]
        private Text m_feed2Cost;
        //--
        public override void Initialize()
        {
            base.Initialize();
            m_smonEvolInfoUI.Initialize();
            m_smonEvolSkillInfoUI.Initialize();
            OnRefreshHonorPoint(Singleton<PlayerInfo>.Instance.HonorPoint);
            InitFeedCost();
        }

        /// <summary>
        /// Registers the target with the shared evolution controller before the panels display it;
        /// OnWillBeClosed clears that controller again.
        /// </summary>
        public void Setup(SummonedCreatureInfo smonInfo)
        {
            Singleton<SummonedCreatureManager>.Instance.EvolutionController.SetTargetSmon(smonInfo.SummonedCreatureID);
            m_smonEvolInfoUI.SetSmonInfo(smonInfo);
            m_smonEvolSkillInfoUI.Setup(smonInfo);
        }
        //--
        public void OnClickClose()
        {
            // Closing waits until the info panel reports that its evolution effect has finished,
            // so clicks and back presses during the effect do nothing.
            if (m_smonEvolInfoUI.IsEvolutionEffectEnd())
            {
                DestroyUI();
            }
        }
        #region PopupBaseUI override function
        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();
           
        }
        protected override void OnEventBackButton()
        {
            OnClickClose();
        }
        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<SummonedCreatureManager>.Instance.EvolutionController.OnActionSmonEvolutionResult += OnEventSmonEvolutionResult;
            m_smonEvolInfoUI.OnActionClickMaxEvolutionResultOkBtn += OnClickClose;
            Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint += OnRefreshHonorPoint;
        }
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Each singleton is skipped once its IsApplicationIsQuitting flag is set, so no
            // instance is requested while the application quits.
            if (false == Singleton<SummonedCreatureManager>.IsApplicationIsQuitting)
            {
                Singleton<SummonedCreatureManager>.Instance.EvolutionController.OnActionSmonEvolutionResult -= OnEventSmonEvolutionResult;
            }
            m_smonEvolInfoUI.OnActionClickMaxEvolutionResultOkBtn -= OnClickClose;
            if (false == Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint -= OnRefreshHonorPoint;
            }
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_smonEvolInfoUI.CloseUI();
            m_smonEvolSkillInfoUI.CloseUI();
            if (false == Singleton<SummonedCreatureManager>.IsApplicationIsQuitting)
            {
                Singleton<SummonedCreatureManager>.Instance.EvolutionController.Clear();
            }
            // The honor point handler is removed here as well; removing a handler that is not
            // subscribed leaves a C# event unchanged.
            if (false == Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint -= OnRefreshHonorPoint;
            }
        }
        #endregion
        private void OnEventSmonEvolutionResult(int smonId , Protocol.PacketResultCode resultCode)
        {
            m_smonEvolInfoUI.OnEventSmonEvolutionResult(resultCode);
            // Every result goes to the info panel, but the feed is cleared and the skills are
            // refreshed only on SUCCESS.
            if (Protocol.PacketResultCode.SUCCESS == resultCode)
            {
                m_smonEvolInfoUI.ClearFeedAll();
                m_smonEvolSkillInfoUI.Refresh();
            }
        }

        private void OnRefreshHonorPoint(int point)
        {
            // N0 adds group separators and no decimals, so 12345 shows as 12,345 under an English
            // culture; when there is no text field, nothing is written.
            if(m_textHonor!=null)
                m_textHonor.text =string.Format("{0:N0}",point);
        }

        private void InitFeedCost()
        {
            SummonedCreatureFeedData SmallFeedData = Singleton<GameData>.Instance.GetSummonedCreatureFeedData(SummonedCreatureFeedDataType.SummonedCreatureFeed_Small);
            SummonedCreatureFeedData BigFeedData = Singleton<GameData>.Instance.GetSummonedCreatureFeedData(SummonedCreatureFeedDataType.SummonedCreatureFeed_Big);
            // Each cost label is left unchanged when its feed data is missing.
            if(SmallFeedData != null)
                m_feed1Cost.text =string.Format("{0:N0}",SmallFeedData.FeedCost) ;

            if(BigFeedData != null)
                m_feed2Cost.text =string.Format("{0:N0}",BigFeedData.FeedCost);
        }
        //--
    }
}
