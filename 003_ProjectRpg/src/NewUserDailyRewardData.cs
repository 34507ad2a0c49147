/*
 * Holds one new-user daily reward row from XML: a key of type NewUserDailyRewardDataType under the
 * Symbol tag, an ItemType, an int ID, an int count and a plain icon string. The enum and int
 * values go through wrapper fields marked XmlIgnore, and the properties cast enums to int and
 * back.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class NewUserDailyRewardData
{
	[XmlElement("Symbol")]
	public NewUserDailyRewardDataType ID
	{
		get
		{
			return (NewUserDailyRewardDataType)this.m_secureID.GetValue();
		}
		set
		{
			this.m_secureID.SetValue((int)value);
		}
	}

	[XmlElement("NewUserDailyRewardType")]
	public ItemType NewUserDailyRewardType
	{
		get
		{
			return (ItemType)this.m_secureNewUserDailyRewardType.GetValue();
		}
		set
		{
			this.m_secureNewUserDailyRewardType.SetValue((int)value);
		}
	}

	/// <summary>
	/// This is a bare int with no enum cast. Nothing here ties it to the ItemType stored beside it.
	/// </summary>
	[XmlElement("NewUserDailyRewardID")]
	public int NewUserDailyRewardID
	{
		get
		{
			return this.m_secureNewUserDailyRewardID.GetValue();
		}
		set
		{
			this.m_secureNewUserDailyRewardID.SetValue(value);
		}
	}

	/// <summary>
	/// The count is also a bare int, so zero or negative values from the XML pass through
	/// unchanged.
	/// </summary>
	[XmlElement("NewUserDailyRewardNum")]
	public int NewUserDailyRewardNum
	{
		get
		{
			return this.m_secureNewUserDailyRewardNum.GetValue();
		}
		set
		{
			this.m_secureNewUserDailyRewardNum.SetValue(value);
		}
	}

	[XmlElement("NewUserDailyRewardIcon")]
	public string NewUserDailyRewardIcon;

	[XmlIgnore]
	[SerializeField]
	private SecureNewUserDailyRewardDataType m_secureID = new SecureNewUserDailyRewardDataType();

	[XmlIgnore]
	[SerializeField]
	private SecureItemType m_secureNewUserDailyRewardType = new SecureItemType();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureNewUserDailyRewardID = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureNewUserDailyRewardNum = new SecureInteger(SecureID.GameData);
}
