/*
 * Loads the weekly mission table from XML and indexes it by WeeklyMissionID. XmlSerializer fills
 * ArrayDatas from WeeklyMissionData elements. CreateData copies them into Datas, keeping the first
 * record for each ID and logging later repeats, and GetData looks up that dictionary.
 * CheckValidityInTool runs the same duplicate scan into a local dictionary and keeps nothing. Each
 * mission record combines text IDs, a condition, two reward slots, an activation week and a move
 * ID, all held in Secure* wrappers behind XML-mapped properties.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("WeeklyMissionDatas")]
[Serializable()]
public class WeeklyMissionDatas : GameDataBase
{
	[XmlIgnoreAttribute]
	public Dictionary<WeeklyMissionID, WeeklyMissionData> 	Datas;

	[XmlElement("WeeklyMissionData")]
    public WeeklyMissionData[] ArrayDatas;

	/// <summary>
	/// Only reports duplicates; Datas is neither built nor changed here, so this can run before
	/// CreateData.
	/// </summary>
	public override void CheckValidityInTool()
	{
        Dictionary<WeeklyMissionID, WeeklyMissionData> check = new Dictionary<WeeklyMissionID, WeeklyMissionData>();
        
        for (int i = 0; i < ArrayDatas.Length; ++i )
        {
            if ( check.ContainsKey( ArrayDatas[i].ID ) == true )
            {
                Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
                continue;
            }

            check.Add(ArrayDatas[i].ID, ArrayDatas[i]);
        }
	}

	public override void CreateData()
	{
		// A fresh dictionary each call means records removed from ArrayDatas also disappear from
		// Datas on a rebuild.
		Datas = new Dictionary<WeeklyMissionID, WeeklyMissionData>();

        for (int i = 0; i < ArrayDatas.Length; ++i )
        {
            // Add throws on a repeated key, so this check turns a duplicate into a logged skip.
            // For IDs [X, Y, X], Datas ends with two entries, and X maps to the record at index 0.
            if ( Datas.ContainsKey( ArrayDatas[i].ID ) == true )
            {
                Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
                continue;
            }

            Datas.Add(ArrayDatas[i].ID, ArrayDatas[i]);
        }
	}

	public WeeklyMissionData GetData(WeeklyMissionID id)
	{
		WeeklyMissionData retValue = null;
		// An unknown ID yields null, so callers must test the result. Before CreateData, Datas is
		// null and this lookup throws.
		if (Datas.TryGetValue(id, out retValue) == false)
			return null;
			
		return retValue;		
	}
};

[Serializable()]
public class WeeklyMissionData : object
{
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureWeeklyMissionID m_secureID = new SecureWeeklyMissionID();
	/// <summary>
	/// Title and content are StringID values stored as integers and cast back; no text is resolved
	/// in this class.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureStringID m_secureTitleTextID = new SecureStringID();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureStringID m_secureContentTextID = new SecureStringID();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureMissionConditionID m_secureConditionID = new SecureMissionConditionID();
	/// <summary>
	/// ConditionParam and ConditionValue are plain integers stored next to ConditionID. How they
	/// are read depends on the condition and is not decided here.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureConditionParam = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureConditionValue = new SecureInteger(SecureID.GameData);
	/// <summary>
	/// There are two reward slots, 01 and 02, and each combines an ItemType, an ID and a count. No
	/// check here marks a slot as unused or validates it.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureItemType m_secureRewardType01 = new SecureItemType();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardId01 = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardNum01 = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureItemType m_secureRewardType02 = new SecureItemType();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardId02 = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardNum02 = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureActivationWeek = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureMissionMoveID m_secureWeeklyMissionMoveID = new SecureMissionMoveID();

	[XmlElement("Symbol")]
	public WeeklyMissionID ID
	{
		get
		{
			return (WeeklyMissionID)m_secureID.GetValue();
		}

		set
		{
			m_secureID.SetValue((Int32)value);
		}
	}

	[XmlElement("TitleTextID")]
	public StringID TitleTextID
	{
		get
		{
			return (StringID)m_secureTitleTextID.GetValue();
		}

		set
		{
			m_secureTitleTextID.SetValue((Int32)value);
		}
	}

	[XmlElement("ContentTextID")]
	public StringID ContentTextID
	{
		get
		{
			return (StringID)m_secureContentTextID.GetValue();
		}

		set
		{
			m_secureContentTextID.SetValue((Int32)value);
		}
	}

	[XmlElement("ConditionID")]
	public MissionConditionID ConditionID
	{
		get
		{
			return (MissionConditionID)m_secureConditionID.GetValue();
		}

		set
		{
			m_secureConditionID.SetValue((Int32)value);
		}
	}

	[XmlElement("ConditionParam")]
	public Int32 ConditionParam
	{
		get
		{
			return m_secureConditionParam.GetValue();
		}

		set
		{
			m_secureConditionParam.SetValue(value);
		}
	}

	[XmlElement("ConditionValue")]
	public Int32 ConditionValue
	{
		get
		{
			return m_secureConditionValue.GetValue();
		}

		set
		{
			m_secureConditionValue.SetValue(value);
		}
	}

	[XmlElement("RewardType01")]
	public ItemType RewardType01
	{
		get
		{
			return (ItemType)m_secureRewardType01.GetValue();
		}

		set
		{
			m_secureRewardType01.SetValue((Int32)value);
		}
	}

	/// <summary>
	/// The XML element is RewardID01 while the property is RewardId01, so data files must use the
	/// element name with the capital D.
	/// </summary>
	[XmlElement("RewardID01")]
	public Int32 RewardId01
	{
		get
		{
			return m_secureRewardId01.GetValue();
		}

		set
		{
			m_secureRewardId01.SetValue(value);
		}
	}

	[XmlElement("RewardNum01")]
	public Int32 RewardNum01
	{
		get
		{
			return m_secureRewardNum01.GetValue();
		}

		set
		{
			m_secureRewardNum01.SetValue(value);
		}
	}

	[XmlElement("RewardType02")]
	public ItemType RewardType02
	{
		get
		{
			return (ItemType)m_secureRewardType02.GetValue();
		}

		set
		{
			m_secureRewardType02.SetValue((Int32)value);
		}
	}

	/// <summary>
	/// As with slot 01, the element is spelled RewardID02, differing in case from the property
	/// name.
	/// </summary>
	[XmlElement("RewardID02")]
	public Int32 RewardId02
	{
		get
		{
			return m_secureRewardId02.GetValue();
		}

		set
		{
			m_secureRewardId02.SetValue(value);
		}
	}

	[XmlElement("RewardNum02")]
	public Int32 RewardNum02
	{
		get
		{
			return m_secureRewardNum02.GetValue();
		}

		set
		{
			m_secureRewardNum02.SetValue(value);
		}
	}

	/// <summary>
	/// ActivationWeek is stored without any range check.
	/// </summary>
	[XmlElement("ActivationWeek")]
	public Int32 ActivationWeek
	{
		get
		{
			return m_secureActivationWeek.GetValue();
		}

		set
		{
			m_secureActivationWeek.SetValue(value);
		}
	}

	/// <summary>
	/// The element and the property are both named WeeklyMissionMoveID, while the stored value is a
	/// MissionMoveID cast to and from Int32 without validation.
	/// </summary>
	[XmlElement("WeeklyMissionMoveID")]
	public MissionMoveID WeeklyMissionMoveID
	{
		get
		{
			return (MissionMoveID)m_secureWeeklyMissionMoveID.GetValue();
		}

		set
		{
			m_secureWeeklyMissionMoveID.SetValue((Int32)value);
		}
	}

};
