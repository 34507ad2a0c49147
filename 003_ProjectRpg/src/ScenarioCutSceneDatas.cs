/*
 * Loads all cut scenes from a ScenarioCutSceneDatas XML root and indexes them by Id. CreateData
 * builds the Datas lookup that GetData reads. CheckValidityInTool runs the same duplicate check on
 * a throwaway dictionary without touching Datas.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("ScenarioCutSceneDatas")]
public class ScenarioCutSceneDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<int, ScenarioCutSceneData> Datas;

    [XmlElement("ScenarioCutSceneData")]
    public ScenarioCutSceneData[] ArrayCutSceneDatas;

    public override void CreateData()
    {
        Datas = new Dictionary<int, ScenarioCutSceneData>();
        foreach (ScenarioCutSceneData depotData in ArrayCutSceneDatas)
        {
            // On a duplicate Id the first entry wins; each later one is skipped after an error is
            // logged.
            if (Datas.ContainsKey(depotData.Id))
            {
                DalnoTix.LogError(" is duplicated : " + depotData.Id);
                continue;
            }

            Datas.Add(depotData.Id, depotData);
        }
    }

    public override void CheckValidityInTool()
    {
        Dictionary<int, ScenarioCutSceneData> datas = new Dictionary<int, ScenarioCutSceneData>();
        foreach (ScenarioCutSceneData depotData in ArrayCutSceneDatas)
        {
            if (datas.ContainsKey(depotData.Id))
            {
                DalnoTix.LogError(" is duplicated : " + depotData.Id);
                continue;
            }

            datas.Add(depotData.Id, depotData);
        }
    }

    /// <summary>
    /// Returns null for an unknown id; CreateData must have run first so that Datas exists.
    /// </summary>
    public ScenarioCutSceneData GetData(int id)
    {
        ScenarioCutSceneData data;
        if (Datas.TryGetValue(id, out data))
            return data;

        return null;
    }
}
