/*
 * Loads help entries from XML into an array, then indexes them by HelpDataType for lookup.
 * XmlSerializer fills ArrayDatas from HelpData elements under a HelpDatas root. CreateData must
 * then build Datas before GetData is called, because Datas starts null. Each HelpData stores its
 * type and two StringID values through wrapper objects, converting enums to int on write and back
 * on read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("HelpDatas")]
public class HelpDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<HelpDataType, HelpData> Datas;

    [XmlElement("HelpData")]
    public HelpData[] ArrayDatas;

    /// <summary>
    /// Reports duplicate IDs without touching Datas, because the dictionary it fills is local and
    /// is dropped when the method returns.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var tempDic = new Dictionary<HelpDataType, HelpData>();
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

    /// <summary>
    /// Replaces Datas on every call. For entries with IDs A, B, A, Datas ends with A (the first
    /// entry) and B, and one error is logged for A. ArrayDatas must be non-null or the loop throws.
    /// </summary>
    public override void CreateData()
    {
        Datas = new Dictionary<HelpDataType, HelpData>();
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

    public HelpData GetData(HelpDataType id)
    {
        HelpData value;
        // Returns null, not an exception, for an ID absent from Datas.
        return Datas.TryGetValue(id, out value) ? value : null;
    }
}

[Serializable]
public class HelpData
{
    [XmlIgnore]
    [SerializeField]
    private SecureHelpDataType m_secureID = new SecureHelpDataType();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureHelpTitleID = new SecureStringID();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureHelpDescID = new SecureStringID();

    [XmlElement("Symbol")]
    public HelpDataType ID
    {
        get
        {
            return (HelpDataType)m_secureID.GetValue();
        }
        set
        {
            m_secureID.SetValue((int)value);
        }
    }
    [XmlElement("HelpTitleID")]
    public StringID HelpTitleID
    {
        get
        {
            return (StringID)m_secureHelpTitleID.GetValue();
        }
        set
        {
            m_secureHelpTitleID.SetValue((int)value);
        }
    }
    [XmlElement("HelpDescID")]
    public StringID HelpDescID
    {
        get
        {
            return (StringID)m_secureHelpDescID.GetValue();
        }
        set
        {
            m_secureHelpDescID.SetValue((int)value);
        }
    }
}
