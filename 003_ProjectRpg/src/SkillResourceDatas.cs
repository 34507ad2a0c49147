/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: SkillResourceDatas.cs
 * Desc 	: SkillResource Datas
 *===========================================================================*/

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
[System.Xml.Serialization.XmlRootAttribute("SkillResourceDatas")]
public class SkillResourceDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<SkillID, SkillResourceData> Datas;

	[XmlElement("SkillResourceData")]
	public SkillResourceData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
		Dictionary<SkillID, SkillResourceData> tempMap = new Dictionary<SkillID, SkillResourceData>();
		
        foreach(SkillResourceData data in ArrayDatas)
        {
	        if(tempMap.ContainsKey(data.ID))
	        {
		        Debug.LogError(" is duplicated : " + data.ID);
	        }
	        else
	        {
				tempMap.Add(data.ID, data);
	        }
        }
    }

    public override void CreateData()
    {
		Datas = new Dictionary<SkillID, SkillResourceData>();
		
        foreach(SkillResourceData data in ArrayDatas)
        {
	        if(Datas.ContainsKey(data.ID))
	        {
		        Debug.LogError(" is duplicated : " + data.ID);
	        }
	        else
	        {
				Datas.Add(data.ID, data);
	        }
        }
    }

    public SkillResourceData GetData(SkillID id)
    {
		SkillResourceData tempData = null;

        if (Datas.TryGetValue(id, out tempData)) {
            return tempData;
        }

        return null;
    }
    
}
