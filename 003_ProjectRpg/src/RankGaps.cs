/*
 * Loads a table of rank gap rows from XML into ArrayDatas. CreateData then indexes the rows by
 * CharacterRankID in Datas so that GetData can look one up. CheckValidityInTool runs the same
 * duplicate check but keeps no result. Each row keeps its values in private wrapper objects behind
 * typed public properties.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("RankGaps")]
public class RankGaps : GameDataBase
{
	[XmlIgnore]
	public Dictionary<CharacterRankID,RankGap> Datas = null;
	[XmlElement("RankGap")]
	public RankGap[] ArrayDatas = null;

	public RankGaps()
	{
	}

	public override void CheckValidityInTool()
	{
		Dictionary<CharacterRankID,RankGap> dic = new Dictionary<CharacterRankID,RankGap>();
		foreach (RankGap data in ArrayDatas)
		{
			// Duplicates keep the first row: for IDs [A, B, A], dic ends with A and B, and one
			// error is logged for the second A.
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
		Datas = new Dictionary<CharacterRankID,RankGap>();
		foreach (RankGap data in ArrayDatas)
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
	/// CreateData must have run first, because Datas starts null and TryGetValue on it would throw.
	/// An unknown id returns null instead of throwing.
	/// </summary>
	public RankGap GetData(CharacterRankID id)
	{
		RankGap data = null;
		return Datas.TryGetValue(id, out data) ? data : null;
	}
}

[System.Serializable]
public class RankGap
{
	[XmlIgnore]
	[SerializeField]
	private SecureCharacterRankID m_secureID = new SecureCharacterRankID();
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);
	[XmlIgnore]
	[SerializeField]
	private SecureFloat m_secureGap = new SecureFloat(SecureID.GameData);
	/// <summary>
	/// The XML element Symbol feeds this enum ID, which is stored as an int in the wrapper and cast
	/// back on read.
	/// </summary>
	[XmlElement("Symbol")]
	public CharacterRankID ID
	{
		get { return (CharacterRankID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[XmlElement("NoID")]
	public int NoID
	{
		get { return m_secureNoID.GetValue(); }
		set { m_secureNoID.SetValue(value); }
	}
	[XmlElement("Gap")]
	public float Gap
	{
		get { return m_secureGap.GetValue(); }
		set { m_secureGap.SetValue(value); }
	}
}
