/*
 * Loads a per-user-level table whose rows are keyed by UserLevelID. Rows are read from GoldenData
 * XML elements into ArrayDatas, indexed into Datas by CreateData, and looked up by GetData. Each
 * row holds an extra integer NoID, a float equipment probability and seven integer minimum costs.
 * CheckValidityInTool logs duplicate levels without building anything that lasts. All values sit
 * in wrapper fields behind properties.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GoldenDatas")]
public class GoldenDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<UserLevelID, GoldenData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GoldenData")]
    public GoldenData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        // Duplicate detection is on the UserLevelID key, so two rows for the same level are
        // reported even when their costs differ.
        Dictionary<UserLevelID, GoldenData> hashSet = new Dictionary<UserLevelID, GoldenData>();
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
        // With two rows for one level, the first row in the XML is used and the second is only
        // logged; rebuilding clears any rows from an earlier call.
        Datas = new Dictionary<UserLevelID, GoldenData>();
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

    public GoldenData GetData(UserLevelID id)
    {
        GoldenData data;
        // Returns null when no row exists for the level; Datas must already be built by
        // CreateData.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[Serializable]
public class GoldenData
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureUserLevelID m_secureID = new SecureUserLevelID();
    
    /// <summary>
    /// NoID is a separate integer from the Symbol-backed ID and is not used as a key anywhere in
    /// this class.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);
    
    /// <summary>
    /// The only float in the row uses a SecureFloat built with SecureID.GameData, and no range such
    /// as 0 to 1 is enforced here.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureFloat m_secureEquipmentProbability = new SecureFloat(SecureID.GameData);
    
    /// <summary>
    /// The seven MinCost fields follow one pattern: an integer wrapper per cost, each reached
    /// through its own property.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureBirth1chrMinCost = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureBirth2chrMinCost = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureGloryMoonStoneMinCost = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureMysteryMoonStoneMinCost = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureLegendMoonStonePieceMinCost = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureFantasyMoonStoneMinCost = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureLightDarkMoonStonePieceMinCost = new SecureInteger(SecureID.GameData);

    /// <summary>
    /// Symbol maps to a UserLevelID, which doubles as the dictionary key.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Symbol")]
    public UserLevelID ID{ get{ return (UserLevelID)m_secureID.GetValue();} set{ m_secureID.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("NoID")]
    public int NoID{ get{ return m_secureNoID.GetValue();} set{ m_secureNoID.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipmentProbability")]
    public float EquipmentProbability{ get{ return m_secureEquipmentProbability.GetValue();} set{ m_secureEquipmentProbability.SetValue(value);} }
    /// <summary>
    /// XML element names are case-sensitive, so the file must spell Birth1ChrMinCost and
    /// Birth2ChrMinCost with a capital C, though the property names use a lowercase c.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Birth1ChrMinCost")]
    public int Birth1chrMinCost{ get{ return m_secureBirth1chrMinCost.GetValue();} set{ m_secureBirth1chrMinCost.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("Birth2ChrMinCost")]
    public int Birth2chrMinCost{ get{ return m_secureBirth2chrMinCost.GetValue();} set{ m_secureBirth2chrMinCost.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("GloryMoonStoneMinCost")]
    public int GloryMoonStoneMinCost{ get{ return m_secureGloryMoonStoneMinCost.GetValue();} set{ m_secureGloryMoonStoneMinCost.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("MysteryMoonStoneMinCost")]
    public int MysteryMoonStoneMinCost{ get{ return m_secureMysteryMoonStoneMinCost.GetValue();} set{ m_secureMysteryMoonStoneMinCost.SetValue(value);} }
    /// <summary>
    /// The Piece costs and the whole-stone costs are independent fields, with no ordering or
    /// relation checked between them.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("LegendMoonStonePieceMinCost")]
    public int LegendMoonStonePieceMinCost{ get{ return m_secureLegendMoonStonePieceMinCost.GetValue();} set{ m_secureLegendMoonStonePieceMinCost.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("FantasyMoonStoneMinCost")]
    public int FantasyMoonStoneMinCost{ get{ return m_secureFantasyMoonStoneMinCost.GetValue();} set{ m_secureFantasyMoonStoneMinCost.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("LightDarkMoonStonePieceMinCost")]
    public int LightDarkMoonStonePieceMinCost{ get{ return m_secureLightDarkMoonStonePieceMinCost.GetValue();} set{ m_secureLightDarkMoonStonePieceMinCost.SetValue(value);} }
}
