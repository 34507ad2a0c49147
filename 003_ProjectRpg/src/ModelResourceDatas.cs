/*
 * Loads every ModelResourceData row under a ModelResourceDatas XML root into ArrayDatas.
 * CreateData then indexes the rows by ID into Datas, which GetData reads. CheckValidityInTool runs
 * the same duplicate scan but keeps no result.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("ModelResourceDatas")]
[Serializable]
public class ModelResourceDatas : GameDataBase
{
	[XmlElement("ModelResourceData")]
	public ModelResourceData[] ArrayDatas;

	[XmlIgnore]
	public Dictionary<ModelResourceDataID, ModelResourceData> Datas;

	public override void CheckValidityInTool()
	{
		// This local dictionary exists only to spot repeated IDs and is dropped when the method
		// returns. ArrayDatas must be non-null here, or reading Length throws.
		Dictionary<ModelResourceDataID, ModelResourceData> dictionary = new Dictionary<ModelResourceDataID, ModelResourceData>();
		int j = 0;
		int num = this.ArrayDatas.Length;
		while (j < num)
		{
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
		// Datas is rebuilt from scratch on each call. With IDs [A, B, A], Datas gets A from index
		// 0 and then B, while index 2 logs one error and is skipped.
		this.Datas = new Dictionary<ModelResourceDataID, ModelResourceData>();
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

	public ModelResourceData GetData(ModelResourceDataID id)
	{
		ModelResourceData result;
		// Returns null for an unknown ID. Datas is null until CreateData has run, so calling this
		// earlier throws.
		return (!this.Datas.TryGetValue(id, out result)) ? null : result;
	}
}
