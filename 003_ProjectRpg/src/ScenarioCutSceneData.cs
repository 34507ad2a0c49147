/*
 * One cut scene from XML: an integer Id and its ordered SceneData entries.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ScenarioCutSceneData
{
    [XmlAttribute("Id")]
    public int Id;

    [XmlElement("SceneData")]
    public ScenarioSceneData[] ArrayDatas;
}
