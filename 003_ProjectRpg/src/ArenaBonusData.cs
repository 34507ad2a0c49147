/*
 * Loads arena bonus records from XML and indexes them by ArenaBonusID, using the same sequence as
 * the other tables. XmlSerializer fills ArrayDatas, and CreateData then builds Datas, keeping the
 * first record for each ID. GetData returns null for an unknown ID. Enum and int fields sit in
 * Secure* wrappers. BonusIcon is a plain public string that both XmlSerializer and Unity serialize
 * directly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot ("ArenaBonusDatas")]
public class ArenaBonusDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary <ArenaBonusID, ArenaBonusData> Datas;

	[XmlElement ("ArenaBonusData")]
	public ArenaBonusData[] ArrayDatas;

	 /// <summary>
	 /// Only reports repeated IDs through Debug.LogError. The local dictionary is discarded, so
	 /// Datas stays unbuilt.
	 /// </summary>
	 public override void CheckValidityInTool()
	{
		Dictionary <ArenaBonusID, ArenaBonusData> newDatas = new Dictionary <ArenaBonusID, ArenaBonusData> ();
		foreach (ArenaBonusData tempData in ArrayDatas)
		{
			if (newDatas.ContainsKey (tempData.ID))
			{
				Debug.LogError (" is duplicated : " + tempData.ID);
				continue;
			}
			newDatas.Add (tempData.ID, tempData);
		}
	}

	 /// <summary>
	 /// Must run before GetData, because Datas is null until this assignment. A later record with
	 /// the same ID is logged and dropped.
	 /// </summary>
	 public override void CreateData()
	{
		Datas = new Dictionary <ArenaBonusID, ArenaBonusData> ();

		foreach (ArenaBonusData data in ArrayDatas)
		{
			if (Datas.ContainsKey (data.ID))
			{
				Debug.LogError (" is duplicated : " + data.ID);
				continue;
			}
			Datas.Add (data.ID, data);

		}
		
	}

	/// <summary>
	/// A missing key gives null, not an exception.
	/// </summary>
	public ArenaBonusData GetData (ArenaBonusID id)
	{
		ArenaBonusData data;
		if (Datas.TryGetValue(id, out data))
			return data;
		return null;
	}

}

[System.Serializable]
public class ArenaBonusData {

	[XmlIgnore][SerializeField]
	SecureArenaBonusID m_secureID = new SecureArenaBonusID();
	/// <summary>
	/// Comes from the Symbol element. The getter casts the stored value back to ArenaBonusID.
	/// </summary>
	[XmlElement("Symbol")]
	public ArenaBonusID ID { 
		get{ return (ArenaBonusID)m_secureID.GetValue();}
		set{ m_secureID.SetValue((int)value);}
	}

	[XmlElement ("BonusIcon")]
	public string BonusIcon;

	[XmlIgnore][SerializeField]
	SecureInteger m_secureRequireVictory = new SecureInteger(SecureID.GameData);
	[XmlElement("RequireVictory")]
	public int RequireVictory { 
		get{ return (int)m_secureRequireVictory.GetValue();}
		set{ m_secureRequireVictory.SetValue((int)value);}
	}

	/// <summary>
	/// RewardItemType, RewardItemID and RewardItemValue are three independently stored values.
	/// Nothing here checks that RewardItemID names an item of the given RewardItemType.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureItemType m_secureRewardItemType = new SecureItemType();
	[XmlElement("RewardItemType")]
	public ItemType RewardItemType { 
		get{ return (ItemType)m_secureRewardItemType.GetValue();}
		set{ m_secureRewardItemType.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureInteger m_secureRewardItemID = new SecureInteger(SecureID.GameData);
	[XmlElement("RewardItemID")]
	public int RewardItemID { 
		get{ return (int)m_secureRewardItemID.GetValue();}
		set{ m_secureRewardItemID.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureInteger m_secureRewardItemValue = new SecureInteger(SecureID.GameData);
	[XmlElement("RewardItemValue")]
	public int RewardItemValue { 
		get{ return (int)m_secureRewardItemValue.GetValue();}
		set{ m_secureRewardItemValue.SetValue((int)value);}
	}
}
