/*
 * Holds one guild skill row: an ID plus title and description text IDs, all in wrapper fields
 * reached through properties, and an icon name kept as a plain public string.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildSkillData
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildSkillID		m_secureID							= new SecureGuildSkillID();
	/// <summary>
	/// Unlike the other values, the icon name is a plain field that XmlSerializer and Unity
	/// serialize directly.
	/// </summary>
	[XmlElement("GuildSkillIcon")]				public string		GuildSkillIcon;
	[XmlIgnore]
	[SerializeField]
	private SecureStringID				m_secureGuildSkillTiltle				= new SecureStringID();
	[XmlIgnore]
	[SerializeField]
	private SecureStringID				m_secureGuildSkillDesc				= new SecureStringID();


	[XmlElement("Symbol")]				public GuildSkillID		ID
	{
		get { return (GuildSkillID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("GuildSkillTiltle")]				public StringID		GuildSkillTiltle
	{
		get { return (StringID)m_secureGuildSkillTiltle.GetValue(); }
		set { m_secureGuildSkillTiltle.SetValue((int)value); }
	}
	[XmlElement("GuildSkillDesc")]				public StringID		GuildSkillDesc
	{
		get { return (StringID)m_secureGuildSkillDesc.GetValue(); }
		set { m_secureGuildSkillDesc.SetValue((int)value); }
	}
}
