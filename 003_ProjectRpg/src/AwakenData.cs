/*
 * Defines one awaken record read from XML: an ID plus four numbered pairs, each a required
 * AwakenMaterialID and an int count. As in the other data records, every value is held in a
 * private wrapper field that Unity serializes. The public properties convert enums to int and back
 * through SetValue and GetValue, under the XML element names given by their attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class AwakenData
{
    [SerializeField]
    [XmlIgnore]
    private SecureAwakenID m_secureID = new SecureAwakenID();
    [XmlElement("Symbol")]
    public AwakenID ID
    {
        // The getter casts the stored int back to AwakenID, and that cast does not check that the
        // int names a defined member.
        get { return (AwakenID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    /// <summary>
    /// In the first material pair, the ID property reads RequireAwakenMaterialID01 and its count
    /// reads AwakenMaterial01Num. The 02 to 04 pairs repeat this naming with their own suffix.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureAwakenMaterialID m_secureRequireAwakenMaterialId01 = new SecureAwakenMaterialID();
    [XmlElement("RequireAwakenMaterialID01")]
    public AwakenMaterialID RequireAwakenMaterialId01
    {
        get { return (AwakenMaterialID)m_secureRequireAwakenMaterialId01.GetValue(); }
        set { m_secureRequireAwakenMaterialId01.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureAwakenMaterial01num = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The count is a plain int with no check here, so a zero or negative value from the XML is
    /// stored as given. Pairing a count with its material ID relies only on the matching suffix.
    /// </summary>
    [XmlElement("AwakenMaterial01Num")]
    public int AwakenMaterial01num
    {
        get { return m_secureAwakenMaterial01num.GetValue(); }
        set { m_secureAwakenMaterial01num.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureAwakenMaterialID m_secureRequireAwakenMaterialId02 = new SecureAwakenMaterialID();
    [XmlElement("RequireAwakenMaterialID02")]
    public AwakenMaterialID RequireAwakenMaterialId02
    {
        get { return (AwakenMaterialID)m_secureRequireAwakenMaterialId02.GetValue(); }
        set { m_secureRequireAwakenMaterialId02.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureAwakenMaterial02num = new SecureInteger(SecureID.GameData);
    [XmlElement("AwakenMaterial02Num")]
    public int AwakenMaterial02num
    {
        get { return m_secureAwakenMaterial02num.GetValue(); }
        set { m_secureAwakenMaterial02num.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureAwakenMaterialID m_secureRequireAwakenMaterialId03 = new SecureAwakenMaterialID();
    [XmlElement("RequireAwakenMaterialID03")]
    public AwakenMaterialID RequireAwakenMaterialId03
    {
        get { return (AwakenMaterialID)m_secureRequireAwakenMaterialId03.GetValue(); }
        set { m_secureRequireAwakenMaterialId03.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureAwakenMaterial03num = new SecureInteger(SecureID.GameData);
    [XmlElement("AwakenMaterial03Num")]
    public int AwakenMaterial03num
    {
        get { return m_secureAwakenMaterial03num.GetValue(); }
        set { m_secureAwakenMaterial03num.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureAwakenMaterialID m_secureRequireAwakenMaterialId04 = new SecureAwakenMaterialID();
    [XmlElement("RequireAwakenMaterialID04")]
    public AwakenMaterialID RequireAwakenMaterialId04
    {
        get { return (AwakenMaterialID)m_secureRequireAwakenMaterialId04.GetValue(); }
        set { m_secureRequireAwakenMaterialId04.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureAwakenMaterial04num = new SecureInteger(SecureID.GameData);
    [XmlElement("AwakenMaterial04Num")]
    public int AwakenMaterial04num
    {
        get { return m_secureAwakenMaterial04num.GetValue(); }
        set { m_secureAwakenMaterial04num.SetValue(value); }
    }

}
