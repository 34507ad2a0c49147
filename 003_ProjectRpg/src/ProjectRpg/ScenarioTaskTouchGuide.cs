/*
 * Sets up the scenario touch guide overlay for one step. It can deactivate the overlay, make it
 * translucent or transparent, or highlight a control UI, a building or a battle object that the
 * act controller looks up. Initialize caches the controller and the touch guide UI. Activate calls
 * Setup, and Update calls Setup again each frame until it succeeds, because a highlight target may
 * not exist yet. Clicks are ignored until setup succeeds. The step completes after a successful
 * setup when IsWaitClick is false, on a later click when it is true, or right after a failed setup
 * when IsAvoidable is set.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace ProjectRpg
{
    /////////////////////////////////////////////////
    // ScenarioTask - TouchGuide

    [System.Serializable]
    [XmlRoot(ScenarioTaskTouchGuide.XmlElement)]
    public class ScenarioTaskTouchGuide : ScenarioTask
    {
        public const string XmlElement = "TouchGuide";

        [XmlIgnore]
        public ScenarioTouchGuideUI.Mode                    Mode;
        [XmlIgnore]
        public ScenarioTouchGuideUI.HighlightType           HighlightType;
        [XmlAttribute("showFinger")]
        public bool                                         IsShowFinger = false;
        /// <summary>
        /// None here, None for the building and a negative battle index each mean no target.
        /// Highlight mode uses the first one set, in the order control UI, building, battle object.
        /// </summary>
        [XmlIgnore]
        public ScenarioControlUiID                          TargetControlUiID = ScenarioControlUiID.None;
        /// <summary>
        /// Defaults to -1 and goes unchanged to GetControlUI together with the UI ID.
        /// </summary>
        [XmlAttribute("targetUIIndex")]
        public int                                          TargetControlUiIndex = -1;
        [XmlIgnore]
        public BuildingID                                   TargetBuildingID = BuildingID.None;
        [XmlAttribute("targetBattleObjIndex")]
        public int                                          TargetBattleObjIndex = -1;
        [XmlAttribute("isEnemyBattleObj")]
        public bool                                         IsEnemyBattleObj = false;
        [XmlAttribute("isWaitClick")]
        public bool                                         IsWaitClick = false;
        /// <summary>
        /// Passed to every UI setter except Deactivate.
        /// </summary>
        [XmlAttribute("clickDelayTime")]
        public float                                        ClickDelayTime = 0f;
        /// <summary>
        /// Used only in Highlight mode, where it goes to the highlight setters.
        /// </summary>
        [XmlAttribute("isTransparent")]
        public bool                                         IsTransparent = false;
        /// <summary>
        /// When set, a failed setup completes the step instead of retrying on the next Update.
        /// </summary>
        [XmlAttribute("isAvoidable")]
        public bool                                         IsAvoidable = false;

        private ScenarioActController                       m_actController = null;
        private ScenarioTouchGuideUI                        m_touchGuideUI = null;
        /// <summary>
        /// Stays false until Setup succeeds; while false, Update retries Setup and OnEventClick
        /// does nothing.
        /// </summary>
        private bool                                        m_isCompletedSetUp = false;



        //!< ctor
        public ScenarioTaskTouchGuide()
        {

        }


        //!< ElementName
        public override string ElementName
        {
            get { return XmlElement; }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("mode")]
        public string SetMode
        {
            get { return this.Mode.ToString(); }

            set
            {
                // An unknown name throws from Enum.Parse; an undefined numeric mode is logged, and
                // Setup then falls to its default branch.
                this.Mode = (ScenarioTouchGuideUI.Mode)System.Enum.Parse(this.Mode.GetType(), value);

                if (!System.Enum.IsDefined(this.Mode.GetType(), this.Mode))
                {
                    Debug.LogError("Mode( " + value + ") is not a valid value for " + this.Mode.GetType());
                }
            }
        }


        [System.ObsoleteAttribute("only this is used for xml-serialize.")]
        [XmlAttribute("highlightType")]
        public string SetHighlightType
        {
            get { return this.HighlightType.ToString(); }

            set
            {
                this.HighlightType = (ScenarioTouchGuideUI.HighlightType)System.Enum.Parse(this.HighlightType.GetType(), value);

                if (!System.Enum.IsDefined(this.HighlightType.GetType(), this.HighlightType))
                {
                    Debug.LogError("HighlightType( " + value + ") is not a valid value for " + this.HighlightType.GetType());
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
            // Target details appear only in Highlight mode with a target set; every other case
            // uses the short form at the end.
            if (this.Mode == ScenarioTouchGuideUI.Mode.Highlight)
            {
                //--- touch control ui ---
                if (this.TargetControlUiID != ScenarioControlUiID.None)
                {
                    return string.Format("<{0} : {1} : TargetUI({2}) : HighlightType({3}) : IsShowFinger({4}) : IsWaitClick({5}) : ClickDelayTime({6})>", 
                                         ElementName, this.Mode, this.TargetControlUiID, this.HighlightType, 
                                         this.IsShowFinger, this.IsWaitClick, this.ClickDelayTime);
                }

                //--- touch building ---
                if (this.TargetBuildingID != BuildingID.None)
                {
                    return string.Format("<{0} : {1} : TargetBuilding({2}) : HighlightType({3}) : IsShowFinger({4}) : IsWaitClick({5}) : ClickDelayTime({6})>", 
                                         ElementName, this.Mode, this.TargetBuildingID, this.HighlightType, 
                                         this.IsShowFinger, this.IsWaitClick, this.ClickDelayTime);
                }

                //--- battle object ---
                if (this.TargetBattleObjIndex >= 0)
                {
                    return string.Format("<{0} : {1} : TargetBattleObj({2}, {3}) : HighlightType({4}) : IsShowFinger({5}) : IsWaitClick({6}) : ClickDelayTime({7})>", 
                                         ElementName,
                                         this.Mode,
                                         this.TargetBattleObjIndex,
                                         this.IsEnemyBattleObj,
                                         this.HighlightType, 
                                         this.IsShowFinger, 
                                         this.IsWaitClick, 
                                         this.ClickDelayTime);
                }
            }
            
            return string.Format("<{0} : {1} : IsWaitClick({2}) : ClickDelayTime({3})>", 
                                 ElementName,
                                 this.Mode,
                                 this.IsWaitClick,
                                 this.ClickDelayTime);
        }
        
        
        //!< Reset
        public override void Reset()
        {
            base.Reset();

            this.m_actController    = null;
            this.m_touchGuideUI     = null;
        }


        //!< Initialize
        public override void Initialize(ScenarioActController controller)
        {
            base.Initialize(controller);

            this.m_actController    = controller;
            this.m_touchGuideUI     = controller.GetScenarioTouchGuideUI();
            // Starts unset so that Update and clicks do nothing useful before Activate runs Setup.
            this.m_isCompletedSetUp = false;
        }


        //!< Activate
        public override void Activate()
        {
            base.Activate();

            // Cleared again so that a reused step retries setup instead of accepting clicks from
            // an earlier run.
            this.m_isCompletedSetUp = false;
            Setup();
        }



        //!< Update
        public override void Update(float deltaT)
        {
            base.Update(deltaT);

            // Retries each frame, for example until a building or control UI that was missing at
            // Activate is registered.
            if (this.m_isCompletedSetUp == false)
            {
                Setup();
            }
        }


        //!< OnEventClick
        public override void OnEventClick()
        {
            // A click before setup succeeds must not complete the step, since nothing is
            // highlighted yet.
            if (this.m_isCompletedSetUp == false)
            {
                return;
            }

            Complete();
        }



        //!< Setup
        private void Setup()
        {
            // Only Highlight can fail; the other modes always count as set up.
            bool    isCompleteSetup = true;

            switch (this.Mode)
            {
            case ScenarioTouchGuideUI.Mode.Deactivate:
                this.m_touchGuideUI.SetDeactivate();
                break;

            case ScenarioTouchGuideUI.Mode.Translucent:
                this.m_touchGuideUI.SetTranslucentMode(this.ClickDelayTime);
                break;

            case ScenarioTouchGuideUI.Mode.Highlight:
                if (SetHighlightMode() == false)
                {
                    isCompleteSetup = false;
                }
                break;

            default:
                // Any mode not named above, including an undefined parsed value, falls back to
                // transparent mode.
                this.m_touchGuideUI.SetTransparentMode(this.ClickDelayTime);
                break;
            }

            if (isCompleteSetup == false)
            {
                // Logged on every failed attempt, so a target that stays missing logs once per
                // Update until it appears or the step is avoided.
                DalnoTix.LogWarning("TouchGuide Setup(" + isCompleteSetup +
                                            ") : Mode(" + this.Mode +
                                            "), TargetControlUiID(" + this.TargetControlUiID +
                                            "), IsWaitClick(" + this.IsWaitClick +
                                            ")", false);
            }

            if (isCompleteSetup && this.IsWaitClick == false)
            {
                // Complete is called before the flag is stored below; the flag is still set to
                // true afterwards.
                Complete();
            }

            this.m_isCompletedSetUp = isCompleteSetup;

            // A failed setup with IsAvoidable set ends the step at once instead of waiting, for
            // example a building target whose lookup returns null.
            if (this.m_isCompletedSetUp == false &&
                this.IsAvoidable)
            {
                Complete();
            }
        }


        //!< SetHighlightMode
        private bool SetHighlightMode()
        {
            //--- touch control ui ---
            if (this.TargetControlUiID != ScenarioControlUiID.None)
            {
                // The index goes with the ID; a null result makes Setup fail and retry.
                ScenarioControlUI   controlUI = this.m_actController.GetControlUI(this.TargetControlUiID, this.TargetControlUiIndex);

                if (controlUI != null)
                {
                    this.m_touchGuideUI.SetHighlightUI(this.HighlightType,
                                                       this.IsShowFinger,
                                                       this.IsTransparent,
                                                       controlUI,
                                                       this.ClickDelayTime);
                    return true;
                }

                // False leaves the step to retry on the next Update, unless IsAvoidable makes it
                // complete.
                return false;
            }

            //--- touch building ---
            if (this.TargetBuildingID != BuildingID.None)
            {
                // Tried only when no control UI is targeted.
                VillageObjectComponent  building = this.m_actController.GetVillageObject(this.TargetBuildingID);

                if (building != null)
                {
                    this.m_touchGuideUI.SetHighlightVillageObject(this.HighlightType,
                                                                  this.IsShowFinger,
                                                                  this.IsTransparent,
                                                                  building,
                                                                  this.ClickDelayTime);
                    return true;
                }

                return false;
            }

            //--- battle object ---
            if (this.TargetBattleObjIndex >= 0)
            {
                // Tried only when neither a control UI nor a building is targeted; the enemy flag
                // and the index together pick the object.
                BattleObjectComponent   battleObj = this.m_actController.GetBattleObject(this.IsEnemyBattleObj, this.TargetBattleObjIndex);

                if (battleObj != null)
                {
                    this.m_touchGuideUI.SetHighlightBattleObject(this.HighlightType,
                                                                 this.IsShowFinger,
                                                                 this.IsTransparent,
                                                                 battleObj,
                                                                 this.ClickDelayTime);
                    return true;
                }

                return false;
            }

            // Highlight mode with no target at all counts as success, so the step goes straight to
            // waiting for a click or completing.
            return true;
        }

    }
}
