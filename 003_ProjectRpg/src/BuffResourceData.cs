/*
 * Loads buff resource rows from an XML root "BuffResourceDatas" and indexes them by BuffID, the
 * same type BuffGroupData stores in its buff ID properties, so those IDs can be passed to GetData
 * here. CreateData builds Datas and must run before GetData; CheckValidityInTool only logs
 * duplicate IDs. Each row stores its ID, label and boolean flags in wrapper fields behind
 * properties, while its string fields are kept as they are.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Xml.Serialization.XmlRoot("BuffResourceDatas")]
[System.Serializable]
public class BuffResourceDatas : GameDataBase
{
    /// <summary>
    /// Each BuffResourceData element under the root becomes one array entry, in file order.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BuffResourceData")]
    public BuffResourceData[] ArrayDatas;

    /// <summary>
    /// Null until CreateData runs; filled from ArrayDatas only.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<BuffID, BuffResourceData> Datas;

    /// <summary>
    /// Scans ArrayDatas with a throwaway dictionary: the first row for an ID is recorded and later
    /// rows with that ID are logged, and nothing is stored on the object.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<BuffID, BuffResourceData> checkHashID = new Dictionary<BuffID, BuffResourceData>();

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
    /// Rebuilds Datas on every call. When IDs repeat, the first row is kept and each later one is
    /// logged and left out of the lookup.
    /// </summary>
    public override void CreateData()
    {
        Datas = new Dictionary<BuffID, BuffResourceData>();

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
    /// Yields null when no row has this ID, so a buff without a resource row reads as null rather
    /// than as an exception.
    /// </summary>
    public BuffResourceData GetData(BuffID id)
    {
        BuffResourceData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[System.Serializable]
public class BuffResourceData
{
    /// <summary>
    /// Read from the XML element "Symbol".
    /// </summary>
    [System.Xml.Serialization.XmlElement("Symbol")]
    public BuffID ID
    {
        get { return (BuffID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [System.Xml.Serialization.XmlElement("Icon")]
    public string Icon;

    [System.Xml.Serialization.XmlElement("DescEffectLabel")]
    public StringID DescEffectLabel
    {
        get { return (StringID)m_secureDescEffectLabel.GetValue(); }
        set { m_secureDescEffectLabel.SetValue((int)value); }
    }

    /// <summary>
    /// Sfx and SfxTargetDummy are plain strings, while the four flags that follow are kept in
    /// SecureBool wrappers.
    /// </summary>
    [System.Xml.Serialization.XmlElement("Sfx")]
    public string Sfx;
    [System.Xml.Serialization.XmlElement("IsSfxLoop")]
    public bool IsSfxLoop
    {
        get { return m_secureIsSfxLoop.GetValue(); }
        set { m_secureIsSfxLoop.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("IsSfxFollow")]
    public bool IsSfxFollow
    {
        get { return m_secureIsSfxFollow.GetValue(); }
        set { m_secureIsSfxFollow.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("IsSfxOnGround")]
    public bool IsSfxOnGround
    {
        get { return m_secureIsSfxOnGround.GetValue(); }
        set { m_secureIsSfxOnGround.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("IsSfxUseTurn")]
    public bool IsSfxUseTurn
    {
        get { return m_secureIsSfxUseTurn.GetValue(); }
        set { m_secureIsSfxUseTurn.SetValue(value); }
    }

    [System.Xml.Serialization.XmlElement("SfxTargetDummy")]
    public string SfxTargetDummy;


    /// <summary>
    /// Wrappers are created at field initialization so the setters used during XML loading never
    /// write to a null field. The bool wrappers take SecureID.GameData in their constructor.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    SecureBuffID m_secureID = new SecureBuffID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureDescEffectLabel = new SecureStringID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBool m_secureIsSfxLoop = new SecureBool(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBool m_secureIsSfxFollow = new SecureBool(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBool m_secureIsSfxOnGround = new SecureBool(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBool m_secureIsSfxUseTurn = new SecureBool(SecureID.GameData);

}
