/*
 * Loads the guild attendance table. ArrayDatas is filled from GuildAttendanceData XML elements,
 * CreateData indexes the rows by their ID into Datas, and GetData looks an ID up there, returning
 * null when it is absent. CheckValidityInTool only logs duplicate IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GuildAttendanceDatas")]
public class GuildAttendanceDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<GuildAttendanceID, GuildAttendanceData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GuildAttendanceData")]
    public GuildAttendanceData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        Dictionary<GuildAttendanceID, GuildAttendanceData> hashSet = new Dictionary<GuildAttendanceID, GuildAttendanceData>();
        for (int i = 0; i < ArrayDatas.Length; ++i)
        {
            if (hashSet.ContainsKey(ArrayDatas[i].ID))
            {
                UnityEngine.Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
            }
            else
            {
                hashSet.Add(ArrayDatas[i].ID, ArrayDatas[i]);
            }
        }
    }

    public override void CreateData()
    {
        // Rebuilt on each call. Duplicates keep the first row, so for IDs [G1, G1] Datas holds the
        // row at index 0 and one error is logged.
        Datas = new Dictionary<GuildAttendanceID, GuildAttendanceData>();
        for (int i = 0; i < ArrayDatas.Length; ++i)
        {
            if (Datas.ContainsKey(ArrayDatas[i].ID))
            {
                UnityEngine.Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
            }
            else
            {
                Datas.Add(ArrayDatas[i].ID, ArrayDatas[i]);
            }
        }
    }

    public GuildAttendanceData GetData(GuildAttendanceID id)
    {
        GuildAttendanceData data;
        // Needs CreateData to have run, since Datas starts unset.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}
