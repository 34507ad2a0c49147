/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: StringConstantDatas.cs
 * Desc 	: StringConstant Datas
 *===========================================================================*/

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
[System.Xml.Serialization.XmlRootAttribute("StringConstantDatas")]
public class StringConstantDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<StringConstantID, StringConstantData> Datas;

	[XmlElement("StringConstantData")]
	public StringConstantData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
		Dictionary<StringConstantID, StringConstantData> tempMap = new Dictionary<StringConstantID, StringConstantData>();
		
        foreach(StringConstantData data in ArrayDatas)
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
		Datas = new Dictionary<StringConstantID, StringConstantData>();
		
        foreach(StringConstantData data in ArrayDatas)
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

    public StringConstantData GetData(StringConstantID id)
    {
		StringConstantData tempData = null;

        if (Datas.TryGetValue(id, out tempData)) {
            return tempData;
        }

        return null;
    }
    
}
