/*
 * A task that, when activated, hands the XML speed value to the game option setting as a battle
 * time-scale index and completes at once.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace ProjectRpg
{
	/// <summary>
	/// Scenario task battle speed.
	/// </summary>
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskBattleSpeed : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "BattleSpeed" ; 
		/// <summary>
		/// Speed keeps its default of 0 when the attribute is absent and is passed on unchecked as
		/// an index.
		/// </summary>
		public override string ElementName { get { return XmlElement ; } }


		// battle speed
		[XmlAttribute("speed")]
		public int						Speed ;


		//----------------------------------------------------------------------
		///	[ToString] for debug.
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : speed({1})>", ElementName, Speed) ; }


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			base.Activate() ;

			// Change Battle Speed
			Singleton<GameOptionInfo>.Instance.SetBattleTimeScaleIndex(Speed);


			// complete
			Complete() ;
		}
	}
}
