/*
 * Loads main option rows from XML and indexes them by AttributeType, so each attribute type maps
 * to at most one row. XmlSerializer fills ArrayDatas from MainOptionData elements, CreateData
 * builds Datas from that array, and GetData reads from Datas, so CreateData must run before any
 * lookup. Each row stores an integer NoID and, for each of six ranks, an int Value, a float
 * AddValue and an int MaxAddValue, with each value held in its own wrapper object behind a
 * property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("MainOptionDatas")]
public class MainOptionDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<AttributeType, MainOptionData> Datas;

    [XmlElement("MainOptionData")]
    public MainOptionData[] ArrayDatas;

    /// <summary>
    /// Validation used by tooling. It runs the same duplicate scan as CreateData but into a local
    /// dictionary, so Datas is untouched and nothing is returned; problems appear only in the Unity
    /// log.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var tempDic = new Dictionary<AttributeType, MainOptionData>();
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
        // A new dictionary is created on each call, so entries from a previous CreateData do not
        // survive.
        Datas = new Dictionary<AttributeType, MainOptionData>();
        foreach (var item in ArrayDatas)
        {
            // The key is the row's AttributeType, so two rows for the same attribute conflict even
            // if their NoID differs. Only the first row is kept and the later one is logged.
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

    public MainOptionData GetData(AttributeType id)
    {
        MainOptionData value;
        // Returns null when no row exists for the attribute, so callers reading rank values must
        // check for it.
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}

[Serializable]
public class MainOptionData
{
    [XmlIgnore]
    [SerializeField]
    private SecureAttributeType m_secureID = new SecureAttributeType();
    /// <summary>
    /// NoID is stored separately from ID and plays no part in the dictionary key.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// Eighteen rank fields follow, three per rank for ranks 1 through 6. AddValue is the only
    /// float of the three and is held in a SecureFloat; the other two are held in SecureInteger.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank1Value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureFloat m_secureRank1AddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank1MaxAddValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank2Value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureFloat m_secureRank2AddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank2MaxAddValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank3Value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureFloat m_secureRank3AddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank3MaxAddValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank4Value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureFloat m_secureRank4AddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank4MaxAddValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank5Value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureFloat m_secureRank5AddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank5MaxAddValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank6Value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureFloat m_secureRank6AddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureRank6MaxAddValue = new SecureInteger(SecureID.GameData);

    /// <summary>
    /// Read from the Symbol element and cast from AttributeType to int for storage. The enum value,
    /// not the element order, decides the Datas key.
    /// </summary>
    [XmlElement("Symbol")]
    public AttributeType ID
    {
        get
        {
            return (AttributeType)m_secureID.GetValue();
        }
        set
        {
            m_secureID.SetValue((int)value);
        }
    }
    /// <summary>
    /// Getters do not cache. Each read calls GetValue on the wrapper and each write calls SetValue,
    /// so the wrapper is the only place the value is kept.
    /// </summary>
    [XmlElement("NoID")]
    public int NoID
    {
        get
        {
            return m_secureNoID.GetValue();
        }
        set
        {
            m_secureNoID.SetValue(value);
        }
    }
    /// <summary>
    /// The XML element names carry an underscore (Rank1_Value) that the property names drop.
    /// Renaming a property is harmless, but changing the XmlElement string stops the matching XML
    /// element from loading.
    /// </summary>
    [XmlElement("Rank1_Value")]
    public int Rank1Value
    {
        get
        {
            return m_secureRank1Value.GetValue();
        }
        set
        {
            m_secureRank1Value.SetValue(value);
        }
    }
    /// <summary>
    /// Declared float, so XML text such as 0.5 is accepted here. The Value and MaxAddValue elements
    /// of the same rank are parsed as int and fail on a fractional value.
    /// </summary>
    [XmlElement("Rank1_AddValue")]
    public float Rank1AddValue
    {
        get
        {
            return m_secureRank1AddValue.GetValue();
        }
        set
        {
            m_secureRank1AddValue.SetValue(value);
        }
    }
    [XmlElement("Rank1_MaxAddValue")]
    public int Rank1MaxAddValue
    {
        get
        {
            return m_secureRank1MaxAddValue.GetValue();
        }
        set
        {
            m_secureRank1MaxAddValue.SetValue(value);
        }
    }
    /// <summary>
    /// Ranks 2 through 6 repeat the rank 1 pattern. There is no indexed accessor, so code choosing
    /// a rank by number must pick among these separately named properties.
    /// </summary>
    [XmlElement("Rank2_Value")]
    public int Rank2Value
    {
        get
        {
            return m_secureRank2Value.GetValue();
        }
        set
        {
            m_secureRank2Value.SetValue(value);
        }
    }
    [XmlElement("Rank2_AddValue")]
    public float Rank2AddValue
    {
        get
        {
            return m_secureRank2AddValue.GetValue();
        }
        set
        {
            m_secureRank2AddValue.SetValue(value);
        }
    }
    [XmlElement("Rank2_MaxAddValue")]
    public int Rank2MaxAddValue
    {
        get
        {
            return m_secureRank2MaxAddValue.GetValue();
        }
        set
        {
            m_secureRank2MaxAddValue.SetValue(value);
        }
    }
    [XmlElement("Rank3_Value")]
    public int Rank3Value
    {
        get
        {
            return m_secureRank3Value.GetValue();
        }
        set
        {
            m_secureRank3Value.SetValue(value);
        }
    }
    [XmlElement("Rank3_AddValue")]
    public float Rank3AddValue
    {
        get
        {
            return m_secureRank3AddValue.GetValue();
        }
        set
        {
            m_secureRank3AddValue.SetValue(value);
        }
    }
    [XmlElement("Rank3_MaxAddValue")]
    public int Rank3MaxAddValue
    {
        get
        {
            return m_secureRank3MaxAddValue.GetValue();
        }
        set
        {
            m_secureRank3MaxAddValue.SetValue(value);
        }
    }
    [XmlElement("Rank4_Value")]
    public int Rank4Value
    {
        get
        {
            return m_secureRank4Value.GetValue();
        }
        set
        {
            m_secureRank4Value.SetValue(value);
        }
    }
    [XmlElement("Rank4_AddValue")]
    public float Rank4AddValue
    {
        get
        {
            return m_secureRank4AddValue.GetValue();
        }
        set
        {
            m_secureRank4AddValue.SetValue(value);
        }
    }
    [XmlElement("Rank4_MaxAddValue")]
    public int Rank4MaxAddValue
    {
        get
        {
            return m_secureRank4MaxAddValue.GetValue();
        }
        set
        {
            m_secureRank4MaxAddValue.SetValue(value);
        }
    }
    [XmlElement("Rank5_Value")]
    public int Rank5Value
    {
        get
        {
            return m_secureRank5Value.GetValue();
        }
        set
        {
            m_secureRank5Value.SetValue(value);
        }
    }
    [XmlElement("Rank5_AddValue")]
    public float Rank5AddValue
    {
        get
        {
            return m_secureRank5AddValue.GetValue();
        }
        set
        {
            m_secureRank5AddValue.SetValue(value);
        }
    }
    [XmlElement("Rank5_MaxAddValue")]
    public int Rank5MaxAddValue
    {
        get
        {
            return m_secureRank5MaxAddValue.GetValue();
        }
        set
        {
            m_secureRank5MaxAddValue.SetValue(value);
        }
    }
    [XmlElement("Rank6_Value")]
    public int Rank6Value
    {
        get
        {
            return m_secureRank6Value.GetValue();
        }
        set
        {
            m_secureRank6Value.SetValue(value);
        }
    }
    [XmlElement("Rank6_AddValue")]
    public float Rank6AddValue
    {
        get
        {
            return m_secureRank6AddValue.GetValue();
        }
        set
        {
            m_secureRank6AddValue.SetValue(value);
        }
    }
    /// <summary>
    /// This is the last of the eighteen rank properties; a seventh rank would need a new field,
    /// property and XmlElement name together.
    /// </summary>
    [XmlElement("Rank6_MaxAddValue")]
    public int Rank6MaxAddValue
    {
        get
        {
            return m_secureRank6MaxAddValue.GetValue();
        }
        set
        {
            m_secureRank6MaxAddValue.SetValue(value);
        }
    }
}
