/*
 * Guides the player through a hero summon. It needs the summon hero UI to be open already,
 * highlights that UI's summon button through the touch guide, and waits for the summon event to
 * finish. Initialize caches the act controller and the touch guide UI. Activate checks for the
 * open UI and the button, and completes with a logged error if either is missing. Otherwise it
 * subscribes two handlers: the first hides the highlight, and the second unsubscribes both
 * handlers and completes the step.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - SummonHero

    [System.Serializable]
    [XmlRoot(ScenarioTaskSummonHero.XmlElement)]
    public class ScenarioTaskSummonHero : ScenarioTask
    {
        public const string XmlElement = "SummonHero";

        private ScenarioActController       m_controller = null;
        private ScenarioTouchGuideUI        m_touchGuideUI = null;



        //!< ctor
        public ScenarioTaskSummonHero()
        {

        }


        //!< ElementName
        public override string ElementName
        {
            get { return XmlElement; }
        }


        //!< ToString
        public override string ToString()
        {
            return string.Format("<{0}>", ElementName);
        }


        //!< Reset
        public override void Reset()
        {
            base.Reset();

            //--- member vars ---
            this.m_controller = null;
            this.m_touchGuideUI = null;
        }


        //!< Initialize
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            //--- member vars ---
            this.m_controller = controller;
            this.m_touchGuideUI = controller.GetScenarioTouchGuideUI();
        }


        //!< Activate
        public override void Activate()
        {
            base.Activate();

            //--- find ui ---
            SummonHeroUI    summonHeroUI = UIManager.Instance.GetOpenedUI<SummonHeroUI>(UILayer.RuntimeLayer, false);

            if (summonHeroUI == null)
            {
                // Without the open UI there are no events to wait on, so the step completes rather
                // than hanging.
                DalnoTix.LogError("failed active ScenarioTask(" + this.ToString() + ") : not found opened ui.", true);
                Complete();
                return;
            }

            // Index 0 selects the first registered summon button.
            ScenarioControlUI   btnSummon = this.m_controller.GetControlUI(ScenarioControlUiID.SummonHeroSummonButton, 0);

            if (btnSummon == null)
            {
                DalnoTix.LogError("failed active ScenarioTask(" + this.ToString() + ") : not found summon button.", true);
                Complete();
                return;
            }

            //--- event ---
            summonHeroUI.OnActionSetActiveGachaEvent += OnEventSetActiveGachaEvent;
            // The handlers are attached before the highlight is shown. The highlight arguments
            // follow the order that TouchGuide passes: rect type, finger shown, transparent, the
            // button, and no click delay.
            summonHeroUI.OnActionFinishGachaEvent += OnEventFinishGachaEvent;

            //--- highlight ui ---
            this.m_touchGuideUI.SetHighlightUI(ScenarioTouchGuideUI.HighlightType.Rect,
                                               true,
                                               true,
                                               btnSummon,
                                               0f);
        }


        /// <summary>
        /// isActive is ignored, so any change in the event's active state removes the highlight.
        /// </summary>
        private void OnEventSetActiveGachaEvent(bool isActive)
        {
            this.m_touchGuideUI.SetDeactivate();
        }


        private void OnEventFinishGachaEvent()
        {
            // The UI is fetched again; if it is no longer open, unsubscribing is skipped but the
            // step still completes.
            SummonHeroUI    summonHeroUI = UIManager.Instance.GetOpenedUI<SummonHeroUI>(UILayer.RuntimeLayer, false);

            if (summonHeroUI != null)
            {
                summonHeroUI.OnActionSetActiveGachaEvent -= OnEventSetActiveGachaEvent;
                summonHeroUI.OnActionFinishGachaEvent -= OnEventFinishGachaEvent;
            }

            Complete();
        }
    }
}
