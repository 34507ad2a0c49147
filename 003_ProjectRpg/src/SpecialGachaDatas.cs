/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: SpecialGachaDatas.cs
 * Desc 	: SpecialGacha Datas
 *===========================================================================*/

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
[System.Xml.Serialization.XmlRootAttribute("SpecialGachaDatas")]
public class SpecialGachaDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<SpecialGachaID, SpecialGachaData> Datas;

	[XmlElement("SpecialGachaData")]
	public SpecialGachaData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
		Dictionary<SpecialGachaID, SpecialGachaData> tempMap = new Dictionary<SpecialGachaID, SpecialGachaData>();
		
        foreach(SpecialGachaData data in ArrayDatas)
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
		Datas = new Dictionary<SpecialGachaID, SpecialGachaData>();
		
        foreach(SpecialGachaData data in ArrayDatas)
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

    public SpecialGachaData GetData(SpecialGachaID id)
    {
		SpecialGachaData tempData = null;

        if (Datas.TryGetValue(id, out tempData)) {
            return tempData;
        }

        return null;
    }
    
}
