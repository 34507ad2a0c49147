/*
 * A task that waits a set number of seconds and then completes. An optional click can end the wait
 * early. The end time is fixed in Activate from Unity's Time.time, and Update compares against it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace ProjectRpg
{
	/// <summary>
	/// Scenario task delay time.
	/// </summary>
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskDelayTime : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "DelayTime" ; 
		public override string ElementName { get { return XmlElement ; } }


		// delay time [seconds]
		[XmlAttribute("time")]
		public float					DelayTime ;


		// skip by click
		[XmlAttribute("isSkipClick")]
		public bool						IsSkipClick = false ;


		// temporary working
		private float					m_endTime = 0.0f ;


		//----------------------------------------------------------------------
		///	[ToString] for debug.
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : {1}>", ElementName, DelayTime) ; }



		//----------------------------------------------------------------------
		///	Reset.
		//----------------------------------------------------------------------
		public override void Reset()
		{
			base.Reset() ;
			m_endTime = 0.0f ;
		}


		//----------------------------------------------------------------------
		///	Initialize.
		//----------------------------------------------------------------------
		public override void Initialize(ScenarioActController controller)
		{
			base.Initialize(controller) ;
			m_endTime = 0.0f ;
		}


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			base.Activate() ;
			// Absolute end time: if Time.time is 10 and DelayTime is 2.5, the task ends on the
			// first Update at or after 12.5. The deltaT passed to Update is not used.
			m_endTime = Time.time + DelayTime ;
		}


		//----------------------------------------------------------------------
		///	Update.
		//----------------------------------------------------------------------
		public override void Update(float deltaT)
		{
			base.Update(deltaT) ;
			// A zero or negative DelayTime completes on the first Update after activation.
			if(Time.time >= m_endTime)
				Complete() ;
		}


		//----------------------------------------------------------------------
		/// OnEventClick.
		//----------------------------------------------------------------------
		public override void OnEventClick()
		{
			base.OnEventClick() ;
			// Skipping needs isSkipClick in the XML, and the completeness check keeps a second
			// click from calling Complete again.
			if(IsSkipClick == true && IsComplete == false)
				Complete() ;
		}
	}
}
