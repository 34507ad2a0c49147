/*
 * Holds one guild emblem pattern: an ID stored in a wrapper and mapped to the XML element Symbol,
 * plus a plain resource name string read as ResourceName.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildEmblemPattern
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildEmblemPatternID		m_secureID							= new SecureGuildEmblemPatternID();
	[XmlElement("ResourceName")]				public string		ResourceName;


	[XmlElement("Symbol")]				public GuildEmblemPatternID		ID
	{
		get { return (GuildEmblemPatternID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
}
