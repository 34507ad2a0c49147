/*
 * Holds one buff group row: a group ID and up to five buff IDs, all read from XML. Each public
 * property casts its enum to int and stores it in a private wrapper field, and the getter casts
 * the wrapper's int back to the enum. The wrappers carry SerializeField so Unity serializes them,
 * while XmlIgnore keeps them out of the XML, so the XML only ever sees the enum properties.
 */
using UnityEngine;

[System.Serializable]
public class BuffGroupData
{
    /// <summary>
    /// The XML tag for the ID is "Symbol", not "ID", so data files must use that element name.
    /// </summary>
    [System.Xml.Serialization.XmlElement("Symbol")]
    public BuffGroupID ID
    {
        get { return (BuffGroupID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

	[System.Xml.Serialization.XmlElement("BuffId1")]
	public BuffID BuffId1
	{
		get { return (BuffID)m_secureBuffId1.GetValue(); }
		set { m_secureBuffId1.SetValue((int)value); }
	}

	[System.Xml.Serialization.XmlElement("BuffId2")]
	public BuffID BuffId2
	{
		get { return (BuffID)m_secureBuffId2.GetValue(); }
		set { m_secureBuffId2.SetValue((int)value); }
	}

	[System.Xml.Serialization.XmlElement("BuffId3")]
	public BuffID BuffId3
	{
		get { return (BuffID)m_secureBuffId3.GetValue(); }
		set { m_secureBuffId3.SetValue((int)value); }
	}

	[System.Xml.Serialization.XmlElement("BuffId4")]
	public BuffID BuffId4
	{
		get { return (BuffID)m_secureBuffId4.GetValue(); }
		set { m_secureBuffId4.SetValue((int)value); }
	}

	[System.Xml.Serialization.XmlElement("BuffId5")]
	public BuffID BuffId5
	{
		get { return (BuffID)m_secureBuffId5.GetValue(); }
		set { m_secureBuffId5.SetValue((int)value); }
	}


    /// <summary>
    /// Every wrapper is created in its field initializer, so the setters the XML serializer calls
    /// always have an object to write into.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBuffGroupID m_secureID = new SecureBuffGroupID();
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId1 = new SecureBuffID();
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId2 = new SecureBuffID();
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId3 = new SecureBuffID();
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId4 = new SecureBuffID();
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId5 = new SecureBuffID();


}
