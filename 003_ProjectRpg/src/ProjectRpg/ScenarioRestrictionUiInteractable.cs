/*
 * A scenario restriction read from an XML UiInteractable element. Restrict finds the control UI
 * with the given ID and index through the controller and tells it that it may not be used. Restore
 * tells it that it may be used again. If no matching control UI is found, either call does
 * nothing.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;


namespace ProjectRpg
{
    [Serializable]
    [XmlRoot(XmlElement)]
    public class ScenarioRestrictionUiInteractable : ScenarioRestriction
    {
        public const string XmlElement = "UiInteractable";

        [XmlIgnore]
        public ScenarioControlUiID TargetControlUiID;

        [XmlAttribute("targetUIIndex")]
        public int TargetControlUiIndex = -1;

        public override string ElementName { get { return XmlElement; } }

        [Obsolete("only this is used for xml-serialize.")]
        [XmlAttribute("targetUI")]
        public string SetTargetControlUiID
        {
            get { return TargetControlUiID.ToString(); }
            set
            {
                // Numeric strings that match no ID still parse and are only logged.
                TargetControlUiID = (ScenarioControlUiID)Enum.Parse(TargetControlUiID.GetType(), value);
                if(!Enum.IsDefined(TargetControlUiID.GetType(), TargetControlUiID))
                {
                    Debug.LogError("targetUI( " + value + ") is not a valid value for " + TargetControlUiID.GetType());
                }
            }
        }

        public override void Restrict(ScenarioActController controller)
        {
            var controlUi = controller.GetControlUI(this.TargetControlUiID, this.TargetControlUiIndex);
            if (controlUi != null)
            {
                controlUi.NotifyScenarioRestrictionInteractable(false);
            }
        }

        public override void Restore(ScenarioActController controller)
        {
            var controlUi = controller.GetControlUI(this.TargetControlUiID, this.TargetControlUiIndex);
            if (controlUi != null)
            {
                controlUi.NotifyScenarioRestrictionInteractable(true);
            }
        }
    }
}
