/*
 * Loads server buff rows from XML and indexes them by ServerBuffID, which GetData uses after
 * CreateData builds Datas. Each row has an event type, a description StringID, an Icon string, a
 * WorldType and a SeasonEventGoodsID. That last value uses the same key type as the
 * SeasonEventGoodsDatas table.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("ServerBuffDatas")]
public class ServerBuffDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<ServerBuffID,ServerBuffData> Datas = null;
	[XmlElement("ServerBuffData")]
	public ServerBuffData[] ArrayDatas = null;

	public ServerBuffDatas()
	{
	}

	public override void CheckValidityInTool()
	{
		Dictionary<ServerBuffID,ServerBuffData> dic = new Dictionary<ServerBuffID,ServerBuffData>();
		foreach (ServerBuffData data in ArrayDatas)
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
		// Datas is replaced, not cleared, so any reference held to an earlier dictionary keeps its
		// old contents.
		Datas = new Dictionary<ServerBuffID,ServerBuffData>();
		foreach (ServerBuffData data in ArrayDatas)
		{
			// For a duplicate ID only the first row is kept. Each later row is skipped after one
			// error log.
			if (Datas.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}

			Datas.Add(data.ID, data);
		}
	}

	public ServerBuffData GetData(ServerBuffID id)
	{
		ServerBuffData data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class ServerBuffData
{
	[XmlIgnore]
	[SerializeField]
	private SecureServerBuffID m_secureID = new SecureServerBuffID();
	[XmlIgnore]
	[SerializeField]
	private SecureServerEventType m_secureEventType = new SecureServerEventType();
	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureDesc = new SecureStringID();
	/// <summary>
	/// Icon sits between wrapped fields but is a plain string that the XML serializer and Unity
	/// store directly.
	/// </summary>
	[XmlElement("Icon")]
	public string Icon;
	[XmlIgnore]
	[SerializeField]
	private SecureWorldType m_secureFreeDungeonWorldType = new SecureWorldType();
	[XmlIgnore]
	[SerializeField]
	private SecureSeasonEventGoodsID m_secureSeasonEventType = new SecureSeasonEventGoodsID();
	[XmlElement("Symbol")]
	public ServerBuffID ID
	{
		get { return (ServerBuffID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("EventType")]
	public ServerEventType EventType
	{
		get { return (ServerEventType)m_secureEventType.GetValue(); }
		set { m_secureEventType.SetValue((int)value); }
	}
	[XmlElement("Desc")]
	public StringID Desc
	{
		get { return (StringID)m_secureDesc.GetValue(); }
		set { m_secureDesc.SetValue((int)value); }
	}
	[XmlElement("FreeDungeonWorldType")]
	public WorldType FreeDungeonWorldType
	{
		get { return (WorldType)m_secureFreeDungeonWorldType.GetValue(); }
		set { m_secureFreeDungeonWorldType.SetValue((int)value); }
	}
	/// <summary>
	/// The XML element and property are named SeasonEventType but hold a SeasonEventGoodsID. Its
	/// value can therefore be passed to SeasonEventGoodsDatas.GetData.
	/// </summary>
	[XmlElement("SeasonEventType")]
	public SeasonEventGoodsID SeasonEventType
	{
		get { return (SeasonEventGoodsID)m_secureSeasonEventType.GetValue(); }
		set { m_secureSeasonEventType.SetValue((int)value); }
	}
}
