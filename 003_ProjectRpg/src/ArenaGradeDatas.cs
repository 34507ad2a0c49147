/*
 * Indexes ArenaGradeData records read from XML by their ID. CreateData must build Datas before
 * GetData is used, keeping the first record for each ID and logging later duplicates.
 * CheckValidityInTool only logs duplicates.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot ("ArenaGradeDatas")]
public class ArenaGradeDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary <ArenaGradeID, ArenaGradeData> Datas;

	[XmlElement ("ArenaGradeData")]
	public ArenaGradeData[] ArrayDatas;

	 public override void CheckValidityInTool()
	{
		Dictionary <ArenaGradeID, ArenaGradeData> newDatas = new Dictionary <ArenaGradeID, ArenaGradeData> ();
		foreach (ArenaGradeData tempData in ArrayDatas)
		{
			if (newDatas.ContainsKey (tempData.ID))
			{
				Debug.LogError (" is duplicated : " + tempData.ID);
				continue;
			}
			newDatas.Add (tempData.ID, tempData);
		}
	}

	 public override void CreateData()
	{
		Datas = new Dictionary <ArenaGradeID, ArenaGradeData> ();

		foreach (ArenaGradeData data in ArrayDatas)
		{
			if (Datas.ContainsKey (data.ID))
			{
				Debug.LogError (" is duplicated : " + data.ID);
				continue;
			}
			Datas.Add (data.ID, data);

		}
		
	}

	/// <summary>
	/// Returns null for an ID that is absent or was dropped as a duplicate.
	/// </summary>
	public ArenaGradeData GetData (ArenaGradeID id)
	{
		ArenaGradeData data;
		if (Datas.TryGetValue(id, out data))
			return data;
		return null;
	}

}
