/*
 * Indexes season event random box rows from XML by SeasonEventRandomBoxID. The serializer fills
 * ArrayDatas, CreateData copies the rows into Datas keeping the first of any repeated ID, and
 * GetData returns a row or null. Each row carries only its ID and an integer
 * SeasonEventGoodsValue.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("SeasonEventRandomBoxDatas")]
public class SeasonEventRandomBoxDatas : GameDataBase
{
	/// <summary>
	/// Datas is null until CreateData runs. GetData calls TryGetValue on it, so it throws a
	/// NullReferenceException before then.
	/// </summary>
	[XmlIgnore]
	public Dictionary<SeasonEventRandomBoxID,SeasonEventRandomBoxData> Datas = null;
	[XmlElement("SeasonEventRandomBoxData")]
	public SeasonEventRandomBoxData[] ArrayDatas = null;

	public SeasonEventRandomBoxDatas()
	{
	}

	public override void CheckValidityInTool()
	{
		Dictionary<SeasonEventRandomBoxID,SeasonEventRandomBoxData> dic = new Dictionary<SeasonEventRandomBoxID,SeasonEventRandomBoxData>();
		foreach (SeasonEventRandomBoxData data in ArrayDatas)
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
		Datas = new Dictionary<SeasonEventRandomBoxID,SeasonEventRandomBoxData>();
		foreach (SeasonEventRandomBoxData data in ArrayDatas)
		{
			// With IDs [X, X, Y], the loop adds X once, logs one error, then adds Y, giving two
			// entries.
			if (Datas.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}

			Datas.Add(data.ID, data);
		}
	}

	public SeasonEventRandomBoxData GetData(SeasonEventRandomBoxID id)
	{
		SeasonEventRandomBoxData data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class SeasonEventRandomBoxData
{
	[XmlIgnore]
	[SerializeField]
	private SecureSeasonEventRandomBoxID m_secureID = new SecureSeasonEventRandomBoxID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureSeasonEventGoodsValue = new SecureInteger(SecureID.GameData);
	[XmlElement("Symbol")]
	public SeasonEventRandomBoxID ID
	{
		get { return (SeasonEventRandomBoxID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	/// <summary>
	/// An int read and written through its wrapper, in the same way as the ID.
	/// </summary>
	[XmlElement("SeasonEventGoodsValue")]
	public int SeasonEventGoodsValue
	{
		get { return m_secureSeasonEventGoodsValue.GetValue(); }
		set { m_secureSeasonEventGoodsValue.SetValue(value); }
	}
}
