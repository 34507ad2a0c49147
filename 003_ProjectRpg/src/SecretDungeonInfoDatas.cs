/*
 * Keeps per-secret-dungeon settings read from XML, indexed by SecretDungeonID. The XML serializer
 * fills ArrayDatas, CreateData turns it into the Datas dictionary, and GetData answers lookups
 * from that dictionary, returning null for unknown IDs. CheckValidityInTool repeats the duplicate
 * scan on a temporary dictionary and changes nothing. Each row links a dungeon to a HeroPieceID
 * with a maximum count, an activation day number and a character rank integer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("SecretDungeonInfoDatas")]
public class SecretDungeonInfoDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<SecretDungeonID,SecretDungeonInfoData> Datas = null;
	[XmlElement("SecretDungeonInfoData")]
	public SecretDungeonInfoData[] ArrayDatas = null;

	public SecretDungeonInfoDatas()
	{
	}

	public override void CheckValidityInTool()
	{
		Dictionary<SecretDungeonID,SecretDungeonInfoData> dic = new Dictionary<SecretDungeonID,SecretDungeonInfoData>();
		foreach (SecretDungeonInfoData data in ArrayDatas)
		{
			// Checking the key first, instead of letting Dictionary.Add throw on a repeated key,
			// lets the scan report every duplicate in one pass.
			if (dic.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}
	
			dic.Add(data.ID, data);
		}
	}

	public override void CreateData()
	{
		Datas = new Dictionary<SecretDungeonID,SecretDungeonInfoData>();
		foreach (SecretDungeonInfoData data in ArrayDatas)
		{
			if (Datas.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}

			Datas.Add(data.ID, data);
		}
	}

	public SecretDungeonInfoData GetData(SecretDungeonID id)
	{
		SecretDungeonInfoData data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class SecretDungeonInfoData
{
	[XmlIgnore]
	[SerializeField]
	private SecureSecretDungeonID m_secureID = new SecureSecretDungeonID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureActivationDay = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureHeroPieceID m_secureHeroPieceID = new SecureHeroPieceID();
	/// <summary>
	/// Plain ints such as HeroPieceMaxNumber and ChrRank get no range check here, so whatever the
	/// XML holds is stored.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureHeroPieceMaxNumber = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureChrRank = new SecureInteger(SecureID.GameData);
	[XmlElement("Symbol")]
	public SecretDungeonID ID
	{
		get { return (SecretDungeonID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("ActivationDay")]
	public int ActivationDay
	{
		get { return m_secureActivationDay.GetValue(); }
		set { m_secureActivationDay.SetValue(value); }
	}
	[XmlElement("HeroPieceID")]
	public HeroPieceID HeroPieceID
	{
		get { return (HeroPieceID)m_secureHeroPieceID.GetValue(); }
		set { m_secureHeroPieceID.SetValue((int)value); }
	}
	[XmlElement("HeroPieceMaxNumber")]
	public int HeroPieceMaxNumber
	{
		get { return m_secureHeroPieceMaxNumber.GetValue(); }
		set { m_secureHeroPieceMaxNumber.SetValue(value); }
	}
	[XmlElement("ChrRank")]
	public int ChrRank
	{
		get { return m_secureChrRank.GetValue(); }
		set { m_secureChrRank.SetValue(value); }
	}
}
