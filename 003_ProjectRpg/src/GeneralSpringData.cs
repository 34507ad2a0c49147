/*
 * Loads the spring reward table the same way. ArrayDatas comes from GeneralSpringData XML
 * elements, CreateData indexes it by ID into Datas, and GetData answers lookups from Datas,
 * returning null for unknown IDs. CheckValidityInTool only logs duplicate IDs. Each row holds an
 * icon string, a reward type, a reward type ID and a reward count, the last four in wrapper fields
 * behind casting properties.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GeneralSpringDatas")]
public class GeneralSpringDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<GeneralSpringDataID, GeneralSpringData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GeneralSpringData")]
    public GeneralSpringData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        // Reads ArrayDatas.Length with no null check, so ArrayDatas must be set before this runs.
        Dictionary<GeneralSpringDataID, GeneralSpringData> hashSet = new Dictionary<GeneralSpringDataID, GeneralSpringData>();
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
        Datas = new Dictionary<GeneralSpringDataID, GeneralSpringData>();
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

    public GeneralSpringData GetData(GeneralSpringDataID id)
    {
        GeneralSpringData data;
        // Lookup needs Datas built by CreateData; an ID missing from it yields null rather than an
        // exception.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[Serializable]
public class GeneralSpringData
{
    /// <summary>
    /// Icon is the one plain field, read and written directly by the serializer without a wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Icon")]
    public string Icon;
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureGeneralSpringDataID m_secureID = new SecureGeneralSpringDataID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureItemType m_secureRewardType = new SecureItemType();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureRewardTypeID = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureRewardNum = new SecureInteger(SecureID.GameData);

    [System.Xml.Serialization.XmlElementAttribute("Symbol")]
    public GeneralSpringDataID ID{ get{ return (GeneralSpringDataID)m_secureID.GetValue();} set{ m_secureID.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("RewardType")]
    public ItemType RewardType{ get{ return (ItemType)m_secureRewardType.GetValue();} set{ m_secureRewardType.SetValue((int)value);} }
    /// <summary>
    /// RewardTypeID is a plain int, not an enum, so no cast happens between the property and its
    /// wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("RewardTypeID")]
    public int RewardTypeID{ get{ return m_secureRewardTypeID.GetValue();} set{ m_secureRewardTypeID.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("RewardNum")]
    public int RewardNum{ get{ return m_secureRewardNum.GetValue();} set{ m_secureRewardNum.SetValue(value);} }
}
