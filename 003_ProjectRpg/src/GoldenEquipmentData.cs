/*
 * Loads a table of equipment rows. ArrayDatas is filled from GoldenEquipmentData XML elements,
 * CreateData indexes it by ID into Datas, and GetData reads from Datas, returning null for an
 * unknown ID. Each row holds a minimum user level, a rank, an equip type, a rarity, a set item ID
 * and a minimum cost, every one wrapped and exposed through a casting property.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GoldenEquipmentDatas")]
public class GoldenEquipmentDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<GoldenEquipmentID, GoldenEquipmentData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GoldenEquipmentData")]
    public GoldenEquipmentData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        Dictionary<GoldenEquipmentID, GoldenEquipmentData> hashSet = new Dictionary<GoldenEquipmentID, GoldenEquipmentData>();
        // Each index is checked in order, so with IDs [E1, E2, E1] the error is logged for index
        // 2, not index 0.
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
        // The first row for an ID is the one kept; CreateData needs ArrayDatas set, as Length is
        // read without a null check.
        Datas = new Dictionary<GoldenEquipmentID, GoldenEquipmentData>();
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

    public GoldenEquipmentData GetData(GoldenEquipmentID id)
    {
        GoldenEquipmentData data;
        // Requires Datas from CreateData; TryGetValue turns a missing ID into null rather than an
        // exception.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[Serializable]
public class GoldenEquipmentData
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureGoldenEquipmentID m_secureID = new SecureGoldenEquipmentID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureUserMinLevel = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureRank = new SecureInteger(SecureID.GameData);
    
    /// <summary>
    /// EquipType, Rarity and SetItemID each use their own enum-typed wrapper, created without
    /// arguments, while the three integers take SecureID.GameData.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipType m_secureEquipType = new SecureEquipType();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureRarityType m_secureRarity = new SecureRarityType();
    
    /// <summary>
    /// The property below is named SetItemID like its enum type; C# resolves the cast (SetItemID)
    /// in its getter to the type.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureSetItemID m_secureSetItemID = new SecureSetItemID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureMinCost = new SecureInteger(SecureID.GameData);

    [System.Xml.Serialization.XmlElementAttribute("Symbol")]
    public GoldenEquipmentID ID{ get{ return (GoldenEquipmentID)m_secureID.GetValue();} set{ m_secureID.SetValue((int)value);} }
    /// <summary>
    /// UserMinLevel and Rank are plain integers, not enums, and nothing here checks them against
    /// other tables.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("UserMinLevel")]
    public int UserMinLevel{ get{ return m_secureUserMinLevel.GetValue();} set{ m_secureUserMinLevel.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("Rank")]
    public int Rank{ get{ return m_secureRank.GetValue();} set{ m_secureRank.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipType")]
    public EquipType EquipType{ get{ return (EquipType)m_secureEquipType.GetValue();} set{ m_secureEquipType.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("Rarity")]
    public RarityType Rarity{ get{ return (RarityType)m_secureRarity.GetValue();} set{ m_secureRarity.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("SetItemID")]
    public SetItemID SetItemID{ get{ return (SetItemID)m_secureSetItemID.GetValue();} set{ m_secureSetItemID.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("MinCost")]
    public int MinCost{ get{ return m_secureMinCost.GetValue();} set{ m_secureMinCost.SetValue(value);} }
}
