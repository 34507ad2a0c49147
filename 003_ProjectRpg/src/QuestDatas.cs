/*
 * Reads QuestData rows under a QuestDatas XML root into ArrayDatas. CreateData then indexes them
 * by ID into Datas, and GetData looks them up there. CheckValidityInTool repeats the duplicate
 * scan into a local dictionary and keeps nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("QuestDatas")]
[Serializable]
public class QuestDatas : GameDataBase
{
	[XmlElement("QuestData")]
	public QuestData[] ArrayDatas;

	[XmlIgnore]
	public Dictionary<QuestID, QuestData> Datas;

	public override void CheckValidityInTool()
	{
		Dictionary<QuestID, QuestData> dictionary = new Dictionary<QuestID, QuestData>();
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
		this.Datas = new Dictionary<QuestID, QuestData>();
		int i = 0;
		// ArrayDatas must be non-null and must hold no null rows, or reading Length or ID throws
		// before any duplicate is reported.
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

	public QuestData GetData(QuestID id)
	{
		QuestData result;
		// Returns null for an unknown QuestID. Datas is null until CreateData runs, so calling
		// this earlier throws.
		return (!this.Datas.TryGetValue(id, out result)) ? null : result;
	}
}
