/*
 * Holds one moon stone row from XML: an ID under the Symbol tag, a name and a description stored
 * as StringID values rather than text, and a plain Icon string. The enum values pass through
 * wrapper fields marked XmlIgnore, while Icon is serialized directly and stays null if its tag is
 * missing.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class MoonStoneData
{
	[XmlElement("Symbol")]
	public MoonStoneID ID
	{
		get
		{
			return (MoonStoneID)this.m_secureID.GetValue();
		}
		set
		{
			this.m_secureID.SetValue((int)value);
		}
	}

	[XmlElement("Name")]
	public StringID Name
	{
		get
		{
			return (StringID)this.m_secureName.GetValue();
		}
		set
		{
			this.m_secureName.SetValue((int)value);
		}
	}

	[XmlElement("Desc")]
	public StringID Desc
	{
		get
		{
			return (StringID)this.m_secureDesc.GetValue();
		}
		set
		{
			this.m_secureDesc.SetValue((int)value);
		}
	}

	[XmlElement("Icon")]
	public string Icon;

	[XmlIgnore]
	[SerializeField]
	private SecureMoonStoneID m_secureID = new SecureMoonStoneID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureName = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureDesc = new SecureStringID();
}
