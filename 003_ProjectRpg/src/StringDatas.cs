/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: StringDatas.cs
 * Desc 	: String Datas
 *===========================================================================*/

using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
[System.Xml.Serialization.XmlRootAttribute("StringDatas")]
public class StringDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary<StringID, StringData> Datas;

	[XmlElement("StringData")]
	public StringData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
		Dictionary<StringID, StringData> tempMap = new Dictionary<StringID, StringData>();
		
        foreach(StringData data in ArrayDatas)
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
		Datas = new Dictionary<StringID, StringData>();
		
        foreach(StringData data in ArrayDatas)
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

    public StringData GetData(StringID id)
    {
		StringData tempData = null;

        if (Datas.TryGetValue(id, out tempData)) {
            return tempData;
        }

        return null;
    }
    
}
