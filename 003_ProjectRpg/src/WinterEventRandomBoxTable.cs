/*
 * Loads the winter event random box table from XML, keyed by HalloweenRandomBoxDataID.
 * XmlSerializer fills ArrayDatas. CreateData indexes it into Datas, keeping the first record for
 * each repeated ID, and GetData reads Datas, returning null for an unknown ID. Each
 * WinterEventRandomBoxData holds an ID plus one reward, made of an ItemType, an ID within that
 * type and a count, each kept in a Secure* wrapper.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("WinterEventRandomBoxDatas")]
[Serializable()]
public class WinterEventRandomBoxDatas : GameDataBase
{
	[XmlIgnoreAttribute]
	public Dictionary<HalloweenRandomBoxDataID, WinterEventRandomBoxData> 	Datas;

	[XmlElement("WinterEventRandomBoxData")]
    public WinterEventRandomBoxData[] ArrayDatas;

	/// <summary>
	/// Tool-only duplicate scan into a local dictionary; it logs repeats and leaves Datas
	/// unchanged.
	/// </summary>
	public override void CheckValidityInTool()
	{
        Dictionary<HalloweenRandomBoxDataID, WinterEventRandomBoxData> check = new Dictionary<HalloweenRandomBoxDataID, WinterEventRandomBoxData>();
        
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
		// Datas is rebuilt from scratch on each call, so a later CreateData reflects any change to
		// ArrayDatas.
		Datas = new Dictionary<HalloweenRandomBoxDataID, WinterEventRandomBoxData>();

        for (int i = 0; i < ArrayDatas.Length; ++i )
        {
            if ( Datas.ContainsKey( ArrayDatas[i].ID ) == true )
            {
                Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
                continue;
            }

            Datas.Add(ArrayDatas[i].ID, ArrayDatas[i]);
        }
	}

	/// <summary>
	/// Requires CreateData first; otherwise Datas is null and the lookup throws.
	/// </summary>
	public WinterEventRandomBoxData GetData(HalloweenRandomBoxDataID id)
	{
		WinterEventRandomBoxData retValue = null;
		if (Datas.TryGetValue(id, out retValue) == false)
			return null;
			
		return retValue;		
	}
};

[Serializable()]
public class WinterEventRandomBoxData : object
{
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureHalloweenRandomBoxDataID m_secureID = new SecureHalloweenRandomBoxDataID();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureItemType m_secureRewardType = new SecureItemType();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardTypeID = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureRewardNum = new SecureInteger(SecureID.GameData);

	[XmlElement("Symbol")]
	public HalloweenRandomBoxDataID ID
	{
		get
		{
			return (HalloweenRandomBoxDataID)m_secureID.GetValue();
		}

		set
		{
			m_secureID.SetValue((Int32)value);
		}
	}

	[XmlElement("RewardType")]
	public ItemType RewardType
	{
		get
		{
			return (ItemType)m_secureRewardType.GetValue();
		}

		set
		{
			m_secureRewardType.SetValue((Int32)value);
		}
	}

	/// <summary>
	/// RewardTypeID picks an entry within RewardType, and RewardNum is the count. Neither is
	/// range-checked here.
	/// </summary>
	[XmlElement("RewardTypeID")]
	public Int32 RewardTypeID
	{
		get
		{
			return m_secureRewardTypeID.GetValue();
		}

		set
		{
			m_secureRewardTypeID.SetValue(value);
		}
	}

	[XmlElement("RewardNum")]
	public Int32 RewardNum
	{
		get
		{
			return m_secureRewardNum.GetValue();
		}

		set
		{
			m_secureRewardNum.SetValue(value);
		}
	}

};
