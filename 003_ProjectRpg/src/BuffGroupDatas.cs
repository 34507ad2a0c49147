/*
 * Builds a lookup of BuffGroupData by ID from the BuffGroupDatas XML root. XmlSerializer fills
 * ArrayDatas, CreateData copies it into the Datas dictionary, and GetData returns the matching
 * entry or null.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
[XmlRoot("BuffGroupDatas")]
public class BuffGroupDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<BuffGroupID, BuffGroupData> Datas;

    [XmlElement("BuffGroupData")]
    public BuffGroupData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        var dictionary = new Dictionary<BuffGroupID, BuffGroupData>();
        
        foreach (var data in ArrayDatas)
        {
            if (dictionary.ContainsKey(data.ID))
            {
                Debug.LogError(" is duplicated : " + data.ID);
            }
            else
            {
                dictionary.Add(data.ID, data);
            }
        }
    }

    public override void CreateData()
    {
        // Replaced with a new dictionary on each call, so calling CreateData again rebuilds from
        // the current ArrayDatas instead of adding to the old entries.
        Datas = new Dictionary<BuffGroupID, BuffGroupData>();

        foreach (var data in ArrayDatas)
        {
            if (Datas.ContainsKey(data.ID))
            {
                Debug.LogError(" is duplicated : " + data.ID);
            }
            else
            {
                Datas.Add(data.ID, data);
            }
        }
    }

    public BuffGroupData GetData(BuffGroupID id)
    {
        BuffGroupData value;
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}
