/*
 * Runs one scenario as an ordered sequence of phases read from an XML text asset, and holds
 * restrictions on the game for as long as it runs. The constructor reads two flags from the root
 * element, the Restriction children and the Phase children. A controller then calls Initialize,
 * Activate and Update once per frame. Activate applies every restriction and starts the first
 * phase, and Update moves from phase to phase until the last one finishes, when all restrictions
 * are restored. Control UIs that appear or vanish during the act get the UI restrictions aimed at
 * their ID reapplied or restored, and the current phase is told as well.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>[Project.RPG] Scenario Act</summary>
    public class ScenarioAct
    {
        private const string XmlAttributeDelayBattleResultUI = "isDelayBattleResultUI";
        private const string XmlAttributeFailureWhenDefeated = "failureWhenDefeated";

        /// <summary>
        /// The declared order matters: OnEnabledControlUI and OnDisabledControlUI test with &lt;=
        /// Initialized and &gt;= Complete. So only NeedNewPhase, PhaseWork and WaitSkip count as
        /// running, and inserting or reordering members changes that test.
        /// </summary>
        public enum ActState
        {
            None,
            Initialized,
            NeedNewPhase,
            PhaseWork,
            WaitSkip,
            Complete,
        }

        public bool IsComplete { get { return m_state == ActState.Complete; } }
        /// <summary>
        /// m_nextPhaseIndex counts phases already started, so this turns true when the last phase
        /// is activated, not when it finishes. With 3 phases it is true from the moment the third
        /// one starts (index 3). With no phases it is true from the start.
        /// </summary>
        public bool IsActivatedAllPhase { get { return m_nextPhaseIndex >= m_phaseList.Count; } }
        public bool IsDelayBattleResultUI { get { return m_isDelayBattleResultUI; } }
        public bool IsFailureWhenDefeated { get { return m_isFailureWhenDefeated; } }

        private bool m_isDelayBattleResultUI = false;
        private bool m_isFailureWhenDefeated = false;
        private ScenarioActController m_actController;
        private ScenarioPhase m_currentPhase;
        private ActState m_state;
        private int m_nextPhaseIndex;
        private readonly List<ScenarioRestriction> m_restrictionList = new List<ScenarioRestriction>();
        private readonly List<ScenarioPhase> m_phaseList = new List<ScenarioPhase>();

        public ScenarioAct(TextAsset xmlTextAsset)
        {
            // If the asset is null, loading logs and returns early, leaving no phases or
            // restrictions, so the act completes the moment it is activated. Parse errors from
            // LoadXml or bool.Parse are not caught here and leave the constructor.
            LoadScenarioActData(xmlTextAsset);
        }

        /// <summary>
        /// Puts the act back in None and drops the controller and current phase, so the same
        /// instance can be initialized and played again. Every phase is reset too.
        /// </summary>
        public void Reset()
        {
            m_state = ActState.None;
            m_nextPhaseIndex = 0;
            m_currentPhase = null;
            m_actController = null;

            for (int i = 0; i < m_phaseList.Count; i++)
            {
                m_phaseList[i].Reset();
            }
        }

        /// <summary>
        /// Must run before Activate. It hands the controller to every phase and stores it, because
        /// restrictions are applied and restored with m_actController.
        /// </summary>
        public void Initialize(ScenarioActController controller)
        {
            m_actController = controller;

            for (int i = 0; i < m_phaseList.Count; i++)
            {
                m_phaseList[i].Initialize(controller);
            }

            m_state = ActState.Initialized;
            m_nextPhaseIndex = 0;
            m_currentPhase = null;
        }

        public void Activate()
        {
            // The state is set first because UpdateNeedNewPhase then overwrites it with PhaseWork,
            // or with Complete when there is no phase.
            m_state = ActState.NeedNewPhase;

            // Restrictions go on before the first phase starts, so that phase already runs under
            // them.
            SetRestrict(true);

            UpdateNeedNewPhase();
        }

        public void Update(float deltaT)
        {
            switch (m_state)
            {
                case ActState.NeedNewPhase:
                    UpdateNeedNewPhase();
                    break;

                // Example with 3 phases: Activate started phase 0 (next index 1). When it
                // completes, 1 < 3, so the state drops to NeedNewPhase. The next two rounds start
                // phases 1 and 2, and when phase 2 completes the index is 3 and the act completes.
                case ActState.PhaseWork:
                    m_currentPhase.Update(deltaT);
                    if (m_currentPhase.IsComplete)
                    {
                        if (IsActivatedAllPhase)
                        {
                            Complete();
                        }
                        else
                        {
                            // The next phase is not started here but on the following Update call,
                            // so there is always one call between one phase ending and the next
                            // starting.
                            m_state = ActState.NeedNewPhase;
                        }
                    }
                    break;

                // While waiting for a skip, neither the phase nor the act advances, and IsComplete
                // stays false.
                case ActState.WaitSkip:
                    break;

                case ActState.Complete:
                    break;
            }
        }

        /// <summary>
        /// A skip is accepted only while phases are being run. It moves to WaitSkip, so Update
        /// stops driving the current phase, and queues an end-scenario request marked as a tutorial
        /// skip. Before Activate, after completion or during an earlier skip, it logs and returns
        /// false.
        /// </summary>
        public bool ReqBasicTutorialSkip()
        {
            if (m_state != ActState.NeedNewPhase && m_state != ActState.PhaseWork)
            {
                DalnoTix.LogError("failed scenario act skip : invalid state (" + m_state + ")");
                return false;
            }
            
            m_state = ActState.WaitSkip;

            Singleton<GameRequest>.Instance.EnqueueRequest<Protocol.PkReqEndscenario>(
                Singleton<GameRequest>.Instance.EndScenario, new Protocol.PkReqEndscenario() { IsTutorialSkip = true });
            return true;
        }

        /// <summary>
        /// Clicks are ignored between acts and after completion, because Complete clears
        /// m_currentPhase.
        /// </summary>
        public void OnEventClickTouchGuide()
        {
            if (m_currentPhase == null)
            {
                return;
            }

            m_currentPhase.OnEventClickTouchGuide();
        }

        /// <summary>
        /// A control UI enabled while the act runs gets the interactable restrictions targeting its
        /// ID applied, so a UI created mid-act is restricted like the ones that existed at
        /// Activate.
        /// </summary>
        public void OnEnabledControlUI(ScenarioControlUI controlUI)
        {
            if (m_state <= ActState.Initialized || m_state >= ActState.Complete)
            {
                return;
            }

            SetRestrict(controlUI, true);

            if (m_currentPhase != null)
            {
                m_currentPhase.OnEnabledControlUI(controlUI);
            }
        }

        /// <summary>
        /// The mirror of OnEnabledControlUI: the UI's targeted restrictions are restored before it
        /// goes away, then the current phase is told.
        /// </summary>
        public void OnDisabledControlUI(ScenarioControlUI controlUI)
        {
            if (m_state <= ActState.Initialized || m_state >= ActState.Complete)
            {
                return;
            }

            SetRestrict(controlUI, false);

            if (m_currentPhase != null)
            {
                m_currentPhase.OnDisabledControlUI(controlUI);
            }
        }

        /// <summary>
        /// Phases are taken in document order and the index is advanced as the phase is taken.
        /// Activate is called on the phase before the state becomes PhaseWork.
        /// </summary>
        private void UpdateNeedNewPhase()
        {
            if (IsActivatedAllPhase == false)
            {
                m_currentPhase = m_phaseList[m_nextPhaseIndex++];
                m_currentPhase.Activate();
            }
            else
            {
                DalnoTix.Log("failed activate new task : already activated all task");
            }

            // Reached with no current phase only when no phase was ever started, for example an
            // act whose XML had no Phase elements. In that case the act completes at once.
            if (m_currentPhase == null)
            {
                Complete();
            }
            else
            {
                m_state = ActState.PhaseWork;
            }
        }

        /// <summary>
        /// Clearing the phase stops touch-guide clicks and control-UI events from reaching it.
        /// Restrictions are restored with the same controller they were applied with.
        /// </summary>
        private void Complete()
        {
            m_currentPhase = null;
            m_state = ActState.Complete;
            SetRestrict(false);
        }

        private void SetRestrict(bool isRestrict)
        {
            foreach (ScenarioRestriction restriction in m_restrictionList)
            {
                if (isRestrict)
                {
                    restriction.Restrict(m_actController);
                }
                else
                {
                    restriction.Restore(m_actController);
                }
            }
        }

        /// <summary>
        /// Only entries of type ScenarioRestrictionUiInteractable whose TargetControlUiID equals
        /// controlUI.ID are touched. For example, with one restriction targeting this UI's ID and
        /// one general restriction, only the first is applied or restored.
        /// </summary>
        private void SetRestrict(ScenarioControlUI controlUI, bool isRestrict)
        {
            for (int j = 0; j < m_restrictionList.Count; j++)
            {
                ScenarioRestrictionUiInteractable restriction = m_restrictionList[j] as ScenarioRestrictionUiInteractable;
                if (restriction != null && restriction.TargetControlUiID == controlUI.ID)
                {
                    if (isRestrict)
                    {
                        restriction.Restrict(m_actController);
                    }
                    else
                    {
                        restriction.Restore(m_actController);
                    }
                }
            }
        }

        private void LoadScenarioActData(TextAsset xmlTextAsset)
        {
            if (xmlTextAsset == null || xmlTextAsset.text == null)
            {
                DalnoTix.LogError("failed load scenario act data : asset is null.");
                return;
            }

            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, the parser fetches no external DTDs or entities while loading the
            // text.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xmlTextAsset.text);

            string delayBattleResultAttribute = xmlDocument.DocumentElement.GetAttribute(XmlAttributeDelayBattleResultUI);
            // A missing attribute makes GetAttribute return an empty string, which gives false.
            // "true" or "false" in any letter case parse normally, and any other text makes
            // bool.Parse throw a FormatException that leaves the constructor. The same rule holds
            // for failureWhenDefeated below.
            m_isDelayBattleResultUI = (string.IsNullOrEmpty(delayBattleResultAttribute) == false) ? bool.Parse(delayBattleResultAttribute) : false;

            string failureWhenDefeated = xmlDocument.DocumentElement.GetAttribute(XmlAttributeFailureWhenDefeated);
            m_isFailureWhenDefeated = (string.IsNullOrEmpty(failureWhenDefeated) == false) ? bool.Parse(failureWhenDefeated) : false;

            // Children are read in document order, so the order of Phase elements in the XML is
            // the play order. Several Restriction elements all add to the same list.
            foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Restriction":
                        LoadRestrictionDatas(node);
                        break;
                    case "Phase":
                        LoadPhaseData(node);
                        break;
                    case "#comment":                    // TextAsset 에 주석입력되었을 때 무시하기 위함
                        break;

                    default:
                        DalnoTix.LogError("LoadScenario Act : unknown NodeName(" + node.Name + "), NodeType(" + node.NodeType + ")");
                        break;
                }
            }
        }

        /// <summary>
        /// Each child of a Restriction element is its own restriction, and its element name chooses
        /// the serializer type. Children for which no serializer comes back are skipped.
        /// </summary>
        private void LoadRestrictionDatas(XmlNode xmlNodeData)
        {
            foreach (XmlNode node in xmlNodeData.ChildNodes)
            {
                var serializer = ScenarioRestriction.CreateXmlSerializer(node.Name);
                if (serializer == null)
                {
                    continue;
                }

                // The serializer needs a reader on a standalone element, so the child's OuterXml
                // is read again through a fresh XmlReader. CanDeserialize then checks that its
                // root element matches the serializer's type.
                System.IO.TextReader reader = new System.IO.StringReader(node.OuterXml);
                XmlReader xmlReader = XmlReader.Create(reader);
                if (serializer.CanDeserialize(xmlReader))
                {
                    ScenarioRestriction restriction = serializer.Deserialize(xmlReader) as ScenarioRestriction;
                    if (restriction == null)
                    {
                        DalnoTix.LogError("xml deserialize failed : " + node.Name);
                        continue;
                    }

                    m_restrictionList.Add(restriction);
                }
                else
                {
                    DalnoTix.LogError("The Xml [" + node.Name + "] can not deserialize.");
                }
            }
        }

        private void LoadPhaseData(XmlNode xmlNodeData)
        {
            if (xmlNodeData == null)
            {
                DalnoTix.LogError("failed scenario phase data : data is null.");
                return;
            }

            // The phase parses its own node. Its position in m_phaseList is its play order.
            var scenarioPhase = new ScenarioPhase(xmlNodeData);
            m_phaseList.Add(scenarioPhase);
        }
    }
}
