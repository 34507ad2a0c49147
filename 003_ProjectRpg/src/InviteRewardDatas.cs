/*
 * Loads invite reward rows from XML and indexes them by InviteRewardID. XmlSerializer fills
 * ArrayDatas, and CreateData then builds Datas for GetData. GetData returns null for an ID absent
 * from Datas and throws if Datas was never built. Each row carries an InviteNum, an ItemType
 * RewardType, an int RewardID and a RewardNum, all held in wrapper objects behind properties that
 * convert to and from int.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("InviteRewardDatas")]
public class InviteRewardDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<InviteRewardID, InviteRewardData> Datas;

    [XmlElement("InviteRewardData")]
    public InviteRewardData[] ArrayDatas;

    /// <summary>
    /// A tool-side pass that logs each ID seen for the second or a later time, using a dictionary
    /// that is discarded at return.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var tempDic = new Dictionary<InviteRewardID, InviteRewardData>();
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
        Datas = new Dictionary<InviteRewardID, InviteRewardData>();
        // For entries whose IDs run X, Y, Y, Y, Datas gets two entries and two errors are logged,
        // one for each extra copy of Y.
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

    public InviteRewardData GetData(InviteRewardID id)
    {
        InviteRewardData value;
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}

[Serializable]
public class InviteRewardData
{
    /// <summary>
    /// Created inline so that the setter always has an object to write into during XML loading.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureInviteRewardID m_secureID = new SecureInviteRewardID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureInviteNum = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// RewardType and RewardID are stored separately. RewardID is an int with no enum, and no code
    /// here checks that the pair is consistent.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureItemType m_secureRewardType = new SecureItemType();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRewardID = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRewardNum = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public InviteRewardID ID
    {
        get
        {
            return (InviteRewardID)m_secureID.GetValue();
        }
        set
        {
            m_secureID.SetValue((int)value);
        }
    }
    [XmlElement("InviteNum")]
    public int InviteNum
    {
        get
        {
            return m_secureInviteNum.GetValue();
        }
        set
        {
            m_secureInviteNum.SetValue(value);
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
    [XmlElement("RewardID")]
    public int RewardID
    {
        get
        {
            return m_secureRewardID.GetValue();
        }
        set
        {
            m_secureRewardID.SetValue(value);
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
