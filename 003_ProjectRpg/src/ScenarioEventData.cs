/*
 * One line of a scenario event read from XML: the NPC's name and speech as StringID values, name
 * and image positions, an NPC effect, an image string and display flags. Unlike the symbol-table
 * classes, each enum attribute is parsed by its member name with Enum.Parse.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ScenarioEventData
{
    [XmlAttribute("Id")]
    public int Id;

    [XmlIgnore]
    public StringID NpcName;

    [XmlAttribute("NpcName")]
    public string SetNpcName
    {
        get { return NpcName.ToString(); }
        // Enum.Parse throws on a name that is not a StringID member, so a bad attribute stops
        // deserialization instead of only logging.
        set { NpcName = (StringID)Enum.Parse(typeof(StringID), value); }
    }

    [XmlIgnore]
    public ScenearioPosType NamePosType;

    [XmlAttribute("NamePosType")]
    public string SetNamePosType
    {
        get { return NamePosType.ToString(); }
        set { NamePosType = (ScenearioPosType)Enum.Parse(typeof(ScenearioPosType), value); }
    }

    /// <summary>
    /// Kept as raw text, with no lookup or check.
    /// </summary>
    [XmlAttribute("NpcImage")]
    public string NpcImage;

    [XmlIgnore]
    public ScenearioPosType NpcPosType;

    [XmlAttribute("NpcPosType")]
    public string SetNpcPosType
    {
        get { return NpcPosType.ToString(); }
        set { NpcPosType = (ScenearioPosType)Enum.Parse(typeof(ScenearioPosType), value); }
    }

    [XmlIgnore]
    public NpcEffect NpcEffect;

    [XmlAttribute("NpcEffect")]
    public string SetNpcEffect
    {
        get { return NpcEffect.ToString(); }
        set { NpcEffect = (NpcEffect)Enum.Parse(typeof(NpcEffect), value); }
    }

    [XmlIgnore]
    public StringID Speach;

    [XmlAttribute("Speach")]
    public string SetSpeach
    {
        get { return Speach.ToString(); }
        set { Speach = (StringID)Enum.Parse(typeof(StringID), value); }
    }

    [XmlAttribute("IsDesc")]
    public bool IsDesc;

    [XmlAttribute("IsAlphaEventOnEnd")]
    public bool IsAlphaEventOnEnd;

    [XmlAttribute("IsBoss")]
    public bool IsBoss;
}
