/*
 * Loads hero piece rows from XML and indexes them by HeroPieceID. XmlSerializer fills ArrayDatas
 * from HeroPieceData elements, and CreateData copies them into Datas, keeping the first row per
 * ID. GetData looks rows up in Datas, so CreateData has to run first. Each row keeps its ID, a
 * description StringID, a ChrID and two integers in wrapper objects behind properties, while
 * HeroPieceIcon is a plain string field read straight from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("HeroPieceDatas")]
public class HeroPieceDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<HeroPieceID, HeroPieceData> Datas;

    [XmlElement("HeroPieceData")]
    public HeroPieceData[] ArrayDatas;

    /// <summary>
    /// Runs the same duplicate scan as CreateData but into a throwaway dictionary, so it logs
    /// errors without changing Datas.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var tempDic = new Dictionary<HeroPieceID, HeroPieceData>();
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
        Datas = new Dictionary<HeroPieceID, HeroPieceData>();
        // A repeated ID keeps the earlier row; the later row is logged and dropped, so editing the
        // second copy in the XML has no effect on lookups.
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

    public HeroPieceData GetData(HeroPieceID id)
    {
        HeroPieceData value;
        // Yields null for an unknown ID. A call before CreateData finds Datas null and throws.
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}

[Serializable]
public class HeroPieceData
{
    /// <summary>
    /// Unlike the other values, this string is a public field with no wrapper, so it serializes
    /// directly.
    /// </summary>
    [XmlElement("HeroPieceIcon")]
    public string HeroPieceIcon;
    [XmlIgnore]
    [SerializeField]
    private SecureHeroPieceID m_secureID = new SecureHeroPieceID();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureHeroPieceDesc = new SecureStringID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureHeroGetCount = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureChrID m_secureHeroID = new SecureChrID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureHeroGetGold = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public HeroPieceID ID
    {
        get
        {
            return (HeroPieceID)m_secureID.GetValue();
        }
        set
        {
            m_secureID.SetValue((int)value);
        }
    }
    [XmlElement("HeroPieceDesc")]
    public StringID HeroPieceDesc
    {
        get
        {
            return (StringID)m_secureHeroPieceDesc.GetValue();
        }
        set
        {
            m_secureHeroPieceDesc.SetValue((int)value);
        }
    }
    [XmlElement("HeroGetCount")]
    public int HeroGetCount
    {
        get
        {
            return m_secureHeroGetCount.GetValue();
        }
        set
        {
            m_secureHeroGetCount.SetValue(value);
        }
    }
    [XmlElement("HeroID")]
    public ChrID HeroID
    {
        get
        {
            return (ChrID)m_secureHeroID.GetValue();
        }
        set
        {
            m_secureHeroID.SetValue((int)value);
        }
    }
    [XmlElement("HeroGetGold")]
    public int HeroGetGold
    {
        get
        {
            return m_secureHeroGetGold.GetValue();
        }
        set
        {
            m_secureHeroGetGold.SetValue(value);
        }
    }
}
