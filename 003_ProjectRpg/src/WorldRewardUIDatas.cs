/*
 * Holds per-world reward display data read from XML and indexes it by world ID, in the same way as
 * WorldDatas. CheckValidityInTool reports repeated IDs, CreateData fills Datas from ArrayDatas,
 * and GetData answers lookups from Datas, returning null when an ID is absent. Each
 * WorldRewardUIData pairs three plain icon strings with three item-name string IDs, a NoID integer
 * and a DropItemListUse flag. The latter fields are kept in wrapper objects and reach XML through
 * properties.
 */
using System;
using System.Collections.Generic; //Required
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRootAttribute("WorldRewardUIDatas")]
public class WorldRewardUIDatas : GameDataBase
{
    /// <summary>
    /// Stays null until CreateData runs; GetData uses it directly, so calling GetData first throws
    /// a NullReferenceException.
    /// </summary>
    [XmlIgnoreAttribute]
    public Dictionary<WorldID, WorldRewardUIData> Datas;

    [XmlElementAttribute("WorldRewardUIData")]
    public WorldRewardUIData[] ArrayDatas;

    public WorldRewardUIDatas()
    {

	}

    public override void CheckValidityInTool()
    {
        Dictionary<WorldID, WorldRewardUIData> duplicate = new Dictionary<WorldID, WorldRewardUIData>();
        // Logs each repeat of an ID but changes no state, so it can check tool-side data without
        // building the lookup.
        foreach (WorldRewardUIData data in ArrayDatas)
        {
            if (duplicate.ContainsKey(data.ID))
            {
                Debug.LogError(string.Concat(" is duplicated : ", data.ID));
                continue;
            }
            duplicate.Add(data.ID, data);
        }
    }


    public override void CreateData()
    {
        Datas = new Dictionary<WorldID, WorldRewardUIData>();
        foreach (WorldRewardUIData data in ArrayDatas)
        {
            // Keeps the first record per ID; for IDs 1, 2, 1 the dictionary ends with two entries
            // and one error is logged.
            if (Datas.ContainsKey(data.ID))
            {
                Debug.LogError(string.Concat(" is duplicated : ", data.ID));
                continue;
            }
            Datas.Add(data.ID, data);
        }
    }


    public WorldRewardUIData GetData(WorldID id)
    {
        WorldRewardUIData data;
        // TryGetValue avoids the KeyNotFoundException the indexer would raise for a missing ID.
        if (Datas.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}

[Serializable]
public class WorldRewardUIData
{
    /// <summary>
    /// The icon fields are plain strings serialized directly, unlike the wrapped fields below.
    /// </summary>
    [XmlElementAttribute("DropItemIcon01")]
    public string DropItemIcon01;

    [XmlElementAttribute("DropItemIcon02")]
    public string DropItemIcon02;

    [XmlElementAttribute("DropItemIcon03")]
    public string DropItemIcon03;

    #region [ PreserveData ]
    #region [ ID ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureWorldID m_secureID = new SecureWorldID();

    /// <summary>
    /// Keyed by the same WorldID type that WorldDatas uses, and read from the XML element Symbol.
    /// </summary>
    [XmlElementAttribute("Symbol")]
    public WorldID ID
    {
        set { m_secureID.SetValue((int)value); }
        get { return (WorldID)m_secureID.GetValue(); }
    }
    #endregion
    #region [ NoID ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);

    [XmlElementAttribute("NoID")]
    public int NoID
    {
        set { m_secureNoID.SetValue(value); }
        get { return m_secureNoID.GetValue(); }
    }
    #endregion
    #region [ DropItemName01 ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureDropItemName01 = new SecureStringID();

    /// <summary>
    /// Each name is a StringID stored as its int value through a cast and cast back on read.
    /// </summary>
    [XmlElementAttribute("DropItemName01")]
    public StringID DropItemName01
    {
        set { m_secureDropItemName01.SetValue((int)value); }
        get { return (StringID)m_secureDropItemName01.GetValue(); }
    }
    #endregion
    #region [ DropItemName02 ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureDropItemName02 = new SecureStringID();

    [XmlElementAttribute("DropItemName02")]
    public StringID DropItemName02
    {
        set { m_secureDropItemName02.SetValue((int)value); }
        get { return (StringID)m_secureDropItemName02.GetValue(); }
    }
    #endregion
    #region [ DropItemName03 ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureDropItemName03 = new SecureStringID();

    [XmlElementAttribute("DropItemName03")]
    public StringID DropItemName03
    {
        set { m_secureDropItemName03.SetValue((int)value); }
        get { return (StringID)m_secureDropItemName03.GetValue(); }
    }
    #endregion
    #region [ DropItemListUse ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureBool m_secureDropItemListUse = new SecureBool(SecureID.GameData);

    /// <summary>
    /// A wrapped bool read and written only through this property, like the other PreserveData
    /// members.
    /// </summary>
    [XmlElementAttribute("DropItemListUse")]
    public bool DropItemListUse
    {
        set { m_secureDropItemListUse.SetValue(value); }
        get { return m_secureDropItemListUse.GetValue(); }
    }
    #endregion

    #endregion
}
