/*
 * Holds one row of guild skill level table data for both XmlSerializer and Unity serialization.
 * Each value lives in a private wrapper object that Unity serializes through SerializeField and
 * XmlSerializer skips through XmlIgnore. The public properties carry the XML element names, so
 * loading XML runs each setter, which passes the value to the wrapper's SetValue, and every read
 * goes back through GetValue. Enum-typed values are cast to int on the way in and back to their
 * enum on the way out.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class GuildSkillLevelData
{
    /// <summary>
    /// The wrappers are created inline, so every instance, including one that XmlSerializer builds
    /// with the parameterless constructor, already has a target before any setter runs.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureGuildSkillLevelID m_secureID = new SecureGuildSkillLevelID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGuildSkillLevel = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureGuildSkillID m_secureGuildSkill = new SecureGuildSkillID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGuildSkillValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGuildSkillLevelUpActive = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGuildSkillLevelUpNeedPoint = new SecureInteger(SecureID.GameData);

    /// <summary>
    /// The element is named Symbol, not ID. Changing these XmlElement strings changes which XML
    /// elements load, while renaming the properties does not.
    /// </summary>
    [XmlElement("Symbol")]
    public GuildSkillLevelID ID
    {
        get
        {
            return (GuildSkillLevelID)m_secureID.GetValue();
        }
        set
        {
            m_secureID.SetValue((int)value);
        }
    }
    [XmlElement("GuildSkillLevel")]
    public int GuildSkillLevel
    {
        get
        {
            return m_secureGuildSkillLevel.GetValue();
        }
        set
        {
            m_secureGuildSkillLevel.SetValue(value);
        }
    }
    [XmlElement("GuildSkill")]
    public GuildSkillID GuildSkill
    {
        get
        {
            return (GuildSkillID)m_secureGuildSkill.GetValue();
        }
        set
        {
            m_secureGuildSkill.SetValue((int)value);
        }
    }
    [XmlElement("GuildSkillValue")]
    public int GuildSkillValue
    {
        get
        {
            return m_secureGuildSkillValue.GetValue();
        }
        set
        {
            m_secureGuildSkillValue.SetValue(value);
        }
    }
    [XmlElement("GuildSkillLevelUpActive")]
    public int GuildSkillLevelUpActive
    {
        get
        {
            return m_secureGuildSkillLevelUpActive.GetValue();
        }
        set
        {
            m_secureGuildSkillLevelUpActive.SetValue(value);
        }
    }
    [XmlElement("GuildSkillLevelUpNeedPoint")]
    public int GuildSkillLevelUpNeedPoint
    {
        get
        {
            return m_secureGuildSkillLevelUpNeedPoint.GetValue();
        }
        set
        {
            m_secureGuildSkillLevelUpNeedPoint.SetValue(value);
        }
    }
}
