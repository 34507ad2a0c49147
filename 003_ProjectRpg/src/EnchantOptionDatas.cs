/*
 * Reads enchant option ranges from XML and indexes them by AttributeType, so there is at most one
 * option row per attribute. XmlSerializer fills ArrayDatas; CreateData turns it into Datas, and
 * GetData reads Datas alone, so CreateData must come first. Each EnchantOptionData row stores an
 * extra NoID number and a minimum and maximum for each of six ranks, all kept in wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("EnchantOptionDatas")]
public class EnchantOptionDatas : GameDataBase
{
    /// <summary>
    /// Keyed by attribute, not by NoID; NoID plays no part in indexing or duplicate checks.
    /// </summary>
    [XmlIgnore]
    public Dictionary<AttributeType, EnchantOptionData> Datas;

    [XmlElement("EnchantOptionData")]
    public EnchantOptionData[] ArrayDatas;

    public EnchantOptionDatas()
    {
    }

    public override void CheckValidityInTool()
    {
        // Lets repeated attributes be reported without building the runtime index; the map is
        // local and discarded when the method ends.
        Dictionary<AttributeType, EnchantOptionData> tempCacheDatas = new Dictionary<AttributeType, EnchantOptionData>();

        foreach (EnchantOptionData data in ArrayDatas)
        {
            if(tempCacheDatas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                tempCacheDatas.Add(data.ID, data);
        }
    }

    public override void CreateData()
    {
        // Any previous index is replaced, not merged, each time this runs.
        Datas = new Dictionary<AttributeType, EnchantOptionData>();

        foreach (EnchantOptionData data in ArrayDatas)
        {
            // With two rows for the same attribute, only the earlier row in the file is kept; the
            // later one is logged by its attribute name and ignored.
            if (Datas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                Datas.Add(data.ID, data);
        }
    }

    public EnchantOptionData GetData(AttributeType id)
    {
        EnchantOptionData result;
        // Returns null for attributes with no option row.
        if (Datas.TryGetValue(id, out result))
            return result;

        return null;
    }
}

[System.Serializable]
public class EnchantOptionData
{
    /// <summary>
    /// The key is stored as an int inside its wrapper and cast back to AttributeType on read.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureAttributeType m_secureID = new SecureAttributeType();

    /// <summary>
    /// Plain integer carried alongside the key; within this file only its property reads or writes
    /// it.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// Min and max for ranks 1 to 6 are separate wrappers, and nothing in this class relates a Min
    /// to its Max.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank1Min = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank1Max = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank2Min = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank2Max = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank3Min = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank3Max = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank4Min = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank4Max = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank5Min = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank5Max = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank6Min = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank6Max = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public AttributeType ID
    {
        get { return (AttributeType)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    /// <summary>
    /// Mapped to the NoID element; a missing element leaves the wrapper with its initial value,
    /// since XmlSerializer then never calls the setter.
    /// </summary>
    [XmlElement("NoID")]
    public int NoID
    {
        get { return m_secureNoID.GetValue(); }
        set { m_secureNoID.SetValue(value); }
    }

    /// <summary>
    /// Each rank's Min/Max property pair maps to Rank{n}_Min and Rank{n}_Max elements; the
    /// underscore exists only in the XML name.
    /// </summary>
    [XmlElement("Rank1_Min")]
    public int Rank1Min
    {
        get { return m_secureRank1Min.GetValue(); }
        set { m_secureRank1Min.SetValue(value); }
    }

    [XmlElement("Rank1_Max")]
    public int Rank1Max
    {
        get { return m_secureRank1Max.GetValue(); }
        set { m_secureRank1Max.SetValue(value); }
    }

    [XmlElement("Rank2_Min")]
    public int Rank2Min
    {
        get { return m_secureRank2Min.GetValue(); }
        set { m_secureRank2Min.SetValue(value); }
    }

    [XmlElement("Rank2_Max")]
    public int Rank2Max
    {
        get { return m_secureRank2Max.GetValue(); }
        set { m_secureRank2Max.SetValue(value); }
    }

    [XmlElement("Rank3_Min")]
    public int Rank3Min
    {
        get { return m_secureRank3Min.GetValue(); }
        set { m_secureRank3Min.SetValue(value); }
    }

    [XmlElement("Rank3_Max")]
    public int Rank3Max
    {
        get { return m_secureRank3Max.GetValue(); }
        set { m_secureRank3Max.SetValue(value); }
    }

    [XmlElement("Rank4_Min")]
    public int Rank4Min
    {
        get { return m_secureRank4Min.GetValue(); }
        set { m_secureRank4Min.SetValue(value); }
    }

    [XmlElement("Rank4_Max")]
    public int Rank4Max
    {
        get { return m_secureRank4Max.GetValue(); }
        set { m_secureRank4Max.SetValue(value); }
    }

    [XmlElement("Rank5_Min")]
    public int Rank5Min
    {
        get { return m_secureRank5Min.GetValue(); }
        set { m_secureRank5Min.SetValue(value); }
    }

    [XmlElement("Rank5_Max")]
    public int Rank5Max
    {
        get { return m_secureRank5Max.GetValue(); }
        set { m_secureRank5Max.SetValue(value); }
    }

    [XmlElement("Rank6_Min")]
    public int Rank6Min
    {
        get { return m_secureRank6Min.GetValue(); }
        set { m_secureRank6Min.SetValue(value); }
    }

    [XmlElement("Rank6_Max")]
    public int Rank6Max
    {
        get { return m_secureRank6Max.GetValue(); }
        set { m_secureRank6Max.SetValue(value); }
    }
}
