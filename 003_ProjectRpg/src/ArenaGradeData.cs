/*
 * Defines a record that XmlSerializer fills from XML and that Unity can also serialize. Every
 * numeric or enum value is kept in a private wrapper object, and a public property exposes it
 * under the XML element name given in its XmlElement attribute. The two plain string fields are
 * the only values stored directly. XML reads and writes go through the properties' GetValue and
 * SetValue calls, while Unity's serializer sees the private wrapper fields marked SerializeField,
 * so both paths share the same wrapper instances.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class ArenaGradeData
{
    /// <summary>
    /// The field initializer creates the wrapper, so it already exists when XmlSerializer calls the
    /// ID setter during deserialization. XmlIgnore keeps the wrapper out of the XML, which leaves
    /// the property as the only XML path.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureArenaGradeID m_secureID = new SecureArenaGradeID();
    [XmlElement("Symbol")]
    public ArenaGradeID ID
    {
        get { return (ArenaGradeID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    /// <summary>
    /// Stored as a plain string rather than in a wrapper, so both serializers read and write this
    /// field directly.
    /// </summary>
    [XmlElement("GradeIcon")]
    public string GradeIcon;
    [SerializeField]
    [XmlIgnore]
    private SecureStringID m_secureGradeName = new SecureStringID();
    [XmlElement("GradeName")]
    public StringID GradeName
    {
        get { return (StringID)m_secureGradeName.GetValue(); }
        set { m_secureGradeName.SetValue((int)value); }
    }

    /// <summary>
    /// Plain int values use SecureInteger built with SecureID.GameData, whereas the enum-typed
    /// values use their own wrapper types created with no argument.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRequireScore = new SecureInteger(SecureID.GameData);
    [XmlElement("RequireScore")]
    public int RequireScore
    {
        get { return m_secureRequireScore.GetValue(); }
        set { m_secureRequireScore.SetValue(value); }
    }
    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRequireRank = new SecureInteger(SecureID.GameData);
    [XmlElement("RequireRank")]
    public int RequireRank
    {
        get { return m_secureRequireRank.GetValue(); }
        set { m_secureRequireRank.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureVictoryHonor = new SecureInteger(SecureID.GameData);
    [XmlElement("VictoryHonor")]
    public int VictoryHonor
    {
        get { return m_secureVictoryHonor.GetValue(); }
        set { m_secureVictoryHonor.SetValue(value); }
    }
    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRewardCash = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardCash")]
    public int RewardCash
    {
        get { return m_secureRewardCash.GetValue(); }
        set { m_secureRewardCash.SetValue(value); }
    }

    [XmlElement("RewardGradeIcon")]
    public string RewardGradeIcon;

    /// <summary>
    /// The ten reward character slots, RewardChr01 to RewardChr10, follow one pattern, each with
    /// its own wrapper and XML element. A consumer reading them as a list must address each
    /// property by name, since no array or index accessor is provided.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr01 = new SecureChrID();
    [XmlElement("RewardChr01")]
    public ChrID RewardChr01
    {
        get { return (ChrID)m_secureRewardChr01.GetValue(); }
        set { m_secureRewardChr01.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr02 = new SecureChrID();
    [XmlElement("RewardChr02")]
    public ChrID RewardChr02
    {
        get { return (ChrID)m_secureRewardChr02.GetValue(); }
        set { m_secureRewardChr02.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr03 = new SecureChrID();
    [XmlElement("RewardChr03")]
    public ChrID RewardChr03
    {
        get { return (ChrID)m_secureRewardChr03.GetValue(); }
        set { m_secureRewardChr03.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr04 = new SecureChrID();
    [XmlElement("RewardChr04")]
    public ChrID RewardChr04
    {
        get { return (ChrID)m_secureRewardChr04.GetValue(); }
        set { m_secureRewardChr04.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr05 = new SecureChrID();
    [XmlElement("RewardChr05")]
    public ChrID RewardChr05
    {
        get { return (ChrID)m_secureRewardChr05.GetValue(); }
        set { m_secureRewardChr05.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr06 = new SecureChrID();
    [XmlElement("RewardChr06")]
    public ChrID RewardChr06
    {
        get { return (ChrID)m_secureRewardChr06.GetValue(); }
        set { m_secureRewardChr06.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr07 = new SecureChrID();
    [XmlElement("RewardChr07")]
    public ChrID RewardChr07
    {
        get { return (ChrID)m_secureRewardChr07.GetValue(); }
        set { m_secureRewardChr07.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr08 = new SecureChrID();
    [XmlElement("RewardChr08")]
    public ChrID RewardChr08
    {
        get { return (ChrID)m_secureRewardChr08.GetValue(); }
        set { m_secureRewardChr08.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr09 = new SecureChrID();
    [XmlElement("RewardChr09")]
    public ChrID RewardChr09
    {
        get { return (ChrID)m_secureRewardChr09.GetValue(); }
        set { m_secureRewardChr09.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureRewardChr10 = new SecureChrID();
    [XmlElement("RewardChr10")]
    public ChrID RewardChr10
    {
        get { return (ChrID)m_secureRewardChr10.GetValue(); }
        set { m_secureRewardChr10.SetValue((int)value); }
    }



}
