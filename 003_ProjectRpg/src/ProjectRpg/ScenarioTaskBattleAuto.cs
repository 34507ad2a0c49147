/*
 * A task that, when activated, sets one world's battle auto mode to the XML isAuto flag and then
 * completes in the same call. The world ID comes from the worldID attribute, through a string
 * property that parses enum names.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace ProjectRpg
{
	/// <summary>
	/// Scenario task battle auto.
	/// </summary>
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskBattleAuto : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "BattleAuto" ; 
		public override string ElementName { get { return XmlElement ; } }


		// worldID data for xml reader
		[XmlIgnore]
		public WorldID					WorldID ;


		// auto state
		[XmlAttribute("isAuto")]
		public bool						IsAuto = false ;


		/// <summary>
		/// Enum.Parse throws on text it cannot parse. A numeric string parses even when no member
		/// has that value, and the IsDefined check then only logs an error.
		/// </summary>
		[Obsolete("only this is used for xml-serialize.")]
		[XmlAttribute("worldID")]
		public string SetWorldID
		{
			get { return WorldID.ToString() ; }
			set
			{
				WorldID = (WorldID)Enum.Parse(WorldID.GetType(), value) ;
				if(!Enum.IsDefined(WorldID.GetType(), WorldID))
				{
					Debug.LogError("worldID( " + value + ") is not a valid value for " + WorldID.GetType()) ;
				}
			}
		}


		//----------------------------------------------------------------------
		///	[ToString] for debug.
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : active({1})>", ElementName, IsAuto) ; }


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			base.Activate() ;

			// Change Battle Auto
			if(WorldID != WorldID.None)
			{
				// Skipped when the world ID is None; the task still completes right after.
				Singleton<BattleInfo>.Instance.SetAutoModeState(WorldID, IsAuto);
			}

			// complete
			Complete() ;
		}
	}
}
