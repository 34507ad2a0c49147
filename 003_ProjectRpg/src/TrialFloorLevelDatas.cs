/*
 * Holds the trial floor level table, keyed by TrialFloorLevelID and loaded from
 * TrialFloorLevelData XML elements into ArrayDatas. CreateData builds the Datas dictionary,
 * logging and skipping repeated IDs, and GetData returns the matching entry or null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
//------------------------------------------------------------------
//(주의) xml 컨버팅시 자동으로 만들어지는 코드입니다.수정하지 마세요.
//------------------------------------------------------------------
[System.SerializableAttribute()]
[XmlRootAttribute("TrialFloorLevelDatas")]
public class TrialFloorLevelDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<TrialFloorLevelID, TrialFloorLevelData> Datas;
    [XmlElement("TrialFloorLevelData")]
    public TrialFloorLevelData[] ArrayDatas;
    public TrialFloorLevelDatas() { }
    /// <summary>
    /// Reports duplicates only. Unlike CreateData it never assigns Datas, so calling GetData after
    /// this alone throws.
    /// </summary>
    public override void CheckValidityInTool()
    {
    Dictionary<TrialFloorLevelID, TrialFloorLevelData> datasArray = new Dictionary<TrialFloorLevelID, TrialFloorLevelData>();
    foreach (TrialFloorLevelData data in ArrayDatas)
    {
    if (datasArray.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    datasArray.Add(data.ID,data);
    }
    }
    public override void CreateData()
    {
    Datas = new Dictionary<TrialFloorLevelID, TrialFloorLevelData>();
    foreach (TrialFloorLevelData data in ArrayDatas)
    {
    if (Datas.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    Datas.Add(data.ID,data);
    }
    }
    /// <summary>
    /// CreateData must run first, since Datas starts null.
    /// </summary>
    public TrialFloorLevelData GetData(TrialFloorLevelID id)
    {
    TrialFloorLevelData result;
    return Datas.TryGetValue(id, out result) == true ? result : null;
    }
}
