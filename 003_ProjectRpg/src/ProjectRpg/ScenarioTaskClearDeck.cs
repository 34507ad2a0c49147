/*
 * A task that, when activated, looks up the deck of the XML type and clears the given slot in it,
 * then completes at once. The deck type is read through a string property that parses enum names.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace ProjectRpg
{
	/// <summary>
	/// Scenario task clear deck.
	/// </summary>
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskClearDeck : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "ClearDeck" ; 
		public override string ElementName { get { return XmlElement ; } }


		// deckType data for xml reader
		[XmlIgnore]
		public DeckType					DeckType ;


		// slot index
		[XmlAttribute("slot")]
		public int						Slot ;


		/// <summary>
		/// Enum.Parse throws on text it cannot parse. A numeric value with no matching member
		/// passes the parse and is only logged by the IsDefined check.
		/// </summary>
		[Obsolete("only this is used for xml-serialize.")]
		[XmlAttribute("type")]
		public string SetDeckType
		{
			get { return DeckType.ToString() ; }
			set
			{
				DeckType = (DeckType)Enum.Parse(DeckType.GetType(), value) ;
				if(!Enum.IsDefined(DeckType.GetType(), DeckType))
				{
					Debug.LogError("type( " + value + ") is not a valid value for " + DeckType.GetType()) ;
				}
			}
		}


		//----------------------------------------------------------------------
		///	[ToString] for debug
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : deckType({1}) : slot({2})>", ElementName, DeckType, Slot) ; }



		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			base.Activate() ;

			// Clear Slot
			CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(DeckType);
			// When no deck of that type is found, nothing is cleared, but the task still
			// completes.
			if(deckInfo != null)
			{
				// Slot is passed as read from XML, with no range check here.
				deckInfo.ClearSlot(Slot);
			}

			// complete
			Complete() ;
		}
	}
}
