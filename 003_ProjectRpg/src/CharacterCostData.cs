/*
 * Loads character cost rows from an XML root "CharacterCostDatas" and indexes them by ChrCostID.
 * CreateData builds Datas and has to run before GetData; CheckValidityInTool only logs duplicate
 * IDs into a local dictionary. Each row stores its rank and cost integers in SecureInteger
 * wrappers behind int properties.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Xml.Serialization.XmlRoot("CharacterCostDatas")]
[System.Serializable]
public class CharacterCostDatas : GameDataBase
{
    /// <summary>
    /// Each CharacterCostData element under the root becomes one array entry.
    /// </summary>
    [System.Xml.Serialization.XmlElement("CharacterCostData")]
    public CharacterCostData[] ArrayDatas;

    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<ChrCostID, CharacterCostData> Datas;

    /// <summary>
    /// The first row per ID is recorded in a local dictionary and each later row with the same ID
    /// is logged; Datas is untouched.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<ChrCostID, CharacterCostData> checkHashID = new Dictionary<ChrCostID, CharacterCostData>();

        foreach (var data in ArrayDatas)
        {
            if (checkHashID.ContainsKey(data.ID))
            {
                Debug.LogError(" is duplicated : " + data.ID);
            }
            else
            {
                checkHashID.Add(data.ID, data);
            }
        }
    }

    /// <summary>
    /// Recreates Datas each time. When an ID repeats, the earliest row is kept and later ones are
    /// logged and dropped.
    /// </summary>
    public override void CreateData()
    {
        Datas = new Dictionary<ChrCostID, CharacterCostData>();

        foreach (var data in ArrayDatas)
        {
            if (Datas.ContainsKey(data.ID))
            {
                Debug.LogError(" is duplicated : " + data.ID);
            }
            else
            {
                Datas.Add(data.ID, data);
            }
        }
    }

    /// <summary>
    /// Returns null when no row has this ID.
    /// </summary>
    public CharacterCostData GetData(ChrCostID id)
    {
        CharacterCostData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[System.Serializable]
public class CharacterCostData
{
    /// <summary>
    /// Read from the "Symbol" element, stored as an int and cast back to ChrCostID.
    /// </summary>
    [System.Xml.Serialization.XmlElement("Symbol")]
    public ChrCostID ID
    {
        get { return (ChrCostID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    /// <summary>
    /// TakeChrRank and GiveChrRank are plain ints; nothing in this class checks their range or how
    /// they relate.
    /// </summary>
    [System.Xml.Serialization.XmlElement("TakeChrRank")]
    public int TakeChrRank
    {
        get { return m_secureTakeChrRank.GetValue(); }
        set { m_secureTakeChrRank.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("GiveChrRank")]
    public int GiveChrRank
    {
        get { return m_secureGiveChrRank.GetValue(); }
        set { m_secureGiveChrRank.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("LearnCost")]
    public int LearnCost
    {
        get { return m_secureLearnCost.GetValue(); }
        set { m_secureLearnCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("ChrEnchantCost")]
    public int ChrEnchantCost
    {
        get { return m_secureChrEnchantCost.GetValue(); }
        set { m_secureChrEnchantCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("EvolutionCost")]
    public int EvolutionCost
    {
        get { return m_secureEvolutionCost.GetValue(); }
        set { m_secureEvolutionCost.SetValue(value); }
    }

    /// <summary>
    /// Wrappers are built in their initializers so XML setters always write into an existing
    /// object; the integer ones take SecureID.GameData.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    SecureChrCostID m_secureID = new SecureChrCostID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureTakeChrRank = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGiveChrRank = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureLearnCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureChrEnchantCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureEvolutionCost = new SecureInteger(SecureID.GameData);

}
