/*
 * Loads HighclassSpringData rows from XML and indexes them by HighclassSpringDataID. After
 * XmlSerializer fills ArrayDatas, CreateData builds Datas, keeping the first row per ID and
 * logging any later repeat. GetData reads from Datas and returns null when the ID is absent. Each
 * row holds an Icon string plus an ID, an ItemType and two integers; the non-string values sit in
 * wrapper objects behind properties that cast enums to int on write and back on read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("HighclassSpringDatas")]
public class HighclassSpringDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<HighclassSpringDataID, HighclassSpringData> Datas;

    [XmlElement("HighclassSpringData")]
    public HighclassSpringData[] ArrayDatas;

    /// <summary>
    /// Checks only for repeated IDs. It builds a local dictionary, so Datas is left as it was.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var tempDic = new Dictionary<HighclassSpringDataID, HighclassSpringData>();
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

    public override void CreateData()
    {
        Datas = new Dictionary<HighclassSpringDataID, HighclassSpringData>();
        // Datas is rebuilt from scratch, so calling this again after ArrayDatas changes drops
        // stale entries.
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

    public HighclassSpringData GetData(HighclassSpringDataID id)
    {
        HighclassSpringData value;
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}

[Serializable]
public class HighclassSpringData
{
    [XmlElement("Icon")]
    public string Icon;
    [XmlIgnore]
    [SerializeField]
    private SecureHighclassSpringDataID m_secureID = new SecureHighclassSpringDataID();
    [XmlIgnore]
    [SerializeField]
    private SecureItemType m_secureRewardType = new SecureItemType();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRewardTypeID = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRewardNum = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public HighclassSpringDataID ID
    {
        get
        {
            return (HighclassSpringDataID)m_secureID.GetValue();
        }
        set
        {
            m_secureID.SetValue((int)value);
        }
    }
    [XmlElement("RewardType")]
    public ItemType RewardType
    {
        get
        {
            return (ItemType)m_secureRewardType.GetValue();
        }
        set
        {
            m_secureRewardType.SetValue((int)value);
        }
    }
    /// <summary>
    /// This is a plain int rather than an enum, so the XML may give any integer here; nothing in
    /// this class checks it against RewardType.
    /// </summary>
    [XmlElement("RewardTypeID")]
    public int RewardTypeID
    {
        get
        {
            return m_secureRewardTypeID.GetValue();
        }
        set
        {
            m_secureRewardTypeID.SetValue(value);
        }
    }
    [XmlElement("RewardNum")]
    public int RewardNum
    {
        get
        {
            return m_secureRewardNum.GetValue();
        }
        set
        {
            m_secureRewardNum.SetValue(value);
        }
    }
}
