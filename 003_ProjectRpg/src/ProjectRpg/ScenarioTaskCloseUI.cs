/*
 * A task that, when activated, asks the act controller to close the UI named in the XML and
 * completes at once. Initialize caches the controller and Reset drops it.
 */
using System;
using System.Xml.Serialization;

namespace ProjectRpg
{
	/// <summary>
	/// Scenario task close UI.
	/// </summary>
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskCloseUI : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "CloseUI" ; 
		public override string ElementName { get { return XmlElement ; } }


		// UI Name
		[XmlAttribute("uiName")]
		public string					UiName ;

		// reference controller
		private ScenarioActController	m_controller = null ;

		//----------------------------------------------------------------------
		///	[ToString] for debug.
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : {1}>", ElementName, UiName) ; }


		//----------------------------------------------------------------------
		///	Reset.
		//----------------------------------------------------------------------
		public override void Reset()
		{
			base.Reset() ;

			// clear reference
			m_controller = null ;
		}


		//----------------------------------------------------------------------
		///	Initialize.
		//----------------------------------------------------------------------
		public override void Initialize(ScenarioActController controller)
		{
			// The controller is cached here because the base class does not keep it.
			base.Initialize(controller) ;

			// cached reference
			m_controller = controller ;
		}


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			// After Reset without a new Initialize the controller is null, so Activate depends on
			// the phase calling Initialize first.
			base.Activate() ;

			// close ui
			m_controller.CloseUI(UiName) ;

			// complete 
			Complete() ;
		}
	}
}
