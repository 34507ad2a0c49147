/*
 * Holds world definitions read from XML as an array and turns them into a lookup keyed by world
 * ID. CheckValidityInTool only reports repeated IDs. CreateData builds the Datas dictionary that
 * GetData reads, so CreateData must run before any GetData call, or Datas is still null. Each
 * WorldData keeps its values in wrapper fields marked for Unity serialization, while the XML
 * serializer reads and writes them through the public properties.
 */
using System;
using System.Collections.Generic; //Required
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRootAttribute("WorldDatas")]
public class WorldDatas : GameDataBase
{
    /// <summary>
    /// Filled only by CreateData; XmlIgnore keeps it out of the XML, which carries only ArrayDatas.
    /// </summary>
    [XmlIgnoreAttribute]
    public Dictionary<WorldID, WorldData> Datas;

    [XmlElementAttribute("WorldData")]
    public WorldData[] ArrayDatas;

    public WorldDatas()
    {

	}

    public override void CheckValidityInTool()
    {
        // A throwaway dictionary used only to detect repeats; nothing is kept after the check, and
        // a null ArrayDatas makes the foreach throw.
        Dictionary<WorldID, WorldData> duplicate = new Dictionary<WorldID, WorldData>();
        foreach (WorldData data in ArrayDatas)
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
        Datas = new Dictionary<WorldID, WorldData>();
        foreach (WorldData data in ArrayDatas)
        {
            // The first record with a given ID wins and later ones are logged and skipped, so
            // three entries with ID 5 leave one entry and two errors.
            if (Datas.ContainsKey(data.ID))
            {
                Debug.LogError(string.Concat(" is duplicated : ", data.ID));
                continue;
            }
            Datas.Add(data.ID, data);
        }
    }


    public WorldData GetData(WorldID id)
    {
        WorldData data;
        // Returns null rather than throwing for an unknown ID, so callers must check the result.
        if (Datas.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}

[Serializable]
public class WorldData
{
    [XmlElementAttribute("WorldIcon")]
    public string WorldIcon;

    #region [ PreserveData ]
    #region [ ID ]
    /// <summary>
    /// The value lives in this wrapper; XmlIgnore stops the serializer from writing it a second
    /// time beside the Symbol element.
    /// </summary>
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureWorldID m_secureID = new SecureWorldID();

    /// <summary>
    /// The XML element is named Symbol, not ID; the setter casts the enum to int for storage and
    /// the getter casts it back.
    /// </summary>
    [XmlElementAttribute("Symbol")]
    public WorldID ID
    {
        set { m_secureID.SetValue((int)value); }
        get { return (WorldID)m_secureID.GetValue(); }
    }
    #endregion
    #region [ IsDisable ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureBool m_secureIsDisable = new SecureBool(SecureID.GameData);

    [XmlElementAttribute("IsDisable")]
    public bool IsDisable
    {
        set { m_secureIsDisable.SetValue(value); }
        get { return m_secureIsDisable.GetValue(); }
    }
    #endregion
    #region [ Name ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureName = new SecureStringID();

    /// <summary>
    /// Name, WorldDesc and BossDesc hold StringID values stored as ints, not text.
    /// </summary>
    [XmlElementAttribute("Name")]
    public StringID Name
    {
        set { m_secureName.SetValue((int)value); }
        get { return (StringID)m_secureName.GetValue(); }
    }
    #endregion
    #region [ WorldType ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureWorldType m_secureWorldType = new SecureWorldType();

    [XmlElementAttribute("WorldType")]
    public WorldType WorldType
    {
        set { m_secureWorldType.SetValue((int)value); }
        get { return (WorldType)m_secureWorldType.GetValue(); }
    }
    #endregion
    #region [ FriendDeckAble ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureBool m_secureFriendDeckAble = new SecureBool(SecureID.GameData);

    [XmlElementAttribute("FriendDeckAble")]
    public bool FriendDeckAble
    {
        set { m_secureFriendDeckAble.SetValue(value); }
        get { return m_secureFriendDeckAble.GetValue(); }
    }
    #endregion
    #region [ WorldDesc ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureWorldDesc = new SecureStringID();

    [XmlElementAttribute("WorldDesc")]
    public StringID WorldDesc
    {
        set { m_secureWorldDesc.SetValue((int)value); }
        get { return (StringID)m_secureWorldDesc.GetValue(); }
    }
    #endregion
    #region [ BossDesc ]
    [XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureBossDesc = new SecureStringID();

    [XmlElementAttribute("BossDesc")]
    public StringID BossDesc
    {
        set { m_secureBossDesc.SetValue((int)value); }
        get { return (StringID)m_secureBossDesc.GetValue(); }
    }
    #endregion

    #endregion
}
