/*
 * Shows the battle network-state panel except while the stage-start process or the summon process
 * is running, and closes the inner NetworkStateUI when this UI closes.
 */
namespace ProjectRpg
{
    public class BattleNetworkStateUI : ManagedUI, IBattleUIStateHandler
    {
        [UnityEngine.SerializeField] private NetworkStateUI m_networkStateUI;
    
        public override void Initialize()
        {
            base.Initialize();
            
            m_networkStateUI.Initialize();
        }
        
        #region IBattleUIStateHandler implement
        public void OnHandleStateStartStageProcess(bool isActive)
        {
            // Both this handler and the summon handler drive the same visibility, so the latest
            // call wins. For example, a summon ending shows the panel even if stage start was last
            // reported active.
            SetActive(isActive == false);            
        }
        public void OnHandleStatePlayerTurnReady(bool isActive) { }
        public void OnHandleStateAutoBattleMode(bool isAuto) { }
        public void OnHandleStateTurnProcess(bool isActive) { }
        public void OnHandleStateSummonProcess(bool isActive)
        {
            SetActive(isActive == false);    
        }
        public void OnHandleStateEndStage() { }
        public void OnHandleBattleResurrection() { }
        #endregion
    
        #region BaseUI implement
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_networkStateUI.CloseUI();
        }
        #endregion
    }
}
