/*
 * Loads event mission rows from XML and indexes them by EventMissionID. XmlSerializer fills
 * ArrayDatas, and CreateData builds Datas from it, keeping the first row for each ID and logging
 * repeats. GetData reads Datas and returns null for an unknown ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("EventMissionDatas")]
public class EventMissionDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<EventMissionID, EventMissionData> Datas;

    [XmlElement("EventMissionData")]
    public EventMissionData[] ArrayDatas;

    public EventMissionDatas()
    {
    }

    /// <summary>
    /// Applies the same duplicate rule in a local map that is discarded, so it can run before
    /// CreateData without touching Datas.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<EventMissionID, EventMissionData> tempCacheDatas = new Dictionary<EventMissionID, EventMissionData>();

        foreach (EventMissionData data in ArrayDatas)
        {
            if(tempCacheDatas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                tempCacheDatas.Add(data.ID, data);
        }
    }

    public override void CreateData()
    {
        Datas = new Dictionary<EventMissionID, EventMissionData>();

        foreach (EventMissionData data in ArrayDatas)
        {
            if (Datas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                Datas.Add(data.ID, data);
        }
    }

    public EventMissionData GetData(EventMissionID id)
    {
        EventMissionData result;
        if (Datas.TryGetValue(id, out result))
            return result;

        return null;
    }
}
