/*
 * Holds one basic guild emblem: an ID kept in a wrapper and read from XML as Symbol, and a
 * resource name stored as a plain field.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildEmblemBasic
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildEmblemBasicID		m_secureID							= new SecureGuildEmblemBasicID();
	[XmlElement("ResourceName")]				public string		ResourceName;


	[XmlElement("Symbol")]				public GuildEmblemBasicID		ID
	{
		get { return (GuildEmblemBasicID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
}
