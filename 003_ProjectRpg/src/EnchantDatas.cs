/*
 * Loads per-enchant-type cost tables from XML and indexes them by EnchantType, in the same order
 * as the other data sets: XmlSerializer fills ArrayDatas, CreateData builds Datas, and GetData
 * looks up Datas. Each EnchantData row carries six rank costs, stored in wrappers and reached
 * through int properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("EnchantDatas")]
public class EnchantDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<EnchantType, EnchantData> Datas;

    [XmlElement("EnchantData")]
    public EnchantData[] ArrayDatas;

    public EnchantDatas()
    {
    }

    public override void CheckValidityInTool()
    {
        Dictionary<EnchantType, EnchantData> tempCacheDatas = new Dictionary<EnchantType, EnchantData>();

        // Runs the same duplicate scan as CreateData but into a throwaway map, so it reports
        // problems without changing lookup state.
        foreach (EnchantData data in ArrayDatas)
        {
            if(tempCacheDatas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                tempCacheDatas.Add(data.ID, data);
        }
    }

    public override void CreateData()
    {
        Datas = new Dictionary<EnchantType, EnchantData>();

        foreach (EnchantData data in ArrayDatas)
        {
            // Because EnchantType is the key, at most one row per type reaches Datas; a repeat
            // logs the type name and the first row stays.
            if (Datas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                Datas.Add(data.ID, data);
        }
    }

    public EnchantData GetData(EnchantType id)
    {
        EnchantData result;
        // Null means there is no row for this type, including when the XML had none.
        if (Datas.TryGetValue(id, out result))
            return result;

        return null;
    }
}

[System.Serializable]
public class EnchantData
{
    /// <summary>
    /// Holds the enchant type as an int; the ID property casts it back, so integers that match no
    /// enum member pass through unchanged.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureEnchantType m_secureID = new SecureEnchantType();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank1Cost = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank2Cost = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank3Cost = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank4Cost = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank5Cost = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank6Cost = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public EnchantType ID
    {
        get { return (EnchantType)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    /// <summary>
    /// XML element names use an underscore (Rank1_Cost) while the property drops it, so renaming
    /// either side stops existing files from loading into it. The same holds for ranks 2 to 6.
    /// </summary>
    [XmlElement("Rank1_Cost")]
    public int Rank1Cost
    {
        get { return m_secureRank1Cost.GetValue(); }
        set { m_secureRank1Cost.SetValue(value); }
    }

    [XmlElement("Rank2_Cost")]
    public int Rank2Cost
    {
        get { return m_secureRank2Cost.GetValue(); }
        set { m_secureRank2Cost.SetValue(value); }
    }

    [XmlElement("Rank3_Cost")]
    public int Rank3Cost
    {
        get { return m_secureRank3Cost.GetValue(); }
        set { m_secureRank3Cost.SetValue(value); }
    }

    [XmlElement("Rank4_Cost")]
    public int Rank4Cost
    {
        get { return m_secureRank4Cost.GetValue(); }
        set { m_secureRank4Cost.SetValue(value); }
    }

    [XmlElement("Rank5_Cost")]
    public int Rank5Cost
    {
        get { return m_secureRank5Cost.GetValue(); }
        set { m_secureRank5Cost.SetValue(value); }
    }

    [XmlElement("Rank6_Cost")]
    public int Rank6Cost
    {
        get { return m_secureRank6Cost.GetValue(); }
        set { m_secureRank6Cost.SetValue(value); }
    }
}
