/*
 * Defines one awaken material record read from XML, with an ID, an icon string, an ElementalType,
 * an int rank and two StringID values. All but the icon sit in private wrapper fields that Unity
 * serializes, exposed through properties that XmlSerializer uses.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class AwakenMaterialData
{
    [SerializeField]
    [XmlIgnore]
    private SecureAwakenMaterialID m_secureID = new SecureAwakenMaterialID();
    [XmlElement("Symbol")]
    public AwakenMaterialID ID
    {
        get { return (AwakenMaterialID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlElement("Icon")]
    public string Icon;
    [SerializeField]
    [XmlIgnore]
    private SecureElementalType m_secureElementalType = new SecureElementalType();
    [XmlElement("ElementalType")]
    public ElementalType ElementalType
    {
        get { return (ElementalType)m_secureElementalType.GetValue(); }
        set { m_secureElementalType.SetValue((int)value); }
    }

    /// <summary>
    /// Rank is a plain int read from the Rank element, with no range check in this class.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRank = new SecureInteger(SecureID.GameData);
    [XmlElement("Rank")]
    public int Rank
    {
        get { return m_secureRank.GetValue(); }
        set { m_secureRank.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureStringID m_secureName = new SecureStringID();
    /// <summary>
    /// Name and Desc store StringID enum values as ints, not the text itself.
    /// </summary>
    [XmlElement("Name")]
    public StringID Name
    {
        get { return (StringID)m_secureName.GetValue(); }
        set { m_secureName.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureStringID m_secureDesc = new SecureStringID();
    [XmlElement("Desc")]
    public StringID Desc
    {
        get { return (StringID)m_secureDesc.GetValue(); }
        set { m_secureDesc.SetValue((int)value); }
    }

}
