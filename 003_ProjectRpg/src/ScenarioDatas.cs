/*
 * Holds scenario rows read from XML: the serializer fills ArrayDatas, CreateData builds the
 * ScenarioID index in Datas, and GetData reads from that index. Each ScenarioData has fields for
 * begin and end conditions, an end reward, a cut scene id and an XML name. Most of these values
 * sit in private wrapper fields. The XML serializer reaches them through public properties,
 * matched by element name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("ScenarioDatas")]
public class ScenarioDatas : GameDataBase
{
	/// <summary>
	/// Only CreateData builds this, so it stays null until then and any lookup before that call
	/// fails.
	/// </summary>
	[XmlIgnore]
	public Dictionary<ScenarioID,ScenarioData> Datas = null;
	[XmlElement("ScenarioData")]
	public ScenarioData[] ArrayDatas = null;

	public ScenarioDatas()
	{
	}

	/// <summary>
	/// Editor-side check that walks ArrayDatas into a local dictionary only to report duplicate
	/// IDs, then discards it and leaves Datas untouched. A null ArrayDatas makes the foreach throw.
	/// </summary>
	public override void CheckValidityInTool()
	{
		Dictionary<ScenarioID,ScenarioData> dic = new Dictionary<ScenarioID,ScenarioData>();
		foreach (ScenarioData data in ArrayDatas)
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
		Datas = new Dictionary<ScenarioID,ScenarioData>();
		foreach (ScenarioData data in ArrayDatas)
		{
			// A repeated ID is logged and skipped, so the first row with that ID wins. The error
			// text carries only the ID, not the table name.
			if (Datas.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}

			Datas.Add(data.ID, data);
		}
	}

	/// <summary>
	/// Returns null for an id absent from Datas instead of throwing, so callers must check the
	/// result for null.
	/// </summary>
	public ScenarioData GetData(ScenarioID id)
	{
		ScenarioData data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class ScenarioData
{
	/// <summary>
	/// Each wrapper is built by its field initializer. A row whose XML lacks that element keeps
	/// whatever the freshly constructed wrapper holds.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureScenarioID m_secureID = new SecureScenarioID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureScenarioCutSceneID = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureBool m_secureIsContinuous = new SecureBool(SecureID.GameData);
	/// <summary>
	/// XmlName is a plain public string, not wrapped, so both the XML serializer and Unity store it
	/// directly.
	/// </summary>
	[XmlElement("XmlName")]
	public string XmlName;
	[XmlIgnore]
	[SerializeField]
	private SecureScenarioBeginConditionID m_secureBeginConditionID = new SecureScenarioBeginConditionID();
	[XmlIgnore]
	[SerializeField]
	private SecureDungeonID m_secureBeginConditionDungeonID = new SecureDungeonID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureBeginConditionParam = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureScenarioEndConditionID m_secureEndConditionID = new SecureScenarioEndConditionID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureEndRewardID = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureItemType m_secureEndRewardType = new SecureItemType();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureEndRewardNumber = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureDungeonID m_secureEndConditionDungeonID = new SecureDungeonID();
	[XmlElement("Symbol")]
	public ScenarioID ID
	{
		get { return (ScenarioID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("ScenarioCutSceneID")]
	public int ScenarioCutSceneID
	{
		get { return m_secureScenarioCutSceneID.GetValue(); }
		set { m_secureScenarioCutSceneID.SetValue(value); }
	}
	[XmlElement("IsContinuous")]
	public bool IsContinuous
	{
		get { return m_secureIsContinuous.GetValue(); }
		set { m_secureIsContinuous.SetValue(value); }
	}
	/// <summary>
	/// Enum-typed properties store the value as an int in their wrapper and cast it back on read.
	/// In the XML the value appears as the enum member name.
	/// </summary>
	[XmlElement("BeginConditionID")]
	public ScenarioBeginConditionID BeginConditionID
	{
		get { return (ScenarioBeginConditionID)m_secureBeginConditionID.GetValue(); }
		set { m_secureBeginConditionID.SetValue((int)value); }
	}
	[XmlElement("BeginConditionDungeonID")]
	public DungeonID BeginConditionDungeonID
	{
		get { return (DungeonID)m_secureBeginConditionDungeonID.GetValue(); }
		set { m_secureBeginConditionDungeonID.SetValue((int)value); }
	}
	[XmlElement("BeginConditionParam")]
	public int BeginConditionParam
	{
		get { return m_secureBeginConditionParam.GetValue(); }
		set { m_secureBeginConditionParam.SetValue(value); }
	}
	[XmlElement("EndConditionID")]
	public ScenarioEndConditionID EndConditionID
	{
		get { return (ScenarioEndConditionID)m_secureEndConditionID.GetValue(); }
		set { m_secureEndConditionID.SetValue((int)value); }
	}
	[XmlElement("EndRewardID")]
	public int EndRewardID
	{
		get { return m_secureEndRewardID.GetValue(); }
		set { m_secureEndRewardID.SetValue(value); }
	}
	[XmlElement("EndRewardType")]
	public ItemType EndRewardType
	{
		get { return (ItemType)m_secureEndRewardType.GetValue(); }
		set { m_secureEndRewardType.SetValue((int)value); }
	}
	[XmlElement("EndRewardNumber")]
	public int EndRewardNumber
	{
		get { return m_secureEndRewardNumber.GetValue(); }
		set { m_secureEndRewardNumber.SetValue(value); }
	}
	[XmlElement("EndConditionDungeonID")]
	public DungeonID EndConditionDungeonID
	{
		get { return (DungeonID)m_secureEndConditionDungeonID.GetValue(); }
		set { m_secureEndConditionDungeonID.SetValue((int)value); }
	}
}
