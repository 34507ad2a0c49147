/*
 * Loads CharacterLevelData rows from XML as repeated CharacterLevelData elements directly under a
 * CharacterLevelDatas root, then indexes them by ID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[System.Xml.Serialization.XmlRoot("CharacterLevelDatas")]
public class CharacterLevelDatas : GameDataBase
{
	[System.Xml.Serialization.XmlIgnore]
	public Dictionary<CharacterLevelID, CharacterLevelData> Datas;

	[System.Xml.Serialization.XmlElement("CharacterLevelData")]
	public CharacterLevelData[] ArrayDatas;
	
	/// <summary>
	/// Only reports duplicate IDs through Debug.LogError, using a throwaway dictionary; Datas is
	/// left untouched.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dict = new Dictionary<CharacterLevelID, CharacterLevelData>();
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
	/// Must run before GetData, which otherwise dereferences a null Datas. For IDs A, B, A, the
	/// second A is logged and skipped, so the first row wins.
	/// </summary>
	public override void CreateData()
	{
		this.Datas = new Dictionary<CharacterLevelID, CharacterLevelData>();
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
	/// Returns null for an unknown ID instead of throwing.
	/// </summary>
	public CharacterLevelData GetData(CharacterLevelID id)
	{
		CharacterLevelData data;
		return this.Datas.TryGetValue(id, out data) ? data : null;
	}
}
