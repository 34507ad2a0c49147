/*
 * Loads CharacterData rows from an XML root "CharacterDatas" into ArrayDatas and indexes them by
 * ChrID. CreateData must run before GetData, since Datas is null until then; CheckValidityInTool
 * only logs duplicate IDs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Xml.Serialization.XmlRoot("CharacterDatas")]
[System.Serializable]
public class CharacterDatas : GameDataBase
{
    [System.Xml.Serialization.XmlElement("CharacterData")]
    public CharacterData[] ArrayDatas;

    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<ChrID, CharacterData> Datas;

    public override void CheckValidityInTool()
    {
        Dictionary<ChrID, CharacterData> checkHashID = new Dictionary<ChrID, CharacterData>();

        foreach (var data in ArrayDatas)
        {
            if (checkHashID.ContainsKey(data.ID))
            {
                Debug.LogError(" is duplicated : " + data.ID);
            }
            else
            {
                checkHashID.Add(data.ID, data);
            }
        }
    }

    public override void CreateData()
    {
        Datas = new Dictionary<ChrID, CharacterData>();

        // The first row for each ID is kept; each later duplicate is logged and skipped.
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

    /// <summary>
    /// Returns null for an unknown ChrID instead of throwing.
    /// </summary>
    public CharacterData GetData(ChrID id)
    {
        CharacterData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}
