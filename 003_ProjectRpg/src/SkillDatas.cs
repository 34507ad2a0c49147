/*
 * Loads all skills from a SkillDatas XML root and indexes them by SkillID. CheckValidityInTool
 * only reports duplicate IDs using a local dictionary. CreateData fills Datas, which GetData then
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("SkillDatas")]
public class SkillDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<SkillID, SkillData> Datas;

    [XmlElement("SkillData")]
    public SkillData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        Dictionary<SkillID, SkillData> datas = new Dictionary<SkillID, SkillData>();

        foreach (SkillData depotData in ArrayDatas)
        {
            if (datas.ContainsKey(depotData.Id))
            {
                DalnoTix.LogError(" is duplicated : " + depotData.Id);
                continue;
            }

            datas.Add(depotData.Id, depotData);
        }
    }

    public override void CreateData()
    {
        Datas = new Dictionary<SkillID, SkillData>();
        foreach (SkillData depotData in ArrayDatas)
        {
            // Keeps the first SkillData for a repeated ID and logs each later one.
            if (Datas.ContainsKey(depotData.Id))
            {
                DalnoTix.LogError(" is duplicated : " + depotData.Id);
                continue;
            }

            Datas.Add(depotData.Id, depotData);
        }
    }

    /// <summary>
    /// Returns null when the id is absent; CreateData must have run so that Datas is not null.
    /// </summary>
    public SkillData GetData(SkillID id)
    {
        SkillData data;
        if (Datas.TryGetValue(id, out data))
            return data;

        return null;
    }
}
