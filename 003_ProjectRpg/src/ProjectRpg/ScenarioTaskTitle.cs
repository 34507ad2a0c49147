/*
 * Plays a title text from a Title XML element through the scenario title UI and completes when the
 * UI reports the end. Initialize caches the title UI. Activate looks up the localized text by
 * string ID in GameData and starts playback with OnEventFinished as the callback. The step stays
 * active until that callback fires.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - Title

    [System.Serializable]
    [XmlRoot(ScenarioTaskTitle.XmlElement)]
    public class ScenarioTaskTitle : ScenarioTask
    {
        public const string XmlElement = "Title";

        /// <summary>
        /// Set only through SetTextStringID and resolved to text on Activate.
        /// </summary>
        [XmlIgnore]
        private StringID        m_textStringID;
        /// <summary>
        /// Zero or negative, including a missing attribute that leaves the default 0, plays for 3
        /// seconds. For example, duration="2" plays for 2 and duration="-1" plays for 3.0.
        /// </summary>
        [XmlAttribute("duration")]
        public float            Duration;

        private ScenarioTitleUI m_titleUI = null;



        //!< ctor
        public ScenarioTaskTitle()
        {

        }


        //!< ElementName
        public override string ElementName
        {
            get { return XmlElement; }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("stringID")]
        public string SetTextStringID
        {
            get { return this.m_textStringID.ToString(); }

            set
            {
                // An unknown name throws from Enum.Parse; an undefined numeric value is only
                // logged.
                this.m_textStringID = (StringID)System.Enum.Parse(this.m_textStringID.GetType(), value);

                if (!System.Enum.IsDefined(this.m_textStringID.GetType(), this.m_textStringID))
                {
                    Debug.LogError("StringID( " + value + ") is not a valid value for " + this.m_textStringID.GetType());
                }
            }
        }


        //!< ToString
        public override string ToString()
        {
            return string.Format("<{0} : {1} : {2}>", ElementName, this.m_textStringID, this.Duration);
        }


        //!< Reset
        public override void Reset()
        {
            base.Reset();

            this.m_titleUI = null;
        }


        //!< Initialize
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            // Activate calls Play on this reference unchecked, so Initialize must run first.
            this.m_titleUI = controller.GetScenarioTitleUI();
        }


        //!< Activate
        public override void Activate()
        {
            base.Activate();

            if (this.Duration > 0f)
            {
                this.m_titleUI.Play(Singleton<GameData>.Instance.GetString(this.m_textStringID),
                                    OnEventFinished,
                                    this.Duration);
            }
            else
            {
                // Falls back to a fixed 3 seconds when the duration is not positive.
                this.m_titleUI.Play(Singleton<GameData>.Instance.GetString(this.m_textStringID),
                                    OnEventFinished,
                                    3.0f);
            }
        }



        //!< OnEventFinished
        private void OnEventFinished()
        {
            // The title UI's callback is what ends this step.
            Complete();
        }
    }
}
