/*
 * Loads buff item rows from an XML document whose root is "BuffItemDatas" into ArrayDatas, then
 * CreateData indexes them by ID into Datas for GetData lookups. CheckValidityInTool runs the same
 * duplicate scan into a local dictionary and only logs, leaving the object unchanged. CreateData
 * must run before GetData, because Datas stays null until then and TryGetValue on it would throw.
 * Each row keeps its values in private wrapper fields behind plain properties, so the XML carries
 * only the public properties.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Xml.Serialization.XmlRoot("BuffItemDatas")]
[System.Serializable]
public class BuffItemDatas : GameDataBase
{
    /// <summary>
    /// An XmlElement array maps every BuffItemData child straight under the root, with no wrapping
    /// list element.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BuffItemData")]
    public BuffItemData[] ArrayDatas;

    /// <summary>
    /// Not read from XML; only CreateData fills it.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<BuffItemID, BuffItemData> Datas;

    /// <summary>
    /// Keeps the first row seen for each ID and logs every later row with the same ID, e.g. IDs A,
    /// B, A log one error for the third row. The dictionary is local, so this check never touches
    /// Datas.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<BuffItemID, BuffItemData> checkHashID = new Dictionary<BuffItemID, BuffItemData>();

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
    /// Replaces Datas with a new dictionary on each call, so calling it again rebuilds from
    /// ArrayDatas. For a duplicated ID the earliest row wins: with the same ID at index 0 and index
    /// 3, index 0 is stored and index 3 is logged and dropped.
    /// </summary>
    public override void CreateData()
    {
        Datas = new Dictionary<BuffItemID, BuffItemData>();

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
    /// Returns null for an ID not in Datas instead of throwing, so callers must check the result.
    /// </summary>
    public BuffItemData GetData(BuffItemID id)
    {
        BuffItemData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[System.Serializable]
public class BuffItemData
{
    [System.Xml.Serialization.XmlElement("Symbol")]
    public BuffItemID ID
    {
        get { return (BuffItemID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    /// <summary>
    /// Icon and the other plain string fields are serialized directly, with no wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlElement("Icon")]
    public string Icon;

    [System.Xml.Serialization.XmlElement("BuffItemEffectType")]
    public BuffItemEffectType BuffItemEffectType
    {
        get { return (BuffItemEffectType)m_secureBuffItemEffectType.GetValue(); }
        set { m_secureBuffItemEffectType.SetValue((int)value); }
    }
    /// <summary>
    /// GroupID is exposed as a plain int, not as an enum cast like ID.
    /// </summary>
    [System.Xml.Serialization.XmlElement("GroupID")]
    public int GroupID
    {
        get { return m_secureGroupID.GetValue(); }
        set { m_secureGroupID.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("EffectParam1")]
    public int EffectParam1
    {
        get { return m_secureEffectParam1.GetValue(); }
        set { m_secureEffectParam1.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("EffectParam2")]
    public int EffectParam2
    {
        get { return m_secureEffectParam2.GetValue(); }
        set { m_secureEffectParam2.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("Duration")]
    public int Duration
    {
        get { return m_secureDuration.GetValue(); }
        set { m_secureDuration.SetValue(value); }
    }

    [System.Xml.Serialization.XmlElement("Name")]
    public StringID Name
    {
        get { return (StringID)m_secureName.GetValue(); }
        set { m_secureName.SetValue((int)value); }
    }
    [System.Xml.Serialization.XmlElement("Desc")]
    public StringID Desc
    {
        get { return (StringID)m_secureDesc.GetValue(); }
        set { m_secureDesc.SetValue((int)value); }
    }
    [System.Xml.Serialization.XmlElement("PopupDesc")]
    public StringID PopupDesc
    {
        get { return (StringID)m_securePopupDesc.GetValue(); }
        set { m_securePopupDesc.SetValue((int)value); }
    }

    /// <summary>
    /// Each wrapper is built in its initializer, so both XML setters and a freshly constructed row
    /// start from a non-null wrapper. The integer wrappers are constructed with SecureID.GameData.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    SecureBuffItemID m_secureID = new SecureBuffItemID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBuffItemEffectType m_secureBuffItemEffectType = new SecureBuffItemEffectType();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGroupID = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureEffectParam1 = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureEffectParam2 = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureDuration = new SecureInteger(SecureID.GameData);

    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureName = new SecureStringID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureDesc = new SecureStringID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_securePopupDesc = new SecureStringID();

}
