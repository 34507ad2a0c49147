/*
 * Opens a UI named by the uiName attribute and keeps the scenario step active until that UI
 * closes. Initialize stores the act controller, and Activate uses it to open the UI. If no UI
 * comes back, the step completes at once; otherwise Complete is attached to the UI's close action.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - OpenGuideUI

    [System.Serializable]
    [XmlRoot(ScenarioTaskOpenGuideUI.XmlElement)]
    public class ScenarioTaskOpenGuideUI : ScenarioTask
    {
        public const string XmlElement = "OpenGuideUI";

        [XmlAttribute("uiName")]
        public string   UiName;

        private ScenarioActController   m_controller = null;



        //!< ctor
        public ScenarioTaskOpenGuideUI()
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
            return string.Format("<{0} : {1}>", ElementName, this.UiName);
        }


        //!< Reset
        public override void Reset()
        {
            base.Reset();

            //--- member vars ---
            this.m_controller = null;
        }


        //!< Initialize
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            //--- member vars ---
            this.m_controller = controller;
        }


        //!< Activate
        public override void Activate()
        {
            base.Activate();

            //--- activate ---
            ManagedUI   managedUI = this.m_controller.OpenUI(this.UiName);

            // A null result leaves nothing to wait for, so the step ends here instead of stalling.
            if (managedUI == null)
            {
                Complete();
                return;
            }

            // Closing the opened UI invokes Complete, which ends this step.
            managedUI.OnActionCloseUI += Complete;
        }
    }
}
