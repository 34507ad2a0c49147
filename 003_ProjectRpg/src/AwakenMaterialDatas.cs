/*
 * Indexes AwakenMaterialData rows from the AwakenMaterialDatas XML root by ID, in the same three
 * steps as the other collections. CheckValidityInTool is an optional duplicate check, CreateData
 * builds Datas, and GetData then does the lookups.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
[XmlRoot("AwakenMaterialDatas")]
public class AwakenMaterialDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<AwakenMaterialID, AwakenMaterialData> Datas;

    [XmlElement("AwakenMaterialData")]
    public AwakenMaterialData[] ArrayDatas;

    /// <summary>
    /// Only logs duplicates through Debug.LogError and then discards its dictionary, so it neither
    /// stops processing nor changes Datas. ArrayDatas must be non-null, or the foreach throws.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var dictionary = new Dictionary<AwakenMaterialID, AwakenMaterialData>();
        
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
        Datas = new Dictionary<AwakenMaterialID, AwakenMaterialData>();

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

    public AwakenMaterialData GetData(AwakenMaterialID id)
    {
        AwakenMaterialData value;
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}
