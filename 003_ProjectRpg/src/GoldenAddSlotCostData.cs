/*
 * Loads the add-slot cost table. ArrayDatas comes from GoldenAddSlotCostData XML elements,
 * CreateData indexes the rows by ID into Datas, and GetData returns the row for an ID or null.
 * Each row pairs a cost type, given as an ItemType, with an integer cost, both held in wrapper
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GoldenAddSlotCostDatas")]
public class GoldenAddSlotCostDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<GoldenAddSlotID, GoldenAddSlotCostData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GoldenAddSlotCostData")]
    public GoldenAddSlotCostData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        Dictionary<GoldenAddSlotID, GoldenAddSlotCostData> hashSet = new Dictionary<GoldenAddSlotID, GoldenAddSlotCostData>();
        // Loops over ArrayDatas without a null check and logs each repeated ID instead of
        // stopping, leaving the duplicates in the array.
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
        // Replaced on each call. With IDs [S1, S2, S1], Datas keeps the first S1 row and S2, and
        // one error is logged.
        Datas = new Dictionary<GoldenAddSlotID, GoldenAddSlotCostData>();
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

    public GoldenAddSlotCostData GetData(GoldenAddSlotID id)
    {
        GoldenAddSlotCostData data;
        // Needs Datas from CreateData; unknown IDs give null.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[Serializable]
public class GoldenAddSlotCostData
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureGoldenAddSlotID m_secureID = new SecureGoldenAddSlotID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureItemType m_secureCostType = new SecureItemType();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureCost = new SecureInteger(SecureID.GameData);

    [System.Xml.Serialization.XmlElementAttribute("Symbol")]
    public GoldenAddSlotID ID{ get{ return (GoldenAddSlotID)m_secureID.GetValue();} set{ m_secureID.SetValue((int)value);} }
    /// <summary>
    /// The enum is cast to int on set and back on get; Cost itself is a plain integer with no range
    /// check here.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("CostType")]
    public ItemType CostType{ get{ return (ItemType)m_secureCostType.GetValue();} set{ m_secureCostType.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("Cost")]
    public int Cost{ get{ return m_secureCost.GetValue();} set{ m_secureCost.SetValue(value);} }
}
