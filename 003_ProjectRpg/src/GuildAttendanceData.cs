/*
 * Holds one guild attendance row read from XML: an ID, an attendance condition value, and three
 * reward slots of type, id and count. Every value lives in a private wrapper field that XML skips
 * but Unity serializes, and the public properties are the only way through. XmlSerializer reads
 * and writes the properties by element name, and each getter and setter passes the value through
 * the wrapper's GetValue and SetValue.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;

[Serializable]
public class GuildAttendanceData
{
	/// <summary>
	/// Enum-typed values such as the ID are kept in the wrapper as int, and the ID property casts
	/// on the way in and out. An int with no matching enum member therefore still comes back, as an
	/// unnamed enum value.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureGuildAttendanceID		m_secureID							= new SecureGuildAttendanceID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureAttedanceConditionValue		= new SecureInteger( SecureID.GameData );
	/// <summary>
	/// Reward slot 01 is a type, an id and a count that belong together, and slots 02 and 03 repeat
	/// the same three-field layout; nothing here checks that a slot is filled or that its count is
	/// positive.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureItemType				m_secureRewardType01				= new SecureItemType();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardId01					= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardNum01					= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureItemType				m_secureRewardType02				= new SecureItemType();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardId02					= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardNum02					= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureItemType				m_secureRewardType03				= new SecureItemType();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardId03					= new SecureInteger( SecureID.GameData );
	[XmlIgnore]
	[SerializeField]
	private SecureInteger				m_secureRewardNum03					= new SecureInteger( SecureID.GameData );


	/// <summary>
	/// Maps to the XML element named Symbol, not ID, so data files must use that tag.
	/// </summary>
	[XmlElement("Symbol")]				public GuildAttendanceID		ID
	{
		get { return (GuildAttendanceID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("AttedanceConditionValue")]				public int		AttedanceConditionValue
	{
		get { return m_secureAttedanceConditionValue.GetValue(); }
		set { m_secureAttedanceConditionValue.SetValue( value ); }
	}
	[XmlElement("RewardType01")]				public ItemType		RewardType01
	{
		get { return (ItemType)m_secureRewardType01.GetValue(); }
		set { m_secureRewardType01.SetValue( (int)value ); }
	}
	[XmlElement("RewardID01")]				public int		RewardId01
	{
		get { return m_secureRewardId01.GetValue(); }
		set { m_secureRewardId01.SetValue( value ); }
	}
	[XmlElement("RewardNum01")]				public int		RewardNum01
	{
		get { return m_secureRewardNum01.GetValue(); }
		set { m_secureRewardNum01.SetValue( value ); }
	}
	[XmlElement("RewardType02")]				public ItemType		RewardType02
	{
		get { return (ItemType)m_secureRewardType02.GetValue(); }
		set { m_secureRewardType02.SetValue( (int)value ); }
	}
	[XmlElement("RewardID02")]				public int		RewardId02
	{
		get { return m_secureRewardId02.GetValue(); }
		set { m_secureRewardId02.SetValue( value ); }
	}
	[XmlElement("RewardNum02")]				public int		RewardNum02
	{
		get { return m_secureRewardNum02.GetValue(); }
		set { m_secureRewardNum02.SetValue( value ); }
	}
	[XmlElement("RewardType03")]				public ItemType		RewardType03
	{
		get { return (ItemType)m_secureRewardType03.GetValue(); }
		set { m_secureRewardType03.SetValue( (int)value ); }
	}
	[XmlElement("RewardID03")]				public int		RewardId03
	{
		get { return m_secureRewardId03.GetValue(); }
		set { m_secureRewardId03.SetValue( value ); }
	}
	[XmlElement("RewardNum03")]				public int		RewardNum03
	{
		get { return m_secureRewardNum03.GetValue(); }
		set { m_secureRewardNum03.SetValue( value ); }
	}
}
