/*
 * Loads the per-user-level table from XML and indexes it by UserLevelID. XmlSerializer fills
 * ArrayDatas from UserLevelData elements, and CreateData builds the Datas dictionary that GetData
 * reads, so CreateData must run before any lookup. CheckValidityInTool scans the same array for
 * repeated IDs but keeps no result. Each UserLevelData keeps its values in Secure* wrappers behind
 * XML-mapped properties.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("UserLevelDatas")]
[Serializable()]
public class UserLevelDatas : GameDataBase
{
	[XmlIgnoreAttribute]
	public Dictionary<UserLevelID, UserLevelData> 	Datas;

	[XmlElement("UserLevelData")]
    public UserLevelData[] ArrayDatas;

	/// <summary>
	/// Builds a throwaway dictionary only to spot duplicate IDs. It logs each repeat and leaves
	/// Datas untouched.
	/// </summary>
	public override void CheckValidityInTool()
	{
        Dictionary<UserLevelID, UserLevelData> check = new Dictionary<UserLevelID, UserLevelData>();
        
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
		// Reassigning Datas discards any earlier dictionary, so calling CreateData again rebuilds
		// the index from the current ArrayDatas.
		Datas = new Dictionary<UserLevelID, UserLevelData>();

        for (int i = 0; i < ArrayDatas.Length; ++i )
        {
            // Add would throw on a repeated key, so this check turns a duplicate into a logged
            // skip. For IDs [A, B, A], Datas ends with two entries, and A maps to the record at
            // index 0.
            if ( Datas.ContainsKey( ArrayDatas[i].ID ) == true )
            {
                Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
                continue;
            }

            Datas.Add(ArrayDatas[i].ID, ArrayDatas[i]);
        }
	}

	/// <summary>
	/// Returns null for an ID absent from Datas. Datas stays null until CreateData runs, so an
	/// earlier call throws NullReferenceException.
	/// </summary>
	public UserLevelData GetData(UserLevelID id)
	{
		UserLevelData retValue = null;
		if (Datas.TryGetValue(id, out retValue) == false)
			return null;
			
		return retValue;		
	}
};

[Serializable()]
public class UserLevelData : object
{
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureUserLevelID m_secureID = new SecureUserLevelID();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNeedExp = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureMaxFreeAp = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardCash = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureAcademyMaxSp = new SecureInteger(SecureID.GameData);

	[XmlElement("Symbol")]
	public UserLevelID ID
	{
		get
		{
			return (UserLevelID)m_secureID.GetValue();
		}

		set
		{
			m_secureID.SetValue((Int32)value);
		}
	}

	/// <summary>
	/// NeedExp, MaxFreeAp, RewardCash and AcademyMaxSp are stored as given, with no range check.
	/// </summary>
	[XmlElement("NeedExp")]
	public Int32 NeedExp
	{
		get
		{
			return m_secureNeedExp.GetValue();
		}

		set
		{
			m_secureNeedExp.SetValue(value);
		}
	}

	[XmlElement("MaxFreeAp")]
	public Int32 MaxFreeAp
	{
		get
		{
			return m_secureMaxFreeAp.GetValue();
		}

		set
		{
			m_secureMaxFreeAp.SetValue(value);
		}
	}

	[XmlElement("RewardCash")]
	public Int32 RewardCash
	{
		get
		{
			return m_secureRewardCash.GetValue();
		}

		set
		{
			m_secureRewardCash.SetValue(value);
		}
	}

	[XmlElement("AcademyMaxSp")]
	public Int32 AcademyMaxSp
	{
		get
		{
			return m_secureAcademyMaxSp.GetValue();
		}

		set
		{
			m_secureAcademyMaxSp.SetValue(value);
		}
	}

};
