/*
 * Runs one scenario phase, built from an XML node, as a state machine. The constructor fills four
 * lists from the node's child elements: restrictions, begin conditions, tasks and end conditions.
 * Update then moves the phase from waiting for begin conditions, to running the tasks one after
 * another, to waiting for end conditions, and finally to completion. Calls must come in the order
 * Reset (optional), Initialize with the act controller, Activate, then Update each frame. One
 * condition checker is shared: it holds the begin conditions first and the end conditions after.
 * Restrictions are applied in Activate and lifted in Complete, and control-UI events re-apply or
 * lift the matching ones while the phase runs.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

namespace ProjectRpg
{
	/// <summary>
	/// Scenario phase.
	/// </summary>
	public class ScenarioPhase
	{
		// PhaseState
		public enum PhaseState
		{
			/// <summary>
			/// The declaration order matters: OnEnabledControlUI and OnDisabledControlUI treat
			/// every value strictly between Initialized and Complete as running, so a new running
			/// state must be declared inside that span.
			/// </summary>
			None,
			Initialized,
			BeginCondition,
			NeedNewTask,
			TaskWork,
			EndCondition,
			Complete
		}

		// xml-Element-Name
		public const string ElementName = "Phase" ;

		// cached controller
		private ScenarioActController	m_actController = null;

		// cached current task
		private ScenarioTask			m_currentTask = null;

		// xml-bind-data
		private readonly List<ScenarioRestriction>	m_restrictionList = new List<ScenarioRestriction>() ;
		/// <summary>
		/// These lists are filled once by LoadScenarioPhaseData in XML document order and are not
		/// cleared by Reset, so the same phase can run again after Reset with the same data.
		/// </summary>
		private readonly List<ScenarioCondition>	m_beginConditionList = new List<ScenarioCondition>() ;
		private readonly List<ScenarioTask>			m_taskList = new List<ScenarioTask>() ;
		private readonly List<ScenarioCondition>	m_endConditionList = new List<ScenarioCondition>() ;

		// others
		private readonly ScenarioConditionChecker	m_conditionChecker = new ScenarioConditionChecker() ;
		/// <summary>
		/// Only Initialize leaves None; Update ignores None, Initialized and Complete.
		/// </summary>
		private PhaseState							m_state = PhaseState.None ;
		/// <summary>
		/// Index of the next task to take from m_taskList. With three tasks it reads 0, 1 and 2
		/// before each activation and 3 after the last one, which makes IsActivatedAllTask true.
		/// </summary>
		private int									m_nextTaxkIndex = 0 ;


		//----------------------------------------------------------------------
		///	[Constructor]
		//----------------------------------------------------------------------
		public ScenarioPhase(XmlNode xmlNodeData)
		{
			// load xml-bind-data
			LoadScenarioPhaseData(xmlNodeData) ;
		}


		//----------------------------------------------------------------------
		///	Is complete?
		//----------------------------------------------------------------------
		public bool IsComplete
		{ get { return m_state == PhaseState.Complete ; } }


		//----------------------------------------------------------------------
		///	Is activated all task?
		//----------------------------------------------------------------------
		public bool IsActivatedAllTask
		{ get { return m_nextTaxkIndex >= m_taskList.Count ; } }


		//----------------------------------------------------------------------
		///	Is condition state?
		//----------------------------------------------------------------------
		public bool IsConditionState
		{
			// True for BeginCondition, NeedNewTask, TaskWork and EndCondition, so it covers the
			// whole running span and not only the two condition-checking states.
			get
			{ return (m_state != PhaseState.None && m_state != PhaseState.Initialized && m_state != PhaseState.Complete) ; }
		}


		//----------------------------------------------------------------------
		/// Reset.
		//----------------------------------------------------------------------
		public void Reset()
		{
			// Back to None, so Update does nothing until Initialize and Activate run again; the
			// controller reference is dropped too.
			m_state = PhaseState.None ;
			m_nextTaxkIndex = 0 ;
			m_currentTask = null ;
			m_actController = null ;

			// Each task clears its own runtime state; the task objects themselves are kept for
			// reuse.
			foreach(ScenarioTask task in m_taskList)
				task.Reset() ;

			// Stale begin or end conditions would otherwise still be held by the checker on the
			// next run.
			m_conditionChecker.ClearConditions() ;
		}


		//----------------------------------------------------------------------
		///	Initialize.
		//----------------------------------------------------------------------
		public void Initialize(ScenarioActController controller)
		{
			m_actController = controller ;
			// The checker gets the controller before any condition list is set up in Activate.
			m_conditionChecker.Initialize(controller) ;

			foreach(ScenarioTask task in m_taskList)
				task.Initialize(controller);

			// Update still idles in this state; Activate must follow before anything is checked.
			m_state = PhaseState.Initialized ;
		}


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public void Activate()
		{
			// update state
			m_state = PhaseState.BeginCondition ;

			// enabled restriction
			SetRestrict(true) ;

			// setup condition
			m_conditionChecker.SetupConditionList(m_beginConditionList) ;
		}


		//----------------------------------------------------------------------
		///	Update.
		//----------------------------------------------------------------------
		public void Update(float deltaT)
		{
			// At most one transition per call. NeedNewTask only activates a task, and that task's
			// Update first runs on the next call. A task that completes inside its own Activate is
			// therefore seen as complete one frame later, after one Update.
			switch(m_state)
			{
			// The begin conditions were set up by Activate and are re-evaluated every frame until
			// all confirm.
			case PhaseState.BeginCondition:
				// update condition
				m_conditionChecker.UpdateCheckCondition() ;

				// check begin condition
				if(m_conditionChecker.IsAllConfirm())
					StartTaskProcess() ;
				break ;
			// m_currentTask stays null here only when no task was left to take. A phase with zero
			// tasks therefore goes straight from its begin conditions to EndCondition, through
			// ActivateNewTask's logged early return.
			case PhaseState.NeedNewTask:
				// activate new task
				ActivateNewTask() ;

				// update state
				if(m_currentTask == null) CompleteTaskWork() ;
				else m_state = PhaseState.TaskWork ;
				break ;
			// With two tasks: after the first completes the index is 1, which is less than 2, so
			// the state becomes NeedNewTask; after the second it is 2, so the phase moves to
			// EndCondition.
			case PhaseState.TaskWork:
				// update task
				m_currentTask.Update(deltaT) ;

				// update state
				if(m_currentTask.IsComplete)
				{
					// The index has already been advanced past the current task, so this is true
					// once the last task has finished.
					if(IsActivatedAllTask) CompleteTaskWork() ;
					else m_state = PhaseState.NeedNewTask ;
				}
				break ;
			// The end conditions were loaded into the checker when the tasks began, but they are
			// only polled from this state onward.
			case PhaseState.EndCondition:
				// update condition
				m_conditionChecker.UpdateCheckCondition() ;

				// check end condition
				if(m_conditionChecker.IsAllConfirm())
					Complete() ;
				break ;
			}
		}


		//----------------------------------------------------------------------
		///	OnEventClickTouchGuide.
		//----------------------------------------------------------------------
		public void OnEventClickTouchGuide()
		{
			// Clicks are dropped between tasks and during condition states, when there is no
			// current task.
			if(m_currentTask == null) return ;
			m_currentTask.OnEventClick() ;
		}


		//----------------------------------------------------------------------
		///	OnEnabledControlUI.
		//----------------------------------------------------------------------
		public void OnEnabledControlUI(ScenarioControlUI controlUI)
		{
			// check restrict state
			if(m_state <= PhaseState.Initialized || m_state >= PhaseState.Complete)
				return ;

			// enabled restriction
			SetRestrict(controlUI, true) ;
		}


		//----------------------------------------------------------------------
		///	OnDisabledControlUI.
		//----------------------------------------------------------------------
		public void OnDisabledControlUI(ScenarioControlUI controlUI)
		{
			// check restrict state
			if(m_state <= PhaseState.Initialized || m_state >= PhaseState.Complete)
				return ;

			// disabled restriction
			SetRestrict(controlUI, false) ;
		}



		//----------------------------------------------------------------------
		///	Start task process.
		//----------------------------------------------------------------------
		private void StartTaskProcess()
		{
			// setup condition
			m_conditionChecker.ClearConditions() ;
			// The checker was cleared just before, so from now on it holds only the end
			// conditions, which Update polls after the last task.
			m_conditionChecker.SetupConditionList(m_endConditionList) ;

			// update state
			m_state = PhaseState.NeedNewTask ;
		}


		//----------------------------------------------------------------------
		///	activate new task.
		//----------------------------------------------------------------------
		private void ActivateNewTask()
		{
			// Guard for a phase with no remaining task; m_currentTask is left as it was, which is
			// null when coming from the first NeedNewTask.
			if(IsActivatedAllTask)
			{
				DalnoTix.Log("failed activate new task : already activated all task") ;
				return ;
			}

			// Post-increment takes the task at the current index and then advances it, e.g. index
			// 0 activates task 0 and leaves 1.
			m_currentTask = m_taskList[m_nextTaxkIndex ++] ;
			m_currentTask.Activate() ;
		}


		//----------------------------------------------------------------------
		///	Complete task work.
		//----------------------------------------------------------------------
		private void CompleteTaskWork()
		{
			// update state
			m_currentTask = null ;
			// Restrictions stay applied here; only Complete lifts them.
			m_state = PhaseState.EndCondition ;
		}


		//----------------------------------------------------------------------
		///	Complete.
		//----------------------------------------------------------------------
		private void Complete()
		{
			// update state
			m_state = PhaseState.Complete ;

			// clear condition
			m_conditionChecker.ClearConditions() ;

			// disabled restriction
			SetRestrict(false) ;

			// clear touch guide
			if(m_actController.TouchGuideUI != null)
			{ m_actController.TouchGuideUI.SetTransparentMode(0.0f) ; }

			// clear line box
			if(m_actController.LineBoxGroupUI != null)
			{ m_actController.LineBoxGroupUI.ClearBoxList() ; }
		}


		//----------------------------------------------------------------------
		///	SetRestrict.
		//----------------------------------------------------------------------
		private void SetRestrict(bool isRestrict)
		{
			// Applies or lifts every restriction against the cached controller, so Initialize must
			// have run.
			foreach(ScenarioRestriction restrict in m_restrictionList)
			{
				if(isRestrict) restrict.Restrict(m_actController) ;
				else restrict.Restore(m_actController) ;
			}
		}


		//----------------------------------------------------------------------
		///	SetRestrict.
		//----------------------------------------------------------------------
		private void SetRestrict(ScenarioControlUI controlUI, bool isRestrict)
		{
			// Unlike the overload above, only UiInteractable restrictions aimed at this control UI
			// are touched; all others keep their current state.
			for(int index = 0 ; index < m_restrictionList.Count ; ++ index)
			{
				// The as-cast yields null for other restriction kinds, which the null test then
				// skips.
				ScenarioRestrictionUiInteractable restrict = (m_restrictionList[index]) as ScenarioRestrictionUiInteractable ;
				if(restrict != null && restrict.TargetControlUiID == controlUI.ID)
				{
					if(isRestrict) restrict.Restrict(m_actController) ;
					else restrict.Restore(m_actController) ;
				}
			}
		}


		//----------------------------------------------------------------------
		///	Load scenario phase data.
		//----------------------------------------------------------------------
		private void LoadScenarioPhaseData(XmlNode xmlNodeData)
		{
			// Several sections with the same name append to the same list, keeping document order.
			foreach(XmlNode node in xmlNodeData.ChildNodes)
			{
				switch(node.Name)
				{
				case "Restriction": LoadRestrictionDatas(node, m_restrictionList) ; break ;
				case "BeginCondition": LoadConditionDatas(node, m_beginConditionList) ; break ;
				case "Task": LoadTaskDatas(node) ; break ;
				case "EndCondition": LoadConditionDatas(node, m_endConditionList) ; break ;
				// XML comments are skipped quietly; any other unexpected node is logged as an
				// error and loading continues.
				case "#comment" : break;
				default :
					DalnoTix.LogError("LoadScenario Phase : unknown NodeName(" + node.Name + "), NodeType(" + node.NodeType + ")", true) ;
					break ;
				}
			}
		}


		//----------------------------------------------------------------------
		///	Load task datas.
		//----------------------------------------------------------------------
		private void LoadTaskDatas(XmlNode xmlNodeData)
		{
			// The serializer is chosen by each child's element name; null means a comment node or
			// an unknown name, which CreateXmlSerializer has already logged.
			foreach(XmlNode node in xmlNodeData)
			{
				// create xml-serializer
				XmlSerializer szr = ScenarioTask.CreateXmlSerializer(node.Name) ;
				if(szr == null)
					continue ;

				// create xml-reader
				TextReader textReader = new StringReader(node.OuterXml) ;
				// Each element is re-read from its own OuterXml, so the serializer sees it as a
				// document root that it can check against its root name.
				XmlReader xmlReader = XmlReader.Create(textReader) ;

				// check validate
				if(szr.CanDeserialize(xmlReader))
				{
					// deserialize by xml-reader
					ScenarioTask data = szr.Deserialize(xmlReader) as ScenarioTask;
					// The as-cast guards against a serializer returning an object of another type;
					// such an entry is logged and left out.
					if(data != null) m_taskList.Add(data) ;
					else DalnoTix.LogError("xml deserialize failed : " + node.Name, true) ;
				}
				else
				{ DalnoTix.LogError("The Xml [" + node.Name + "] can not deserialize.", true) ; }
			}
		}


		//----------------------------------------------------------------------
		///	Load condition datas.
		//----------------------------------------------------------------------
		private void LoadConditionDatas(XmlNode xmlNodeData, List<ScenarioCondition> loadConditionList)
		{
			// Same pattern as LoadTaskDatas, but the serializer comes from ScenarioCondition, and
			// results go to whichever list the caller passes in (begin or end).
			foreach(XmlNode xmlNode in xmlNodeData)
			{
				// create xml-serializer
				XmlSerializer szr = ScenarioCondition.CreateXmlSerializer(xmlNode.Name) ;
				if(szr == null)
					continue ;

				// create xml-reader
				TextReader textReader = new StringReader(xmlNode.OuterXml) ;
				XmlReader xmlReader = XmlReader.Create(textReader) ;

				// check validate
				if(szr.CanDeserialize(xmlReader))
				{
					// deserialize by xml-reader
					ScenarioCondition data = szr.Deserialize(xmlReader) as ScenarioCondition;
					// A failed cast is logged and the condition is left out, so the list only
					// holds successfully deserialized entries.
					if(data != null) loadConditionList.Add(data) ;
					else DalnoTix.LogError("xml deserialize failed : " + xmlNode.Name, true) ;
				}
				else
				{ DalnoTix.LogError("The Xml [" + xmlNode.Name + "] can not deserialize.", true) ; }
			}
		}


		//----------------------------------------------------------------------
		///	Load restriction datas.
		//----------------------------------------------------------------------
		private void LoadRestrictionDatas(XmlNode xmlNodeData, List<ScenarioRestriction> loadRestrictionList)
		{
			// Same pattern again, for restrictions; only element names that
			// ScenarioRestriction.CreateXmlSerializer knows are turned into entries.
			foreach(XmlNode xmlNode in xmlNodeData)
			{
				// create xml-serializer
				XmlSerializer szr = ScenarioRestriction.CreateXmlSerializer(xmlNode.Name) ;
				if(szr == null)
					continue ;

				// create xml-reader
				TextReader textReader = new StringReader(xmlNode.OuterXml) ;
				XmlReader xmlReader = XmlReader.Create(textReader) ;

				// check validate
				if(szr.CanDeserialize(xmlReader))
				{
					// deserialize by xml-reader
					ScenarioRestriction data = szr.Deserialize(xmlReader) as ScenarioRestriction;
					// Entries that fail the cast are logged and dropped, so SetRestrict never sees
					// them.
					if(data != null) loadRestrictionList.Add(data) ;
					else DalnoTix.LogError("xml deserialize failed : " + xmlNode.Name, true) ;
				}
				else
				{ DalnoTix.LogError("The Xml [" + xmlNode.Name + "] can not deserialize.", true) ; }
			}
		}
	}
}
