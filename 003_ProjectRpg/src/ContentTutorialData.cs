/*
 * Describes one tutorial entry as read from XML. Each [XmlElement] property maps an element name
 * to a value. Every property except the plain XmlName string keeps its value in an
 * [XmlIgnore][SerializeField] wrapper field, so XmlSerializer reads and writes through the getters
 * and setters while Unity serializes the wrapper fields. Getters cast the wrapper's int back to
 * the enum, and setters cast the enum to int.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class ContentTutorialData
{
    [XmlElement("XmlName")]
    public string XmlName;

    [XmlElement("Symbol")]
    public ContentTutorialID ID
    {
        get { return (ContentTutorialID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    /// <summary>
    /// Initialised at declaration, so the wrapper already exists when XmlSerializer calls the ID
    /// setter during deserialization.
    /// </summary>
    [XmlIgnore][SerializeField]  SecureContentTutorialID m_secureID = new SecureContentTutorialID();

    [XmlElement("ScenarioCutSceneID")]
    public int ScenarioCutSceneID
    {
        get { return m_secureScenarioCutSceneID.GetValue(); }
        set { m_secureScenarioCutSceneID.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureScenarioCutSceneID = new SecureInteger(SecureID.GameData);

    [XmlElement("ConditionType")]
    public ContentTutorialConditionType ConditionType
    {
        get { return (ContentTutorialConditionType)m_secureConditionType.GetValue(); }
        set { m_secureConditionType.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureContentTutorialConditionType m_secureConditionType = new SecureContentTutorialConditionType();

    [XmlElement("ConditionDungeonID")]
    public DungeonID ConditionDungeonID
    {
        get { return (DungeonID)m_secureConditionDungeonID.GetValue(); }
        set { m_secureConditionDungeonID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonID m_secureConditionDungeonID = new SecureDungeonID();
    
    [XmlElement("ConditionBuildingID")]
    public BuildingID ConditionBuildingID
    {
        get { return (BuildingID)m_secureConditionBuildingID.GetValue(); }
        set { m_secureConditionBuildingID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureBuildingID m_secureConditionBuildingID = new SecureBuildingID();
    
    [XmlElement("ConditionQuestID")]
    public QuestID ConditionQuestID
    {
        get { return (QuestID)m_secureConditionQuestID.GetValue(); }
        set { m_secureConditionQuestID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureQuestID m_secureConditionQuestID = new SecureQuestID();

}
