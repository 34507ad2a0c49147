/*
 * Loads building rows from an XML root "BuildingDatas" and indexes them by BuildingID. CreateData
 * turns ArrayDatas into the Datas dictionary and must run before GetData, which otherwise reads a
 * null field. CheckValidityInTool repeats the duplicate scan only to log. Each row holds text IDs,
 * opening requirements, a level-up cost type and nine separate per-level costs. Every value except
 * Icon passes through a private wrapper field, cast to and from int where the property is an enum.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Xml.Serialization.XmlRoot("BuildingDatas")]
[System.Serializable]
public class BuildingDatas : GameDataBase
{
    /// <summary>
    /// Each BuildingData element under the root becomes one array entry, in the order it appears.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BuildingData")]
    public BuildingData[] ArrayDatas;

    /// <summary>
    /// Kept out of the XML and left null until CreateData assigns it.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<BuildingID, BuildingData> Datas;

    /// <summary>
    /// Reports every row whose ID already appeared earlier in ArrayDatas. A local dictionary is
    /// used, so Datas is neither created nor changed here.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<BuildingID, BuildingData> checkHashID = new Dictionary<BuildingID, BuildingData>();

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
    /// Starts a new dictionary each call. For rows with IDs X, Y, X, the first X and Y are stored
    /// and the second X is logged and skipped, so lookups return the earlier row.
    /// </summary>
    public override void CreateData()
    {
        Datas = new Dictionary<BuildingID, BuildingData>();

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
    /// Returns null for an unknown building ID rather than throwing.
    /// </summary>
    public BuildingData GetData(BuildingID id)
    {
        BuildingData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[System.Serializable]
public class BuildingData
{
    /// <summary>
    /// The XML tag is "Symbol"; the value is stored as an int and cast back to BuildingID on read.
    /// </summary>
    [System.Xml.Serialization.XmlElement("Symbol")]
    public BuildingID ID
    {
        get { return (BuildingID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    /// <summary>
    /// Icon is the only field kept as a plain string in this row.
    /// </summary>
    [System.Xml.Serialization.XmlElement("Icon")]
    public string Icon;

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
    [System.Xml.Serialization.XmlElement("DescSimple")]
    public StringID DescSimple
    {
        get { return (StringID)m_secureDescSimple.GetValue(); }
        set { m_secureDescSimple.SetValue((int)value); }
    }

    /// <summary>
    /// OpenConditionDesc, OpenUserLevel and OpenDungeonID are the opening-condition fields; they
    /// are stored separately and nothing in this class combines them.
    /// </summary>
    [System.Xml.Serialization.XmlElement("OpenConditionDesc")]
    public StringID OpenConditionDesc
    {
        get { return (StringID)m_secureOpenConditionDesc.GetValue(); }
        set { m_secureOpenConditionDesc.SetValue((int)value); }
    }
    [System.Xml.Serialization.XmlElement("OpenUserLevel")]
    public int OpenUserLevel
    {
        get { return m_secureOpenUserLevel.GetValue(); }
        set { m_secureOpenUserLevel.SetValue(value); }
    }
    /// <summary>
    /// Stored as an int in a SecureDungeonID wrapper and cast back to DungeonID.
    /// </summary>
    [System.Xml.Serialization.XmlElement("OpenDungeonID")]
    public DungeonID OpenDungeonID
    {
        get { return (DungeonID)m_secureOpenDungeonID.GetValue(); }
        set { m_secureOpenDungeonID.SetValue((int)value); }
    }


    /// <summary>
    /// The property type is ItemType, held in a SecureItemType wrapper through an int cast.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BuildingLevelUpCostType")]
    public ItemType BuildingLevelUpCostType
    {
        get { return (ItemType)m_secureBuildingLevelUpCostType.GetValue(); }
        set { m_secureBuildingLevelUpCostType.SetValue((int)value); }
    }

    /// <summary>
    /// The element names use "NeedCost" while the properties use "needCost", so XML files must
    /// follow the element names, which the serializer matches by exact case.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BuildingLevel1NeedCost")]
    public int BuildingLevel1needCost
    {
        get { return m_secureBuildingLevel1needCost.GetValue(); }
        set { m_secureBuildingLevel1needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel2NeedCost")]
    public int BuildingLevel2needCost
    {
        get { return m_secureBuildingLevel2needCost.GetValue(); }
        set { m_secureBuildingLevel2needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel3NeedCost")]
    public int BuildingLevel3needCost
    {
        get { return m_secureBuildingLevel3needCost.GetValue(); }
        set { m_secureBuildingLevel3needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel4NeedCost")]
    public int BuildingLevel4needCost
    {
        get { return m_secureBuildingLevel4needCost.GetValue(); }
        set { m_secureBuildingLevel4needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel5NeedCost")]
    public int BuildingLevel5needCost
    {
        get { return m_secureBuildingLevel5needCost.GetValue(); }
        set { m_secureBuildingLevel5needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel6NeedCost")]
    public int BuildingLevel6needCost
    {
        get { return m_secureBuildingLevel6needCost.GetValue(); }
        set { m_secureBuildingLevel6needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel7NeedCost")]
    public int BuildingLevel7needCost
    {
        get { return m_secureBuildingLevel7needCost.GetValue(); }
        set { m_secureBuildingLevel7needCost.SetValue(value); }
    }
    [System.Xml.Serialization.XmlElement("BuildingLevel8NeedCost")]
    public int BuildingLevel8needCost
    {
        get { return m_secureBuildingLevel8needCost.GetValue(); }
        set { m_secureBuildingLevel8needCost.SetValue(value); }
    }
    /// <summary>
    /// Level costs are nine separate properties rather than an array, so a caller picks the
    /// property that matches the level; there is no indexed access.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BuildingLevel9NeedCost")]
    public int BuildingLevel9needCost
    {
        get { return m_secureBuildingLevel9needCost.GetValue(); }
        set { m_secureBuildingLevel9needCost.SetValue(value); }
    }

    /// <summary>
    /// Each wrapper is created in its initializer, so XML setters and default-constructed rows
    /// always find an existing wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureBuildingID m_secureID = new SecureBuildingID();

    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureName = new SecureStringID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureDesc = new SecureStringID();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureDescSimple = new SecureStringID();

    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureOpenConditionDesc = new SecureStringID();

    /// <summary>
    /// Integer values use SecureInteger built with SecureID.GameData; enum-typed values use their
    /// own wrapper types with no constructor argument.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureOpenUserLevel = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureDungeonID m_secureOpenDungeonID = new SecureDungeonID();

    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureItemType m_secureBuildingLevelUpCostType = new SecureItemType();
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel1needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel2needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel3needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel4needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel5needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel6needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel7needCost = new SecureInteger(SecureID.GameData);
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel8needCost = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The last of nine per-level cost wrappers, one for each cost property above.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureBuildingLevel9needCost = new SecureInteger(SecureID.GameData);

}
