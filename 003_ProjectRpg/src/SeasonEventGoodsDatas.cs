/*
 * Reads season event goods rows from XML and indexes them by SeasonEventGoodsID. CreateData must
 * run before GetData, while CheckValidityInTool only logs duplicate IDs. Each row pairs a plain
 * Icon string with wrapped ID, Name and Desc values.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("SeasonEventGoodsDatas")]
public class SeasonEventGoodsDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<SeasonEventGoodsID,SeasonEventGoodsData> Datas = null;
	[XmlElement("SeasonEventGoodsData")]
	public SeasonEventGoodsData[] ArrayDatas = null;

	public SeasonEventGoodsDatas()
	{
	}

	public override void CheckValidityInTool()
	{
		Dictionary<SeasonEventGoodsID,SeasonEventGoodsData> dic = new Dictionary<SeasonEventGoodsID,SeasonEventGoodsData>();
		foreach (SeasonEventGoodsData data in ArrayDatas)
		{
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
		// Datas is rebuilt from scratch on each call, so calling CreateData again drops the old
		// index and re-reads ArrayDatas.
		Datas = new Dictionary<SeasonEventGoodsID,SeasonEventGoodsData>();
		foreach (SeasonEventGoodsData data in ArrayDatas)
		{
			if (Datas.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}

			Datas.Add(data.ID, data);
		}
	}

	public SeasonEventGoodsData GetData(SeasonEventGoodsID id)
	{
		SeasonEventGoodsData data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class SeasonEventGoodsData
{
	[XmlIgnore]
	[SerializeField]
	private SecureSeasonEventGoodsID m_secureID = new SecureSeasonEventGoodsID();
	/// <summary>
	/// Icon is stored as a plain public string, unlike the wrapped fields around it.
	/// </summary>
	[XmlElement("Icon")]
	public string Icon;
	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureName = new SecureStringID();
	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureDesc = new SecureStringID();
	[XmlElement("Symbol")]
	public SeasonEventGoodsID ID
	{
		get { return (SeasonEventGoodsID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	/// <summary>
	/// Name and Desc hold StringID enum values, not the text itself, cast to and from int through
	/// their wrappers.
	/// </summary>
	[XmlElement("Name")]
	public StringID Name
	{
		get { return (StringID)m_secureName.GetValue(); }
		set { m_secureName.SetValue((int)value); }
	}
	[XmlElement("Desc")]
	public StringID Desc
	{
		get { return (StringID)m_secureDesc.GetValue(); }
		set { m_secureDesc.SetValue((int)value); }
	}
}
