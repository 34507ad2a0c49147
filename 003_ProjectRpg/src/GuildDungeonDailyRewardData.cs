/*
 * Holds one guild dungeon daily reward row: an ID, a required damage score, a required damage rank
 * and a guild shop point reward. Each value sits in a private wrapper field that XML ignores and
 * Unity serializes. XmlSerializer reaches it only through the matching property, whose accessors
 * call GetValue and SetValue.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildDungeonDailyRewardData
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildDungeonDailyRewardID		m_secureID							= new SecureGuildDungeonDailyRewardID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRequireDamageScore				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRequireDamageRank				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardGuildShopPoint				= new SecureInteger( SecureID.GameData );


	/// <summary>
	/// Read and written as the XML element Symbol.
	/// </summary>
	[XmlElement("Symbol")]				public GuildDungeonDailyRewardID		ID
	{
		get { return (GuildDungeonDailyRewardID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("RequireDamageScore")]				public int		RequireDamageScore
	{
		get { return m_secureRequireDamageScore.GetValue(); }
		set { m_secureRequireDamageScore.SetValue( value ); }
	}
	[XmlElement("RequireDamageRank")]				public int		RequireDamageRank
	{
		get { return m_secureRequireDamageRank.GetValue(); }
		set { m_secureRequireDamageRank.SetValue( value ); }
	}
	[XmlElement("RewardGuildShopPoint")]				public int		RewardGuildShopPoint
	{
		get { return m_secureRewardGuildShopPoint.GetValue(); }
		set { m_secureRewardGuildShopPoint.SetValue( value ); }
	}
}
