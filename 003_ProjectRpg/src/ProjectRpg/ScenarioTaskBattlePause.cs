/*
 * A task that, when activated, passes the XML isPause flag to the act controller's battle pause
 * call and completes at once. It needs Initialize to have cached the controller first.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace ProjectRpg
{
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskBattlePause : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "BattlePause" ; 
		public override string ElementName { get { return XmlElement ; } }

		[XmlAttribute("isPause")]
		public bool						IsPause = false;

		/// <summary>
		/// Set by Initialize and cleared by Reset; Activate dereferences it without a check.
		/// </summary>
		private ScenarioActController 	m_controller;


		//----------------------------------------------------------------------
		///	[ToString] for debug.
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : isPause({1})>", ElementName, IsPause) ; }


		//----------------------------------------------------------------------
		///	Reset.
		//----------------------------------------------------------------------
		public override void Reset()
		{
			base.Reset() ;
			m_controller = null;
		}


		//----------------------------------------------------------------------
		///	Initialize.
		//----------------------------------------------------------------------
		public override void Initialize(ScenarioActController controller)
		{
			base.Initialize(controller) ;
			m_controller = controller;
		}


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			base.Activate() ;
			// The flag is passed through unchanged, so the same task type serves both settings of
			// isPause.
			m_controller.PauseBattleProcess(IsPause);
			// The task completes in the same frame, so the phase moves on at its next update.
			Complete() ;
		}
	}
}
