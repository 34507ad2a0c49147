/*
 * Loads an array of ArenaRivalData from the ArenaRivalDatas XML root and indexes it by ID.
 * CheckValidityInTool only reports duplicate IDs. CreateData must run before GetData because it
 * builds the Datas dictionary that GetData reads.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
[XmlRoot("ArenaRivalDatas")]
public class ArenaRivalDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<ArenaRivalID, ArenaRivalData> Datas;

    [XmlElement("ArenaRivalData")]
    public ArenaRivalData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        var dictionary = new Dictionary<ArenaRivalID, ArenaRivalData>();
        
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
        Datas = new Dictionary<ArenaRivalID, ArenaRivalData>();

        foreach (var data in ArrayDatas)
        {
            // On a duplicate ID the first entry stays and later ones are only logged. For example,
            // with IDs A, B, A the dictionary holds two entries and one error is logged.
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

    public ArenaRivalData GetData(ArenaRivalID id)
    {
        ArenaRivalData value;
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}
