/*
 * Loads wish spring records from XML into ArrayDatas and, once CreateData runs, indexes them by
 * WishSpringID in Datas for GetData. CreateData and the tool-only CheckValidityInTool both log
 * repeated IDs and keep the first record.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("WishSpringDatas")]
[Serializable()]
public class WishSpringDatas : GameDataBase
{
	[XmlIgnoreAttribute]
	public Dictionary<WishSpringID, WishSpringData> 	Datas;

	[XmlElement("WishSpringData")]
    public WishSpringData[] ArrayDatas;

	public override void CheckValidityInTool()
	{
        Dictionary<WishSpringID, WishSpringData> check = new Dictionary<WishSpringID, WishSpringData>();
        
        for (int i = 0; i < ArrayDatas.Length; ++i )
        {
            if ( check.ContainsKey( ArrayDatas[i].ID ) == true )
            {
                Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
                continue;
            }

            check.Add(ArrayDatas[i].ID, ArrayDatas[i]);
        }
	}

	public override void CreateData()
	{
		Datas = new Dictionary<WishSpringID, WishSpringData>();

        for (int i = 0; i < ArrayDatas.Length; ++i )
        {
            if ( Datas.ContainsKey( ArrayDatas[i].ID ) == true )
            {
                Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
                continue;
            }

            Datas.Add(ArrayDatas[i].ID, ArrayDatas[i]);
        }
	}

	public WishSpringData GetData(WishSpringID id)
	{
		WishSpringData retValue = null;
		// Returns null for an ID absent from Datas. Before CreateData, Datas is null and this call
		// throws.
		if (Datas.TryGetValue(id, out retValue) == false)
			return null;
			
		return retValue;		
	}
};
