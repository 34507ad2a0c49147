/*
 * Opens a UI named by the uiName attribute through the act controller and completes at once
 * without waiting for that UI. Initialize stores the controller, Activate uses it, and Reset
 * clears it again.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - OpenUI

    [System.Serializable]
    [XmlRoot(ScenarioTaskOpenUI.XmlElement)]
    public class ScenarioTaskOpenUI : ScenarioTask
    {
        public const string XmlElement = "OpenUI";

        [XmlAttribute("uiName")]
        public string   UiName;

        private ScenarioActController   m_controller = null;



        //!< ctor
        public ScenarioTaskOpenUI()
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
            this.m_controller.OpenUI(this.UiName);

            // OpenUI's result is ignored, so the step completes whether or not a UI was opened.
            Complete();
        }
    }
}
