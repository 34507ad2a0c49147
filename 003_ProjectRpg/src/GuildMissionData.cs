/*
 * Holds one guild mission row: its ID, title and content text IDs, a mission condition ID, a guild
 * experience reward, a join count, the guild level it activates at and a mission move ID. Each
 * value sits in a private wrapper field that XML skips and Unity serializes. XmlSerializer reads
 * and writes through the public properties, which forward to GetValue and SetValue.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildMissionData
{
	[XmlIgnore]
	[SerializeField]
	private SecureGuildMissionID		m_secureID							= new SecureGuildMissionID();
	/// <summary>
	/// Text is referenced by StringID, not stored here; the wrapper holds the int and the property
	/// casts it back to the enum.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureStringID				m_secureTitleTextID				= new SecureStringID();
	[XmlIgnore]
	[SerializeField]
	private SecureStringID				m_secureContentTextID				= new SecureStringID();
	/// <summary>
	/// ConditionID and GuildMissionMoveID likewise hold enum values as ints, so any int round-trips
	/// unchanged, including one with no enum member.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureMissionConditionID		m_secureConditionID				= new SecureMissionConditionID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardGuildLevelExp				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureMissionJoinCount				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureActivationGuildLevel				= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureMissionMoveID		m_secureGuildMissionMoveID				= new SecureMissionMoveID();


	/// <summary>
	/// The element name is Symbol, not ID.
	/// </summary>
	[XmlElement("Symbol")]				public GuildMissionID		ID
	{
		get { return (GuildMissionID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("TitleTextID")]				public StringID		TitleTextID
	{
		get { return (StringID)m_secureTitleTextID.GetValue(); }
		set { m_secureTitleTextID.SetValue((int)value); }
	}
	[XmlElement("ContentTextID")]				public StringID		ContentTextID
	{
		get { return (StringID)m_secureContentTextID.GetValue(); }
		set { m_secureContentTextID.SetValue((int)value); }
	}
	[XmlElement("ConditionID")]				public MissionConditionID		ConditionID
	{
		get { return (MissionConditionID)m_secureConditionID.GetValue(); }
		set { m_secureConditionID.SetValue((int)value); }
	}
	[XmlElement("RewardGuildLevelExp")]				public int		RewardGuildLevelExp
	{
		get { return m_secureRewardGuildLevelExp.GetValue(); }
		set { m_secureRewardGuildLevelExp.SetValue( value ); }
	}
	[XmlElement("MissionJoinCount")]				public int		MissionJoinCount
	{
		get { return m_secureMissionJoinCount.GetValue(); }
		set { m_secureMissionJoinCount.SetValue( value ); }
	}
	[XmlElement("ActivationGuildLevel")]				public int		ActivationGuildLevel
	{
		get { return m_secureActivationGuildLevel.GetValue(); }
		set { m_secureActivationGuildLevel.SetValue( value ); }
	}
	/// <summary>
	/// The property's name differs from the MissionMoveID type it returns; its XML element is
	/// GuildMissionMoveID.
	/// </summary>
	[XmlElement("GuildMissionMoveID")]				public MissionMoveID		GuildMissionMoveID
	{
		get { return (MissionMoveID)m_secureGuildMissionMoveID.GetValue(); }
		set { m_secureGuildMissionMoveID.SetValue((int)value); }
	}
}
