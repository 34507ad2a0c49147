/*
 * Runs one scenario step, read from a LineBox XML element, that either clears the scenario's
 * line-box overlay or adds one box to it. XML attributes fill the public fields, and the enum and
 * rectangle values pass through string properties that parse and check them. Initialize caches the
 * act controller and its line-box group UI, so it must run before Activate. Activate runs the
 * command and, unless IsWaitClick is set, completes the step at once; otherwise the next
 * OnEventClick completes it. Reset drops both cached references.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - LineBox

    [System.Serializable]
    [XmlRoot(ScenarioTaskLineBox.XmlElement)]
    public class ScenarioTaskLineBox : ScenarioTask
    {
        public const string XmlElement = "LineBox";

        /// <summary>
        /// Chooses what Activate does: Clear empties the group UI's box list, and AddBox adds one
        /// box whose target AddLineBox picks.
        /// </summary>
        public enum CommandID
        {
            Clear,
            AddBox,
        }

        /// <summary>
        /// The serializer skips the enum and Rect fields, so they are read and written through the
        /// string Set* properties below under the XML attribute names.
        /// </summary>
        [XmlIgnore]
        public CommandID Command;
        [XmlIgnore]
        public ScenarioLineBoxUI.LineType   LineType;
        [XmlIgnore]
        public Rect                         BoxRect;
        [XmlIgnore]
        public ScenarioControlUiID          TargetControlUiID;
        /// <summary>
        /// Passed to the controller together with TargetControlUiID, and read only when that ID is
        /// not None.
        /// </summary>
        [XmlAttribute("targetUIIndex")]
        public int                          TargetControlUiIndex;
        [XmlIgnore]
        public BuildingID                   TargetBuildingID;
        /// <summary>
        /// Any negative value means no battle object target; a battle object is looked up only when
        /// this is zero or more and no UI or building target is set.
        /// </summary>
        [XmlAttribute("targetBattleObjIndex")]
        public int                          TargetBattleObjIndex = -1;
        [XmlAttribute("isEnemyBattleObj")]
        public bool                         IsEnemyBattleObj = false;
        /// <summary>
        /// When false, Activate completes the step right after drawing. When true, the step stays
        /// active until OnEventClick.
        /// </summary>
        [XmlAttribute("isWaitClick")]
        public bool                         IsWaitClick = false;

        /// <summary>
        /// Initialize fills both references and Reset clears them; Activate and AddLineBox use them
        /// without null checks.
        /// </summary>
        private ScenarioActController       m_actController = null;
        private ScenarioLineBoxGroupUI      m_lineBoxGroupUI = null;



        //!< ctor
        public ScenarioTaskLineBox()
        {

        }


        //!< ElementName
        public override string ElementName
        {
            get { return XmlElement; }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("command")]
        public string SetCommand
        {
            get { return this.Command.ToString(); }

            set
            {
                // Enum.Parse throws for a name that CommandID lacks, but a numeric string parses
                // even when no member has that value; IsDefined catches that case and logs it
                // without rejecting it.
                this.Command = (CommandID)System.Enum.Parse(this.Command.GetType(), value);

                if (!System.Enum.IsDefined(this.Command.GetType(), this.Command))
                {
                    Debug.LogError("Command( " + value + ") is not a valid value for " + this.Command.GetType());
                }
            }
        }

        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("lineType")]
        public string SetLineType
        {
            get{ return this.LineType.ToString(); }

            set
            {
                this.LineType = (ScenarioLineBoxUI.LineType)System.Enum.Parse(this.LineType.GetType(), value);

                if (!System.Enum.IsDefined(this.LineType.GetType(), this.LineType))
                {
                    Debug.LogError("LineType( " + value + ") is not a valid value for " + this.LineType.GetType());
                }
            }
        }

        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("rect")]
        public string SetBoxRect
        {
            get { return this.BoxRect.ToString(); }

            set
            {
                // An empty or missing attribute zeroes the rectangle and logs an error instead of
                // throwing.
                if (string.IsNullOrEmpty(value))
                {
                    this.BoxRect.Set(0f, 0f, 0f, 0f);
                    Debug.LogError("highlightRect invalid format : empty.");
                    return;
                }

                // Exactly four numbers are accepted, and Rect.Set applies them as x, y, width,
                // height; for example 10, 20, 100, 50 gives a box at (10, 20) that is 100 wide and
                // 50 high. BoxRect is a field, so Set changes the stored struct in place.
                float[]     rectValues = StringUtil.StringToFloats(value);

                if (rectValues.Length == 4)
                {
                    this.BoxRect.Set(rectValues[0], rectValues[1],
                                     rectValues[2], rectValues[3]);
                }
                else
                {
                    // With any other count of numbers, BoxRect keeps its earlier value and only an
                    // error is logged.
                    Debug.LogError("BoxRect invalid format : " + value);
                }
            }
        }

        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("targetUI")]
        public string SetTargetControlUiID
        {
            get { return this.TargetControlUiID.ToString(); }

            set
            {
                this.TargetControlUiID = (ScenarioControlUiID)System.Enum.Parse(this.TargetControlUiID.GetType(), value);

                if (!System.Enum.IsDefined(this.TargetControlUiID.GetType(), this.TargetControlUiID))
                {
                    Debug.LogError("targetUI( " + value + ") is not a valid value for " + this.TargetControlUiID.GetType());
                }
            }
        }

        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("targetBuilding")]
        public string SetTargetBuildingID
        {
            get { return this.TargetBuildingID.ToString(); }

            set
            {
                this.TargetBuildingID = (BuildingID)System.Enum.Parse(this.TargetBuildingID.GetType(), value);

                if (!System.Enum.IsDefined(this.TargetBuildingID.GetType(), this.TargetBuildingID))
                {
                    Debug.LogError("targetBuilding( " + value + ") is not a valid value for " + this.TargetBuildingID.GetType());
                }
            }
        }



        //!< ToString
        public override string ToString()
        {
            return string.Format("<{0} : {1} : {2} : {3}>", ElementName, this.Command, this.LineType, this.BoxRect);
        }


        //!< Reset
        public override void Reset()
        {
            base.Reset();

            this.m_actController = null;
            this.m_lineBoxGroupUI = null;
        }


        //!< Initialize
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            // Activate has no other source for these references, so Initialize must come first.
            this.m_actController = controller;
            this.m_lineBoxGroupUI = controller.GetScenarioLineBoxGroupUI();
        }


        //!< Activate
        public override void Activate()
        {
            base.Activate();

            //--- mode ---
            switch (this.Command)
            {
            case CommandID.Clear:
                this.m_lineBoxGroupUI.ClearBoxList();
                break;

            case CommandID.AddBox:
                AddLineBox();
                break;
            }

            //--- complete ---
            if (!this.IsWaitClick)
            {
                Complete();
            }
        }


        //!< OnEventClick
        public override void OnEventClick()
        {
            // Completes on any click without checking IsWaitClick.
            Complete();
        }



        //!< AddLineBox
        private void AddLineBox()
        {
            //--- control ui ---
            if (this.TargetControlUiID != ScenarioControlUiID.None)
            {
                // Targets are tried in a fixed order: control UI, then building, then battle
                // object, then the plain BoxRect. The first target that is set wins even when its
                // lookup fails. For example, with TargetControlUiID set and the lookup returning
                // null, an error is logged and no box is added; the building and the rectangle are
                // never tried.
                ScenarioControlUI   controlUI = this.m_actController.GetControlUI(this.TargetControlUiID, this.TargetControlUiIndex);

                if (controlUI != null)
                {
                    this.m_lineBoxGroupUI.AddUiBox(controlUI, this.LineType);
                }
                else
                {
                    DalnoTix.LogError("failed TouchGuide : not found target ui : " + this.TargetControlUiID, true);
                }

                // Returning here keeps a control-UI target from also adding a building, battle
                // object or rectangle box.
                return;
            }

            //--- building ---
            if (this.TargetBuildingID != BuildingID.None)
            {
                // Reached only when no control UI is targeted; the building's box replaces the
                // rectangle.
                VillageObjectComponent  building = this.m_actController.GetVillageObject(this.TargetBuildingID);

                if (building != null)
                {
                    this.m_lineBoxGroupUI.AddVillageObjectBox(building, this.LineType);
                }
                else
                {
                    DalnoTix.LogError("failed TouchGuide : not found target building : " + this.TargetBuildingID, true);
                }

                return;
            }

            //--- battle object ---
            if (this.TargetBattleObjIndex >= 0)
            {
                // The enemy flag and the index together pick the object. When this branch is
                // skipped too, the box is drawn from BoxRect.
                BattleObjectComponent   obj = this.m_actController.GetBattleObject(this.IsEnemyBattleObj, this.TargetBattleObjIndex);

                if (obj != null)
                {
                    this.m_lineBoxGroupUI.AddBattleObjectBox(obj, this.LineType);
                }
                else
                {
                    DalnoTix.LogError("failed TouchGuide : not found battle object : Index(" + this.TargetBattleObjIndex +
                                                                           "), IsEnemy(" + this.IsEnemyBattleObj +
                                                                           ")", true);
                }

                return;
            }

            //--- normal rect ---
            this.m_lineBoxGroupUI.AddBox(this.BoxRect, this.LineType);
        }
    }
}
