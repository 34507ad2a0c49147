/*
 * Holds one guild dungeon grade row: an ID, a grade name text ID, the damage score and rank it
 * requires, and its cash and guild shop point rewards. Values are kept in private wrapper fields
 * that XML excludes but Unity serializes. XmlSerializer goes through the public properties, which
 * forward to each wrapper's GetValue and SetValue.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildDungeonGradeData
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildDungeonGradeID		m_secureID							= new SecureGuildDungeonGradeID();
	/// <summary>
	/// The grade name is a StringID, not text: the wrapper stores it as an int and the property
	/// casts it back.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureStringID				m_secureGradeName				= new SecureStringID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRequireDamageScore				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRequireRank				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardCash				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardGuildShopPoint				= new SecureInteger( SecureID.GameData );


	/// <summary>
	/// Bound to the XML element Symbol.
	/// </summary>
	[XmlElement("Symbol")]				public GuildDungeonGradeID		ID
	{
		get { return (GuildDungeonGradeID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("GradeName")]				public StringID		GradeName
	{
		get { return (StringID)m_secureGradeName.GetValue(); }
		set { m_secureGradeName.SetValue((int)value); }
	}
	[XmlElement("RequireDamageScore")]				public int		RequireDamageScore
	{
		get { return m_secureRequireDamageScore.GetValue(); }
		set { m_secureRequireDamageScore.SetValue( value ); }
	}
	[XmlElement("RequireRank")]				public int		RequireRank
	{
		get { return m_secureRequireRank.GetValue(); }
		set { m_secureRequireRank.SetValue( value ); }
	}
	[XmlElement("RewardCash")]				public int		RewardCash
	{
		get { return m_secureRewardCash.GetValue(); }
		set { m_secureRewardCash.SetValue( value ); }
	}
	[XmlElement("RewardGuildShopPoint")]				public int		RewardGuildShopPoint
	{
		get { return m_secureRewardGuildShopPoint.GetValue(); }
		set { m_secureRewardGuildShopPoint.SetValue( value ); }
	}
}
