/*
 * Loads CharacterStorageSlotData rows as repeated CharacterStorageSlotData elements under a
 * CharacterStorageSlotDatas root and indexes them by ID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[System.Xml.Serialization.XmlRoot("CharacterStorageSlotDatas")]
public class CharacterStorageSlotDatas : GameDataBase
{
	[System.Xml.Serialization.XmlIgnore]
	public Dictionary<CharacterStorageSlotID, CharacterStorageSlotData> Datas;

	[System.Xml.Serialization.XmlElement("CharacterStorageSlotData")]
	public CharacterStorageSlotData[] ArrayDatas;
	
	/// <summary>
	/// A dry run of the CreateData loop that only logs duplicate IDs; it leaves Datas unset.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dict = new Dictionary<CharacterStorageSlotID, CharacterStorageSlotData>();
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
	
	public override void CreateData()
	{
		this.Datas = new Dictionary<CharacterStorageSlotID, CharacterStorageSlotData>();
		foreach (var data in this.ArrayDatas)
		{
			// The duplicate check comes before Add because Dictionary.Add throws ArgumentException
			// on an existing key; here the duplicate is logged and the first row kept.
			if (this.Datas.ContainsKey(data.ID))
			{
				Debug.LogError(" is duplicated : " + data.ID.ToString());
				continue;
			}
			
			this.Datas.Add(data.ID, data);
		}
	}
	
	public CharacterStorageSlotData GetData(CharacterStorageSlotID id)
	{
		CharacterStorageSlotData data;
		return this.Datas.TryGetValue(id, out data) ? data : null;
	}
}
