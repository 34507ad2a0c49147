/*
 * Base for scenario conditions read from XML. Each subclass names its element, may take the
 * controller in Initialize, answers CheckCondition when polled, and may act in Execute and clean
 * up in Reset. CreateXmlSerializer maps an element name to the XmlSerializer for its subclass,
 * returning null for comments and for unknown names, logging an error for the unknown ones.
 */
using System.Xml.Serialization;

namespace ProjectRpg
{
    /// <summary>[Project.RPG] 시나리오 진행에 필요한 Xml 파일에 세팅되어 있는 데이터</summary>
    public abstract class ScenarioCondition
    {
        public abstract string ElementName { get; }

        public virtual void Initialize(ScenarioActController controller)
        {
        }

        public virtual void Execute()
        {
        }

        public abstract bool CheckCondition();

        public virtual void Reset()
        {
        }

        public static XmlSerializer CreateXmlSerializer(string elementName)
        {
            XmlSerializer serializer = null;
            switch (elementName)
            {
                case "BattleState":
                    serializer = new XmlSerializer(typeof(ScenarioConditionBattleState));
                    break;

                case "UiState":
                    serializer = new XmlSerializer(typeof(ScenarioConditionUiState));
                    break;

                case "#comment":
                    return null;

                default:
                    DalnoTix.LogError("failed Create XmlSerializer : not found classType for " + elementName);
                    return null;
            }

            return serializer;
        }
    }
}
