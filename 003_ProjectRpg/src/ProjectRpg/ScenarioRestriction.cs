/*
 * Declares the base for restrictions that a phase applies when it activates and lifts when it
 * completes, both against the act controller. It also maps an XML element name to a serializer for
 * the concrete restriction type.
 */
namespace ProjectRpg
{
	/// <summary>
	/// Scenario restriction.
	/// </summary>
	public abstract class ScenarioRestriction
	{
		public abstract string ElementName { get; }
		public abstract void Restrict(ScenarioActController controller) ;
		public abstract void Restore(ScenarioActController controller) ;

		//----------------------------------------------------------------------
		///	CreateXmlSerializer $by elementName.
		//----------------------------------------------------------------------
		public static System.Xml.Serialization.XmlSerializer CreateXmlSerializer(string elementName)
		{
			// Only "UiInteractable" maps to a type. "#comment" returns null without a log so that
			// loaders skip XML comments quietly; any other name is logged and also returns null.
			switch(elementName)
			{
			case "UiInteractable": return new System.Xml.Serialization.XmlSerializer(typeof(ScenarioRestrictionUiInteractable)) ;
			case "#comment": return null;
			default:
				DalnoTix.LogError("failed Create XmlSerializer : not found classType for " + elementName, true) ;
				break ;
			}
			
			return null ;
		}
	}
}
