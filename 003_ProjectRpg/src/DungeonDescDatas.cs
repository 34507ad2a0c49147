/*
 * Turns dungeon description rows read from XML into an ID-keyed lookup. XmlSerializer fills
 * ArrayDatas from the DungeonDescData elements, and CreateData must then run to build Datas,
 * because GetData reads only that dictionary. CheckValidityInTool repeats the duplicate scan
 * without keeping its result. Each row holds its values in wrapper objects behind plain
 * properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("DungeonDescDatas")]
public class DungeonDescDatas : GameDataBase
{
    /// <summary>
    /// Stays null until CreateData runs, so an earlier GetData call throws a
    /// NullReferenceException.
    /// </summary>
    [XmlIgnore]
    public Dictionary<DungeonDescDataID, DungeonDescData> Datas;

    [XmlElement("DungeonDescData")]
    public DungeonDescData[] ArrayDatas;

    public DungeonDescDatas()
    {
    }

    public override void CheckValidityInTool()
    {
        // Scratch map used only to spot repeated IDs; it is dropped on return and Datas is left
        // untouched.
        Dictionary<DungeonDescDataID, DungeonDescData> tempCacheDatas = new Dictionary<DungeonDescDataID, DungeonDescData>();

        foreach (DungeonDescData data in ArrayDatas)
        {
            if(tempCacheDatas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                tempCacheDatas.Add(data.ID, data);
        }
    }

    public override void CreateData()
    {
        // Rebuilt from scratch on every call, so a second CreateData re-indexes the current array.
        // A null ArrayDatas makes the loop below throw.
        Datas = new Dictionary<DungeonDescDataID, DungeonDescData>();

        foreach (DungeonDescData data in ArrayDatas)
        {
            // The first row with a given ID wins, and later ones are logged and skipped. For rows
            // with IDs A, B, A, Datas ends with A (the first row) and B, and one error is logged.
            if (Datas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                Datas.Add(data.ID, data);
        }
    }

    public DungeonDescData GetData(DungeonDescDataID id)
    {
        DungeonDescData result;
        // An unknown ID returns null instead of throwing, so callers must check the result.
        if (Datas.TryGetValue(id, out result))
            return result;

        return null;
    }
}

[System.Serializable]
public class DungeonDescData
{
    /// <summary>
    /// Unity saves these private wrappers through SerializeField, while XmlIgnore keeps them out of
    /// XML. XML goes through the public properties, which read and write the same wrappers.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureDungeonDescDataID m_secureID = new SecureDungeonDescDataID();
    [XmlIgnore][SerializeField]
    private SecureWorldID m_secureWorldID = new SecureWorldID();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureLevel = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureTap = new SecureInteger(SecureID.GameData);

    [XmlIgnore][SerializeField]
    private SecureStringID m_secureDesc1 = new SecureStringID();
    [XmlIgnore][SerializeField]
    private SecureStringID m_secureDesc2 = new SecureStringID();
    [XmlIgnore][SerializeField]
    private SecureStringID m_secureDesc3 = new SecureStringID();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureDetailDesc = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public DungeonDescDataID ID
    {
        get { return (DungeonDescDataID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlElement("WorldID")]
    public WorldID WorldID
    {
        get { return (WorldID)m_secureWorldID.GetValue(); }
        set { m_secureWorldID.SetValue((int)value); }
    }

    [XmlElement("Level")]
    public int Level
    {
        get { return m_secureLevel.GetValue(); }
        set { m_secureLevel.SetValue(value); }
    }

    [XmlElement("Tap")]
    public int Tap
    {
        get { return m_secureTap.GetValue(); }
        set { m_secureTap.SetValue(value); }
    }

    [XmlElement("Desc1")]
    public StringID Desc1
    {
        get { return (StringID)m_secureDesc1.GetValue(); }
        set { m_secureDesc1.SetValue((int)value); }
    }

    [XmlElement("Desc2")]
    public StringID Desc2
    {
        get { return (StringID)m_secureDesc2.GetValue(); }
        set { m_secureDesc2.SetValue((int)value); }
    }

    [XmlElement("Desc3")]
    public StringID Desc3
    {
        get { return (StringID)m_secureDesc3.GetValue(); }
        set { m_secureDesc3.SetValue((int)value); }
    }

    [XmlElement("DetailDesc")]
    public int DetailDesc
    {
        get { return m_secureDetailDesc.GetValue(); }
        set { m_secureDetailDesc.SetValue(value); }
    }
}
