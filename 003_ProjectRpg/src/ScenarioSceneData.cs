/*
 * One scene within a cut scene: an Id, a background effect parsed by enum name, a background image
 * string and its event entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ScenarioSceneData
{
    [XmlAttribute("Id")]
    public int Id;

    [XmlIgnore]
    public BgEffect BgEffect;

    [XmlAttribute("BgEffect")]
    public string SetBgEffect
    {
        get { return BgEffect.ToString(); }
        // Enum.Parse throws on a name that is not a BgEffect member.
        set { BgEffect = (BgEffect)Enum.Parse(typeof(BgEffect), value); }
    }

    [XmlAttribute("BgImage")]
    public string BgImage;

    [XmlIgnore]
    public Dictionary<int, ScenarioEventData> Datas;

    [XmlElement("EventData")]
    public ScenarioEventData[] ArrayDatas;
}
