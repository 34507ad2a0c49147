/*
 * Holds one guild level row: its ID, the guild experience it needs and its member cap. Each sits
 * in a private wrapper that XML skips and Unity serializes, and XmlSerializer reaches it through
 * the matching property.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildLevelData
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildLevelID		m_secureID							= new SecureGuildLevelID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureNeedGuildExp				= new SecureInteger( SecureID.GameData );
	/// <summary>
	/// The member cap is a plain int with no range check here.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureMaxGulidMemberCount				= new SecureInteger( SecureID.GameData );


	/// <summary>
	/// Read from the XML element Symbol.
	/// </summary>
	[XmlElement("Symbol")]				public GuildLevelID		ID
	{
		get { return (GuildLevelID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("NeedGuildExp")]				public int		NeedGuildExp
	{
		get { return m_secureNeedGuildExp.GetValue(); }
		set { m_secureNeedGuildExp.SetValue( value ); }
	}
	[XmlElement("MaxGulidMemberCount")]				public int		MaxGulidMemberCount
	{
		get { return m_secureMaxGulidMemberCount.GetValue(); }
		set { m_secureMaxGulidMemberCount.SetValue( value ); }
	}
}
