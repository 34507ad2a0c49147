/*
 * Loads CharacterSlotData rows as repeated CharacterSlotData elements under a CharacterSlotDatas
 * root and indexes them by ID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[System.Xml.Serialization.XmlRoot("CharacterSlotDatas")]
public class CharacterSlotDatas : GameDataBase
{
	[System.Xml.Serialization.XmlIgnore]
	public Dictionary<CharacterSlotID, CharacterSlotData> Datas;

	[System.Xml.Serialization.XmlElement("CharacterSlotData")]
	public CharacterSlotData[] ArrayDatas;
	
	/// <summary>
	/// Reports duplicate IDs with Debug.LogError only; the local dictionary is discarded when the
	/// method returns.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dict = new Dictionary<CharacterSlotID, CharacterSlotData>();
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
	/// Rebuilds Datas from ArrayDatas; an empty array gives an empty map, so every GetData call
	/// then returns null.
	/// </summary>
	public override void CreateData()
	{
		this.Datas = new Dictionary<CharacterSlotID, CharacterSlotData>();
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
	
	public CharacterSlotData GetData(CharacterSlotID id)
	{
		CharacterSlotData data;
		return this.Datas.TryGetValue(id, out data) ? data : null;
	}
}
