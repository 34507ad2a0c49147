/*
 * A task that waits for the character box UI to finish its growth animation. Activate subscribes a
 * handler to that UI's finished event and deactivates the touch guide. The handler unsubscribes
 * and then completes the task. If the UI is not open at activation, the task completes at once.
 */
using System;
using System.Xml.Serialization;

namespace ProjectRpg
{
    [Serializable]
    [XmlRoot(XmlElement)]
    public class ScenarioTaskGrowthHero : ScenarioTask
    {
        public const string XmlElement = "GrowthHero";
        public override string ElementName { get { return XmlElement; } }

        private ScenarioActController m_controller;
        private ScenarioTouchGuideUI m_touchGuideUI;
        /// <summary>
        /// True while the handler is subscribed to the character box UI's event; ChainAction and
        /// UnchainAction test it to avoid adding or removing twice.
        /// </summary>
        private bool m_isChainAction;   // success or fail


        //----------------------------------------------------------------------
        ///	[ToString] for debug.
        //----------------------------------------------------------------------
        public override string ToString()
        { return string.Format("<{0}>", ElementName); }


        //----------------------------------------------------------------------
        ///	Reset.
        //----------------------------------------------------------------------
        public override void Reset()
        {
            base.Reset();
            // The handler is unsubscribed before the references are cleared, so an old
            // subscription does not complete the task after a reset.
            UnchainAction();

            m_controller = null;
            m_touchGuideUI = null;
        }


        //----------------------------------------------------------------------
        ///	Initialize.
        //----------------------------------------------------------------------
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            m_controller = controller;
            m_touchGuideUI = controller.GetScenarioTouchGuideUI();
            // Starts unsubscribed for each run.
            m_isChainAction = false;
        }


        //----------------------------------------------------------------------
        ///	Activate.
        //----------------------------------------------------------------------
        public override void Activate()
        {
            base.Activate();
            ChainAction();

            // ChainAction leaves the flag false when the character box UI is not open, so there is
            // nothing to wait for.
            if (m_isChainAction == false)
            {
                Complete();
                return;
            }

            // set deactivate sctipt guid ui
            m_touchGuideUI.SetDeactivate();
        }


        //----------------------------------------------------------------------
        /// Complete.
        //----------------------------------------------------------------------
        public override void Complete()
        {
            // The null check covers a Complete after Reset, when the touch guide reference has
            // been cleared.
            base.Complete();

            // clear script guide ui
            if (m_touchGuideUI != null)
            { m_touchGuideUI.SetTransparentMode(0.0f); }
        }


        //----------------------------------------------------------------------
        ///	ChainAction.
        //----------------------------------------------------------------------
        private void ChainAction()
        {
            // Guard against subscribing the handler twice.
            if (m_isChainAction == true)
                return;

            // Looks up the character box UI currently open on the runtime layer; that instance's
            // event is the one watched.
            CharacterBoxUI.CharacterBoxUI bindUI = UIManager.Instance.GetOpenedUI<CharacterBoxUI.CharacterBoxUI>(UILayer.RuntimeLayer);
            if (bindUI == null)
            {
                DalnoTix.LogError("failed ScenarioTask(" + ToString() + ") chain action : not found opened ui.", true);
                return;
            }

            bindUI.OnActionFinishedGrowthDirection += OnEventFinishedGrowthDirection;
            m_isChainAction = true;
        }


        //----------------------------------------------------------------------
        ///	UnchainAction.
        //----------------------------------------------------------------------
        private void UnchainAction()
        {
            // Nothing was subscribed, so there is nothing to remove.
            if (m_isChainAction == false)
                return;

            CharacterBoxUI.CharacterBoxUI bindUI = UIManager.Instance.GetOpenedUI<CharacterBoxUI.CharacterBoxUI>(UILayer.RuntimeLayer);
            // If the UI is no longer open, no handler is removed and the flag stays set.
            if (bindUI != null)
            {
                bindUI.OnActionFinishedGrowthDirection -= OnEventFinishedGrowthDirection;
                m_isChainAction = false;
            }
        }


        // On Event Callback.
        //----------------------------------------------------------------------
        private void OnEventFinishedGrowthDirection()
        {
            // The handler unsubscribes before completing, so it runs only once per activation.
            UnchainAction();
            Complete();
        }
    }
}
