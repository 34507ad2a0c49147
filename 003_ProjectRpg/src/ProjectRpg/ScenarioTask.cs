/*
 * Base for one step of a scenario phase, kept in a small state machine that the phase drives. The
 * phase calls Reset, then Initialize with the act controller, Activate when the step's turn comes,
 * and Update every frame, and it watches IsComplete to move on. Subclasses override the virtual
 * hooks and must call Complete themselves, either at once in Activate or later from Update or a
 * callback; the base Update and OnEventClick do nothing. The static factory turns an XML element
 * name into a serializer for the concrete task class.
 */
namespace ProjectRpg
{
	/// <summary>
	/// Scenario task.
	/// </summary>
	public abstract class ScenarioTask
	{
		// TaskState
		public enum TaskState
		{
			/// <summary>
			/// Only Complete is read, through IsComplete; the other values record progress for
			/// subclasses.
			/// </summary>
			None,
			Initialized,
			Working,
			Complete
		}

		// xml-ElementName
		public abstract string ElementName { get; }

		// temporary working
		[System.Xml.Serialization.XmlIgnore]
		protected TaskState m_state = TaskState.None ;

		//----------------------------------------------------------------------
		/// IsComplete
		//----------------------------------------------------------------------
		public bool IsComplete
		{ get { return m_state == TaskState.Complete ; } }

		//----------------------------------------------------------------------
		/// Reset.
		//----------------------------------------------------------------------
		public virtual void Reset()
		{
			// Overrides that cache references call this first and then clear their own fields.
			m_state = TaskState.None ;
		}

		//----------------------------------------------------------------------
		///	Initialize.
		//----------------------------------------------------------------------
		public virtual void Initialize(ScenarioActController controller)
		{
			// The controller is not kept by the base class; subclasses that need it cache it in
			// their own override.
			m_state = TaskState.Initialized ;
		}

		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public virtual void Activate()
		{
			// Subclasses call this before their own work, so a Complete issued inside Activate is
			// not overwritten afterwards.
			m_state = TaskState.Working ;
		}

		//----------------------------------------------------------------------
		///	Update.
		//----------------------------------------------------------------------
		public virtual void Update(float deltaT)
		{}


		//----------------------------------------------------------------------
		/// Complete.
		//----------------------------------------------------------------------
		public virtual void Complete()
		{
			// Once set, the phase's next TaskWork check moves on to the next task or to the end
			// conditions.
			m_state = TaskState.Complete ;
		}


		//----------------------------------------------------------------------
		/// OnEventClick.
		//----------------------------------------------------------------------
		public virtual void OnEventClick()
		{}


		//----------------------------------------------------------------------
		///	CreateXmlSerializer $by elementName.
		//----------------------------------------------------------------------
		public static System.Xml.Serialization.XmlSerializer CreateXmlSerializer(string elementName)
		{
			// Some names come from the class's XmlElement constant and others are written as
			// literals. Either way, the name must match the root element that class's serializer
			// expects, or CanDeserialize in the loader rejects the node.
			switch(elementName)
			{
			case ScenarioTaskCutScene.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskCutScene)) ;
			case "Title": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskTitle)) ;
			case "SubTitle": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskSubTitle)) ;
			case "TouchGuide": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskTouchGuide)) ;
			case "MessageBox": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskMessageBox)) ;
			case "LineBox": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskLineBox)) ;
			case ScenarioTaskDelayTime.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskDelayTime)) ;
			case "VillageCamera": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskVillageCamera)) ;
			case ScenarioTaskClearDeck.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskClearDeck)) ;
			case ScenarioTaskBattleAuto.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskBattleAuto)) ;
			case ScenarioTaskBattleSpeed.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskBattleSpeed)) ;
			case "NpcNoDeath": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskNpcNoDeath)) ;
            case ScenarioTaskBattlePause.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskBattlePause)) ;
            case "OpenGuideUI": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskOpenGuideUI)) ;
            case "OpenUI": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskOpenUI)) ;
            case ScenarioTaskCloseUI.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskCloseUI)) ;
            case "SummonHero": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskSummonHero)) ;
			case "SelectSmon": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskSelectSmon)) ;
			case ScenarioTaskGrowthHero.XmlElement: return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskGrowthHero)) ;
			case "WaitControlUI": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTaskWaitControlUI)) ;
			// Comment nodes return null without a log, so the loader skips them quietly.
			case "#comment": return null;
			// Unknown names are logged and return null; the loader then skips the element.
			default:
				DalnoTix.LogError("failed Create XmlSerializer : not found classType for " + elementName, true) ;
				break ;
			}

			return null ;
		}
	}
}
