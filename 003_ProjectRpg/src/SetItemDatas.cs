/*
 * Defines the set item table: XML rows land in ArrayDatas, CreateData indexes them by SetItemID in
 * Datas, and GetData returns a row or null. CheckValidityInTool only reports repeated IDs. Each
 * SetItemData has a name, an icon string and two parallel groups of fields suffixed 1 and 2. Each
 * group holds a required piece count, an attribute type and value, two BuffIDs and a description
 * StringID. These live in private wrappers behind public properties, and the serializer matches
 * their XML element names.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("SetItemDatas")]
public class SetItemDatas : GameDataBase
{
	/// <summary>
	/// Keyed by SetItemID. It is empty if ArrayDatas is empty, and null if CreateData has never
	/// run.
	/// </summary>
	[XmlIgnore]
	public Dictionary<SetItemID,SetItemData> Datas = null;
	[XmlElement("SetItemData")]
	public SetItemData[] ArrayDatas = null;

	public SetItemDatas()
	{
	}

	public override void CheckValidityInTool()
	{
		Dictionary<SetItemID,SetItemData> dic = new Dictionary<SetItemID,SetItemData>();
		foreach (SetItemData data in ArrayDatas)
		{
			// Keeps the first row per ID. Later copies only produce an error log.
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
		Datas = new Dictionary<SetItemID,SetItemData>();
		foreach (SetItemData data in ArrayDatas)
		{
			if (Datas.ContainsKey(data.ID) == true)
			{
				Debug.LogError(" is duplicated : " + data.ID);
				continue;
			}

			Datas.Add(data.ID, data);
		}
	}

	/// <summary>
	/// A single TryGetValue does the lookup, and a missing id yields null, so callers must handle
	/// that case.
	/// </summary>
	public SetItemData GetData(SetItemID id)
	{
		SetItemData data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class SetItemData
{
	[XmlIgnore]
	[SerializeField]
	private SecureSetItemID m_secureID = new SecureSetItemID();
	/// <summary>
	/// SetGradeIcon is an unwrapped string field, serialized directly.
	/// </summary>
	[XmlElement("SetGradeIcon")]
	public string SetGradeIcon;
	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureName = new SecureStringID();
	/// <summary>
	/// The fields ending in 1 and those ending in 2 share one layout, field for field: piece count,
	/// attribute type, attribute value, start buff, buff and description.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRequirePieceNumber1 = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureAttributeType m_secureAttributeType1 = new SecureAttributeType();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureAttributeValue1 = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureStartBuffId1 = new SecureBuffID();
	[XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId1 = new SecureBuffID();
	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureDescBuffId1 = new SecureStringID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRequirePieceNumber2 = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureAttributeType m_secureAttributeType2 = new SecureAttributeType();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureAttributeValue2 = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureStartBuffId2 = new SecureBuffID();
	[XmlIgnore]
	[SerializeField]
	private SecureBuffID m_secureBuffId2 = new SecureBuffID();
	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureDescBuffId2 = new SecureStringID();
	[XmlElement("Symbol")]
	public SetItemID ID
	{
		get { return (SetItemID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("Name")]
	public StringID Name
	{
		get { return (StringID)m_secureName.GetValue(); }
		set { m_secureName.SetValue((int)value); }
	}
	/// <summary>
	/// Each int property reads and writes through its wrapper, so the row holds no plain copy of
	/// the value.
	/// </summary>
	[XmlElement("RequirePieceNumber1")]
	public int RequirePieceNumber1
	{
		get { return m_secureRequirePieceNumber1.GetValue(); }
		set { m_secureRequirePieceNumber1.SetValue(value); }
	}
	[XmlElement("AttributeType1")]
	public AttributeType AttributeType1
	{
		get { return (AttributeType)m_secureAttributeType1.GetValue(); }
		set { m_secureAttributeType1.SetValue((int)value); }
	}
	[XmlElement("AttributeValue1")]
	public int AttributeValue1
	{
		get { return m_secureAttributeValue1.GetValue(); }
		set { m_secureAttributeValue1.SetValue(value); }
	}
	/// <summary>
	/// The XML element names end in ID while the properties end in Id. XML names are
	/// case-sensitive, so data files must use StartBuffID1, BuffID1 and DescBuffID1 exactly as
	/// written in the attributes.
	/// </summary>
	[XmlElement("StartBuffID1")]
	public BuffID StartBuffId1
	{
		get { return (BuffID)m_secureStartBuffId1.GetValue(); }
		set { m_secureStartBuffId1.SetValue((int)value); }
	}
	[XmlElement("BuffID1")]
	public BuffID BuffId1
	{
		get { return (BuffID)m_secureBuffId1.GetValue(); }
		set { m_secureBuffId1.SetValue((int)value); }
	}
	[XmlElement("DescBuffID1")]
	public StringID DescBuffId1
	{
		get { return (StringID)m_secureDescBuffId1.GetValue(); }
		set { m_secureDescBuffId1.SetValue((int)value); }
	}
	[XmlElement("RequirePieceNumber2")]
	public int RequirePieceNumber2
	{
		get { return m_secureRequirePieceNumber2.GetValue(); }
		set { m_secureRequirePieceNumber2.SetValue(value); }
	}
	[XmlElement("AttributeType2")]
	public AttributeType AttributeType2
	{
		get { return (AttributeType)m_secureAttributeType2.GetValue(); }
		set { m_secureAttributeType2.SetValue((int)value); }
	}
	[XmlElement("AttributeValue2")]
	public int AttributeValue2
	{
		get { return m_secureAttributeValue2.GetValue(); }
		set { m_secureAttributeValue2.SetValue(value); }
	}
	/// <summary>
	/// The second group follows the same pattern, with StartBuffID2, BuffID2 and DescBuffID2 as its
	/// element names.
	/// </summary>
	[XmlElement("StartBuffID2")]
	public BuffID StartBuffId2
	{
		get { return (BuffID)m_secureStartBuffId2.GetValue(); }
		set { m_secureStartBuffId2.SetValue((int)value); }
	}
	[XmlElement("BuffID2")]
	public BuffID BuffId2
	{
		get { return (BuffID)m_secureBuffId2.GetValue(); }
		set { m_secureBuffId2.SetValue((int)value); }
	}
	[XmlElement("DescBuffID2")]
	public StringID DescBuffId2
	{
		get { return (StringID)m_secureDescBuffId2.GetValue(); }
		set { m_secureDescBuffId2.SetValue((int)value); }
	}
}
