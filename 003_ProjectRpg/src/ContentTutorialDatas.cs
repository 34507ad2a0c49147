/*
 * Loads ContentTutorialData rows as repeated ContentTutorialData elements under a
 * ContentTutorialDatas root and indexes them by their ID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[System.Xml.Serialization.XmlRoot("ContentTutorialDatas")]
public class ContentTutorialDatas : GameDataBase
{
	[System.Xml.Serialization.XmlIgnore]
	public Dictionary<ContentTutorialID, ContentTutorialData> Datas;

	[System.Xml.Serialization.XmlElement("ContentTutorialData")]
	public ContentTutorialData[] ArrayDatas;
	
	public override void CheckValidityInTool()
	{
		var dict = new Dictionary<ContentTutorialID, ContentTutorialData>();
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
	/// GetData depends on this having run, since Datas stays null until then; a null ArrayDatas
	/// throws in the foreach.
	/// </summary>
	public override void CreateData()
	{
		this.Datas = new Dictionary<ContentTutorialID, ContentTutorialData>();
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
	
	public ContentTutorialData GetData(ContentTutorialID id)
	{
		// TryGetValue keeps a missing ID from throwing; callers get null and must check for it.
		ContentTutorialData data;
		return this.Datas.TryGetValue(id, out data) ? data : null;
	}
}
