/*
 * Indexes ModelData rows loaded from XML by ModelDataID. XmlSerializer fills ArrayDatas,
 * CreateData builds Datas keeping the first row per ID and logging repeats, and GetData returns
 * the row or null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("ModelDatas")]
public class ModelDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<ModelDataID, ModelData> Datas;

    [XmlElement("ModelData")]
    public ModelData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        var tempDic = new Dictionary<ModelDataID, ModelData>();
        foreach (var item in ArrayDatas)
        {
            if (tempDic.ContainsKey(item.ID))
            {
                Debug.LogError(" is duplicated : " + item.ID);
            }
            else
            {
                tempDic.Add(item.ID, item);
            }
        }
    }

    /// <summary>
    /// Must run before GetData, which throws while Datas is still null. A null ArrayDatas makes the
    /// loop throw.
    /// </summary>
    public override void CreateData()
    {
        Datas = new Dictionary<ModelDataID, ModelData>();
        foreach (var item in ArrayDatas)
        {
            if (Datas.ContainsKey(item.ID))
            {
                Debug.LogError(" is duplicated : " + item.ID);
            }
            else
            {
                Datas.Add(item.ID, item);
            }
        }
    }

    public ModelData GetData(ModelDataID id)
    {
        ModelData value;
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}
