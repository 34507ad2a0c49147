/*
 * Loads CharacterRankData rows as repeated CharacterRankData elements under a CharacterRankDatas
 * root and indexes them by ID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[System.Xml.Serialization.XmlRoot("CharacterRankDatas")]
public class CharacterRankDatas : GameDataBase
{
	[System.Xml.Serialization.XmlIgnore]
	public Dictionary<CharacterRankID, CharacterRankData> Datas;

	[System.Xml.Serialization.XmlElement("CharacterRankData")]
	public CharacterRankData[] ArrayDatas;
	
	/// <summary>
	/// Validation only: duplicates are logged and Datas is not built, and a null ArrayDatas throws
	/// in the foreach.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dict = new Dictionary<CharacterRankID, CharacterRankData>();
		foreach (var data in this.ArrayDatas)
		{
			if (dict.ContainsKey(data.ID))
			{
				Debug.LogError(" is duplicated : " + data.ID.ToString());
				continue;
			}
			
			dict.Add(data.ID, data);
		}
	}
	
	/// <summary>
	/// Replaces Datas on each call; later duplicates are logged and skipped, so the first row with
	/// an ID is kept.
	/// </summary>
	public override void CreateData()
	{
		this.Datas = new Dictionary<CharacterRankID, CharacterRankData>();
		foreach (var data in this.ArrayDatas)
		{
			if (this.Datas.ContainsKey(data.ID))
			{
				Debug.LogError(" is duplicated : " + data.ID.ToString());
				continue;
			}
			
			this.Datas.Add(data.ID, data);
		}
	}
	
	/// <summary>
	/// Needs CreateData to have run first.
	/// </summary>
	public CharacterRankData GetData(CharacterRankID id)
	{
		CharacterRankData data;
		return this.Datas.TryGetValue(id, out data) ? data : null;
	}
}
