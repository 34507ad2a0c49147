/*
 * Shows one message from a MessageBox XML element in the scenario message box UI, with an optional
 * portrait. The string ID and alignment are private and are set only through their XML string
 * properties. Initialize caches the message box UI, and Activate uses it to set the text and, for
 * bottom alignments, the portrait. Without IsWaitClick the step completes at once and the message
 * stays shown; with it, a click completes the step and clears the UI first.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - MessageBox

    [System.Serializable]
    [XmlRoot(ScenarioTaskMessageBox.XmlElement)]
    public class ScenarioTaskMessageBox : ScenarioTask
    {
        public const string XmlElement = "MessageBox";

        /// <summary>
        /// Reached only through SetMessageStringID, and Activate passes it to the UI.
        /// </summary>
        [XmlIgnore]
        private StringID                    m_messageStringID;
        [XmlIgnore]
        private ScenarioMessageBoxUI.MessageAlign   m_messageAlign;
        /// <summary>
        /// Used only when the alignment counts as bottom; null or empty means no portrait.
        /// </summary>
        [XmlAttribute("portrait")]
        public string                               PortraitName;
        [XmlAttribute("isWaitClick")]
        public bool                         IsWaitClick = false;
        
        private ScenarioMessageBoxUI        m_messageBoxUI = null;



        //!< ctor
        public ScenarioTaskMessageBox()
        {

        }
        

        //!< ElementName
        public override string ElementName
        {
            get { return XmlElement; }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("stringID")]
        public string SetMessageStringID
        {
            get { return this.m_messageStringID.ToString(); }

            set
            {
                // Enum.Parse throws for an unknown name, while an undefined numeric value gets
                // through and is only logged.
                this.m_messageStringID = (StringID)System.Enum.Parse(this.m_messageStringID.GetType(), value);

                if (!System.Enum.IsDefined(this.m_messageStringID.GetType(), this.m_messageStringID))
                {
                    Debug.LogError("StringID( " + value + ") is not a valid value for " + this.m_messageStringID.GetType());
                }
            }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("messageAlign")]
        public string SetMessageAlign
        {
            get { return this.m_messageAlign.ToString(); }

            set
            {
                this.m_messageAlign = (ScenarioMessageBoxUI.MessageAlign)System.Enum.Parse(this.m_messageAlign.GetType(), value);

                if (!System.Enum.IsDefined(this.m_messageAlign.GetType(), this.m_messageAlign))
                {
                    Debug.LogError("MessageAlign( " + value + ") is not a valid value for " + this.m_messageAlign.GetType());
                }
            }
        }
        

        //!< ToString
        public override string ToString()
        {
            return string.Format("<{0} : {1} : {2} : {3} : {4}>", ElementName,
                                                              this.m_messageStringID,
                                                              this.m_messageAlign,
                                                              this.PortraitName,
                                                              this.IsWaitClick);
        }


        //!< Reset
        public override void Reset()
        {
            base.Reset();

            this.m_messageBoxUI = null;
        }


        //!< Initialize
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            // Activate and Complete use this reference unchecked, so Initialize must run first.
            this.m_messageBoxUI = controller.GetScenarioMessageBoxUI();
        }


        //!< Activate
        public override void Activate()
        {
            base.Activate();

            // The text is set before the portrait, and the portrait's side comes from the same
            // alignment.
            this.m_messageBoxUI.SetMessage(this.m_messageStringID, this.m_messageAlign);

            //--- portrait ---
            if (this.m_messageBoxUI.IsAlignBottom(this.m_messageAlign) && 
                !string.IsNullOrEmpty(this.PortraitName))
            {
                // GetPortraitAlign turns the message alignment into the portrait's side, so the
                // two stay matched.
                this.m_messageBoxUI.SetPortrait(this.PortraitName, this.m_messageBoxUI.GetPortraitAlign(this.m_messageAlign));
            }

            //--- complete ---
            if (!this.IsWaitClick)
            {
                // This call goes through the Complete override below, where IsWaitClick is false,
                // so the UI is not reset and the message stays.
                Complete();
            }
        }


        //!< Complete
        public override void Complete()
        {
            // Runs before base.Complete so a following step's UI is not cleared; a box that
            // does not wait for a click stays shown.
            if (this.IsWaitClick)
            {
                this.m_messageBoxUI.ResetUI();
            }

            base.Complete();
        }



        //!< OnEventClick
        public override void OnEventClick()
        {
            // A click ends a waiting message, and the override clears the box.
            Complete();
        }
    }
}
