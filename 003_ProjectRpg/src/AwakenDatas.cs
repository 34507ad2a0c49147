/*
 * Holds AwakenData rows from the AwakenDatas XML root. CreateData turns ArrayDatas into the Datas
 * dictionary keyed by ID, which GetData reads. CheckValidityInTool runs the same duplicate check
 * on a throwaway dictionary without touching Datas.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
[XmlRoot("AwakenDatas")]
public class AwakenDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<AwakenID, AwakenData> Datas;

    [XmlElement("AwakenData")]
    public AwakenData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        var dictionary = new Dictionary<AwakenID, AwakenData>();
        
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
        Datas = new Dictionary<AwakenID, AwakenData>();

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

    public AwakenData GetData(AwakenID id)
    {
        AwakenData value;
        // Returns null for an unknown ID instead of throwing. Datas is null until CreateData runs,
        // so calling this first throws a NullReferenceException.
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}
