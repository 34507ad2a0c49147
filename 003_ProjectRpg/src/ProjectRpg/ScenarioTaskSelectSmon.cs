/*
 * Hands the summoned creature ID from a SelectSmon XML element to the act controller and completes
 * at once. SetSmonID parses the smonID attribute into SmonID. Initialize stores the controller
 * that Activate then uses.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - SelectSmon

    [System.Serializable]
    [XmlRoot(ScenarioTaskSelectSmon.XmlElement)]
    public class ScenarioTaskSelectSmon : ScenarioTask
    {
        public const string XmlElement = "SelectSmon";

        /// <summary>
        /// The serializer skips this field; it is filled only through SetSmonID.
        /// </summary>
        [XmlIgnore]
        public SummonedCreatureID   SmonID;

        private ScenarioActController   m_controller = null;



        //!< ctor
        public ScenarioTaskSelectSmon()
        {

        }


        //!< ElementName
        public override string ElementName
        {
            get { return XmlElement; }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("smonID")]
        public string SetSmonID
        {
            get { return this.SmonID.ToString(); }

            set
            {
                // Enum.Parse throws for an unknown name; a numeric string naming no member is only
                // logged.
                this.SmonID = (SummonedCreatureID)System.Enum.Parse(this.SmonID.GetType(), value);

                if (!System.Enum.IsDefined(this.SmonID.GetType(), this.SmonID))
                {
                    Debug.LogError("smonID( " + value + ") is not a valid value for " + this.SmonID.GetType());
                }
            }
        }
        

        //!< ToString
        public override string ToString()
        {
            return string.Format("<{0} : smonID({1})>", ElementName, this.SmonID);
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

            // The ID is stored on the controller, and this step does nothing else with it.
            this.m_controller.SetScenarioSummonedCreatureID(this.SmonID);

            Complete();
        }
    }
}
