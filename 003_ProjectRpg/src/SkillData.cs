/*
 * Describes one skill read from XML. Its ID, target type and skill type are symbol names resolved
 * through SymbolData. Cool time, the leader skill settings, up to three buff IDs with levels, and
 * a list of effects are read directly. The leader skill elemental type lives inside a
 * SecureElementalType object rather than a plain field, and is read and written through it as an
 * int.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class SkillData
{
    [XmlIgnore]
    public SkillID Id;

    [XmlAttribute("Id")]
    public string SetID
    {
        get { return SymbolData.GetSymbolName("SkillID_DEFINE", (int)Id); }
        set
        {
            Id = (SkillID)SymbolData.GetSymbolID("SkillID_DEFINE", value);
            if (System.Enum.IsDefined(Id.GetType(), Id) == false)
                DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, Id.GetType()));
        }
    }

    [XmlIgnore]
    public SkillTargetType SkillTargetType;

    [XmlAttribute("SkillTargetType")]
    public string SetSkillTargetType
    {
        get { return SymbolData.GetSymbolName("SkillTargetType_DEFINE", (int)SkillTargetType); }
        set
        {
            SkillTargetType = (SkillTargetType)SymbolData.GetSymbolID("SkillTargetType_DEFINE", value);
            if (System.Enum.IsDefined(SkillTargetType.GetType(), SkillTargetType) == false)
                DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, SkillTargetType.GetType()));
        }
    }

    [XmlIgnore]
    public SkillType SkillType;

    [XmlAttribute("SkillType")]
    public string SetSkillType
    {
        get { return SymbolData.GetSymbolName("SkillType_DEFINE", (int)SkillType); }
        set
        {
            SkillType = (SkillType)SymbolData.GetSymbolID("SkillType_DEFINE", value);
            if (System.Enum.IsDefined(SkillType.GetType(), SkillType) == false)
                DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, SkillType.GetType()));
        }
    }

    [XmlAttribute("CoolTime")]
    public int CoolTime;

    /// <summary>
    /// Unlike the symbol-based attributes above, enum-typed attributes such as LeaderSkillType and
    /// the BuffId fields are read by the serializer from enum member names, not through a define
    /// table.
    /// </summary>
    [XmlAttribute("LeaderSkillType")]
    public LeaderSkillType LeaderSkillType;

    /// <summary>
    /// Serialized by Unity through SerializeField but skipped by XmlSerializer; the XML value
    /// reaches it only through LeaderSkillElementalType.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    SecureElementalType m_secureLeaderSkillElementalType = new SecureElementalType();

    [XmlAttribute("LeaderSkillElementalType")]
    public ElementalType LeaderSkillElementalType
    {
        // Casts the stored int back to ElementalType without checking that it is a declared
        // member.
        get { return (ElementalType)m_secureLeaderSkillElementalType.GetValue(); }
        set
        {
            Debug.Log(value);
            m_secureLeaderSkillElementalType.SetValue((int)value);
        }
    }

    [XmlAttribute("BuffId")]
    public BuffID BuffId;

    [XmlAttribute("BuffLevel")]
    public int BuffLevel;

    [XmlAttribute("BuffId1")]
    public BuffID BuffId1;

    [XmlAttribute("BuffLevel1")]
    public int BuffLevel1;

    [XmlAttribute("BuffId2")]
    public BuffID BuffId2;

    [XmlAttribute("BuffLevel2")]
    public int BuffLevel2;

    [XmlElement("Effect")]
    public EffectElement[] EffectElements;
}
