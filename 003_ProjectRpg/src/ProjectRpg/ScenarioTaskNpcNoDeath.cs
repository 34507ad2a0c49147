/*
 * Sets the act controller's NPC no-death flag from the isNoDeath attribute of an NpcNoDeath
 * element, then completes in the same call. Initialize stores the controller that Activate uses,
 * and Reset clears it, so Initialize must come before each Activate.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - NpcNoDeath

    [System.Serializable]
    [XmlRoot(ScenarioTaskNpcNoDeath.XmlElement)]
    public class ScenarioTaskNpcNoDeath : ScenarioTask
    {
        public const string XmlElement = "NpcNoDeath";

        [XmlAttribute("isNoDeath")]
        public bool             IsNoDeath = false;

        private ScenarioActController   m_controller = null;



        //!< ctor
        public ScenarioTaskNpcNoDeath()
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
            return string.Format("<{0} : isNoDeath({1})>", ElementName, this.IsNoDeath);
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

            this.m_controller.SetNpcNoDeath(this.IsNoDeath);

            // Nothing to wait for, so the step finishes in the same call that applied the flag.
            Complete();
        }
    }
}
