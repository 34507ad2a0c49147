/*
 * A popup wrapping the sacrifice list. SetUp forwards the recipe, the character ID and the current
 * pick. A successful pick from the list is passed to this popup's subscribers, and then the popup
 * destroys itself. Subscribers are cleared on close, so callers need not unsubscribe.
 */
namespace ProjectRpg
{
    public class SelectSacrificeUI : PopupBaseUI
    {
        [UnityEngine.SerializeField]
        SacrificeListUI m_sacrificeListUI;
        
        public event System.Action<ChrID, long> OnActionSelectSacrificeCharacter;

        public override void Initialize()
        {
            base.Initialize();
            m_sacrificeListUI.Initialize();
        }

        public void SetUp(AltarData altarData, ChrID chrID, long uid)
        {
            m_sacrificeListUI.Setup(altarData, chrID, uid);
        }
        
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_sacrificeListUI.CloseUI();
            
            OnActionSelectSacrificeCharacter = null;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_sacrificeListUI.OnActionSelectSacrificeCharacter += OnSelectSacrificeCharacter;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_sacrificeListUI.OnActionSelectSacrificeCharacter -= OnSelectSacrificeCharacter;
        }

        void OnSelectSacrificeCharacter(ChrID chrID, long uid)
        {
            // Subscribers are notified before DestroyUI, and the close hook then clears them.
            OnActionSelectSacrificeCharacter?.Invoke(chrID, uid);
            DestroyUI();
        }
    }
}
