/*
 * Loads MoonStoneData rows under a MoonStoneDatas root into ArrayDatas. CreateData then indexes
 * them by ID into Datas for GetData to use. CheckValidityInTool repeats the duplicate scan into a
 * local dictionary and discards it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("MoonStoneDatas")]
[Serializable]
public class MoonStoneDatas : GameDataBase
{
	[XmlElement("MoonStoneData")]
	public MoonStoneData[] ArrayDatas;

	[XmlIgnore]
	public Dictionary<MoonStoneID, MoonStoneData> Datas;

	public override void CheckValidityInTool()
	{
		Dictionary<MoonStoneID, MoonStoneData> dictionary = new Dictionary<MoonStoneID, MoonStoneData>();
		int j = 0;
		int num = this.ArrayDatas.Length;
		while (j < num)
		{
			// The first row with a given ID wins. Each later repeat logs one error that shows the
			// ID's enum name, or its number if the value has no name.
			if (dictionary.ContainsKey(this.ArrayDatas[j].ID))
			{
				Debug.LogError(" is duplicated : " + this.ArrayDatas[j].ID);
			}
			else
			{
				dictionary.Add(this.ArrayDatas[j].ID, this.ArrayDatas[j]);
			}
			j++;
		}
	}

	public override void CreateData()
	{
		// If ArrayDatas is empty, Datas ends up as an empty dictionary and GetData returns null
		// for every ID.
		this.Datas = new Dictionary<MoonStoneID, MoonStoneData>();
		int i = 0;
		int num = this.ArrayDatas.Length;
		while (i < num)
		{
			if (this.Datas.ContainsKey(this.ArrayDatas[i].ID))
			{
				Debug.LogError(" is duplicated : " + this.ArrayDatas[i].ID);
			}
			else
			{
				this.Datas.Add(this.ArrayDatas[i].ID, this.ArrayDatas[i]);
			}
			i++;
		}
	}

	/// <summary>
	/// Datas must already be built by CreateData; before that it is null and this lookup throws.
	/// </summary>
	public MoonStoneData GetData(MoonStoneID id)
	{
		MoonStoneData result;
		return (!this.Datas.TryGetValue(id, out result)) ? null : result;
	}
}
