/*
 * Loads NewUserDailyRewardData rows under a NewUserDailyRewardDatas root into ArrayDatas.
 * CreateData then keys them by their NewUserDailyRewardDataType into Datas, which GetData reads.
 * CheckValidityInTool only reports duplicate keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("NewUserDailyRewardDatas")]
[Serializable]
public class NewUserDailyRewardDatas : GameDataBase
{
	[XmlElement("NewUserDailyRewardData")]
	public NewUserDailyRewardData[] ArrayDatas;

	[XmlIgnore]
	public Dictionary<NewUserDailyRewardDataType, NewUserDailyRewardData> Datas;

	public override void CheckValidityInTool()
	{
		// A scratch dictionary used only for duplicate detection. A null ArrayDatas, or a null row
		// in it, throws before anything is logged.
		Dictionary<NewUserDailyRewardDataType, NewUserDailyRewardData> dictionary = new Dictionary<NewUserDailyRewardDataType, NewUserDailyRewardData>();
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
		// The first row per key is kept, and each later row with the same key is logged and left
		// out of Datas.
		this.Datas = new Dictionary<NewUserDailyRewardDataType, NewUserDailyRewardData>();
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

	public NewUserDailyRewardData GetData(NewUserDailyRewardDataType id)
	{
		NewUserDailyRewardData result;
		// Returns null when the key is missing, and throws if CreateData has not filled Datas yet.
		return (!this.Datas.TryGetValue(id, out result)) ? null : result;
	}
}
