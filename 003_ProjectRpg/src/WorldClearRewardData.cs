/*
 * Loads world-clear reward definitions from XML and indexes them by ID. The serializer fills
 * ArrayDatas from WorldClearRewardData elements under a WorldClearRewardDatas root. CreateData
 * then copies them into the Datas dictionary, and GetData reads from that dictionary, so
 * CreateData must run before any lookup. CheckValidityInTool runs the same duplicate check but
 * keeps nothing. Each reward entry holds its values inside secure wrapper objects and exposes them
 * through typed properties, so the XML serializer reads and writes every value through the
 * wrappers' GetValue and SetValue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Datas is XmlIgnore, so only ArrayDatas comes from the file. Because the array uses XmlElement
/// rather than XmlArray, entries sit directly under the root with no wrapping list element.
/// </summary>
[System.Serializable]
[XmlRoot("WorldClearRewardDatas")]
public class WorldClearRewardDatas : GameDataBase
{
    // DataRoot
    [XmlIgnore] public Dictionary<WorldClearRewardID, WorldClearRewardData> Datas;
    // 파싱할 XmlArray, List형식
    [XmlElement("WorldClearRewardData")]
    public WorldClearRewardData[] ArrayDatas = null;

    public override void CheckValidityInTool()
    {
        // The dictionary is local and discarded on return; it exists only to detect repeated IDs,
        // so this method changes no state on the object.
        Dictionary<WorldClearRewardID, WorldClearRewardData> tempDic = new Dictionary<WorldClearRewardID, WorldClearRewardData>();
        // If ArrayDatas is null, the foreach throws NullReferenceException before any check runs;
        // the same holds in CreateData.
        foreach (WorldClearRewardData data in ArrayDatas)
        {
            if (tempDic.ContainsKey(data.ID))
            {
                // The repeated entry is not added and the loop goes on, so every later repeat is
                // reported too; for IDs A, B, A, one error is logged, for the second A.
                Debug.LogError(" is duplicated : " + data.ID);
            }
            else
            {
                tempDic.Add(data.ID, data);
            }
        }
    }

    public override void CreateData()
    {
        // A new dictionary is built on each call, so calling CreateData again replaces earlier
        // entries rather than merging with them.
        Datas = new Dictionary<WorldClearRewardID, WorldClearRewardData>();
        foreach (WorldClearRewardData data in ArrayDatas)
        {
            // When an ID repeats, the first entry in file order wins; the later one is logged and
            // left out of Datas.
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

    // Editor::GameBalance 코드에서 사용하려고 만듦(ZENRARIO::DataTable.cs 참조)
    public WorldClearRewardData GetData(WorldClearRewardID id)
    {
        WorldClearRewardData data;
        // An unknown ID returns null instead of throwing, so callers must check the result. Until
        // CreateData has run, Datas is null and this call throws NullReferenceException.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}


/// <summary>
/// One reward row holds an icon path, a target dungeon, name and description StringID values, and
/// six reward slots, each made of an item type, an item ID and a count.
/// </summary>
[System.Serializable]
public class WorldClearRewardData
{
    // 흑철광산 등 보상에 사용되는 보상에 대한 Icon Path 리소스 가져옴..Mine에서만 사용될 예정
    [XmlElement("RewardIcon")]
    public string RewardIcon;

    // Secure 처리할 Field Member
    [XmlIgnore][SerializeField] private SecureWorldClearRewardID m_secureID = new SecureWorldClearRewardID();
    /// <summary>
    /// Enum-valued fields use their own secure wrapper types, and the properties cast between the
    /// enum and int. XmlIgnore keeps the serializer on the properties, while SerializeField lets
    /// Unity serialize these private wrappers.
    /// </summary>
    [XmlIgnore][SerializeField] private SecureDungeonID m_secureRewardTargetDungeonID = new SecureDungeonID();
    [XmlIgnore][SerializeField] private SecureStringID m_secureRewardName = new SecureStringID();
    [XmlIgnore][SerializeField] private SecureStringID m_secureRewardDesc = new SecureStringID();

    /// <summary>
    /// ItemID and ItemNum are plain ints held in SecureInteger, so no cast happens for them, unlike
    /// ItemType.
    /// </summary>
    [XmlIgnore][SerializeField] private SecureItemType m_secureRewardSet01itemType = new SecureItemType();
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet01itemID = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet01itemNum = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureItemType m_secureRewardSet02itemType = new SecureItemType();
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet02itemID = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet02itemNum = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureItemType m_secureRewardSet03itemType = new SecureItemType();
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet03itemID = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet03itemNum = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureItemType m_secureRewardSet04itemType = new SecureItemType();
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet04itemID = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet04itemNum = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureItemType m_secureRewardSet05itemType = new SecureItemType();
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet05itemID = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet05itemNum = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureItemType m_secureRewardSet06itemType = new SecureItemType();
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet06itemID = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField] private SecureInteger m_secureRewardSet06itemNum = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The XML element is named Symbol, not ID. Renaming the property leaves the file format
    /// unchanged, but changing this attribute string does not.
    /// </summary>
    [XmlElement("Symbol")]
    public WorldClearRewardID ID
    {
        get { return (WorldClearRewardID)m_secureID.GetValue(); }
        // The enum-to-int cast does no range check, so values outside the defined enum members are
        // passed to the wrapper as they are.
        set { m_secureID.SetValue((int)value); }
    }
    [XmlElement("RewardTargetDungeonID")]
    public DungeonID RewardTargetDungeonID
    {
        get { return (DungeonID)m_secureRewardTargetDungeonID.GetValue(); }
        set { m_secureRewardTargetDungeonID.SetValue((int)value); }
    }
    /// <summary>
    /// RewardName and RewardDesc hold StringID values rather than text.
    /// </summary>
    [XmlElement("RewardName")]
    public StringID RewardName
    {
        get { return (StringID)m_secureRewardName.GetValue(); }
        set { m_secureRewardName.SetValue((int)value); }
    }
    [XmlElement("RewardDesc")]
    public StringID RewardDesc
    {
        get { return (StringID)m_secureRewardDesc.GetValue(); }
        set { m_secureRewardDesc.SetValue((int)value); }
    }
    /// <summary>
    /// The element names use "ItemType" while the property names use "itemType"; the XML follows
    /// the attribute strings, not the property names.
    /// </summary>
    [XmlElement("RewardSet01ItemType")]
    public ItemType RewardSet01itemType
    {
        get { return (ItemType)m_secureRewardSet01itemType.GetValue(); }
        set { m_secureRewardSet01itemType.SetValue((int)value); }
    }
    [XmlElement("RewardSet01ItemID")]
    public int RewardSet01itemID
    {
        get { return m_secureRewardSet01itemID.GetValue(); }
        set { m_secureRewardSet01itemID.SetValue(value); }
    }
    [XmlElement("RewardSet01ItemNum")]
    public int RewardSet01itemNum
    {
        get { return m_secureRewardSet01itemNum.GetValue(); }
        set { m_secureRewardSet01itemNum.SetValue(value); }
    }
    [XmlElement("RewardSet02ItemType")]
    public ItemType RewardSet02itemType
    {
        get { return (ItemType)m_secureRewardSet02itemType.GetValue(); }
        set { m_secureRewardSet02itemType.SetValue((int)value); }
    }
    [XmlElement("RewardSet02ItemID")]
    public int RewardSet02itemID
    {
        get { return m_secureRewardSet02itemID.GetValue(); }
        set { m_secureRewardSet02itemID.SetValue(value); }
    }
    [XmlElement("RewardSet02ItemNum")]
    public int RewardSet02itemNum
    {
        get { return m_secureRewardSet02itemNum.GetValue(); }
        set { m_secureRewardSet02itemNum.SetValue(value); }
    }
    [XmlElement("RewardSet03ItemType")]
    public ItemType RewardSet03itemType
    {
        get { return (ItemType)m_secureRewardSet03itemType.GetValue(); }
        set { m_secureRewardSet03itemType.SetValue((int)value); }
    }
    [XmlElement("RewardSet03ItemID")]
    public int RewardSet03itemID
    {
        get { return m_secureRewardSet03itemID.GetValue(); }
        set { m_secureRewardSet03itemID.SetValue(value); }
    }
    [XmlElement("RewardSet03ItemNum")]
    public int RewardSet03itemNum
    {
        get { return m_secureRewardSet03itemNum.GetValue(); }
        set { m_secureRewardSet03itemNum.SetValue(value); }
    }
    [XmlElement("RewardSet04ItemType")]
    public ItemType RewardSet04itemType
    {
        get { return (ItemType)m_secureRewardSet04itemType.GetValue(); }
        set { m_secureRewardSet04itemType.SetValue((int)value); }
    }
    [XmlElement("RewardSet04ItemID")]
    public int RewardSet04itemID
    {
        get { return m_secureRewardSet04itemID.GetValue(); }
        set { m_secureRewardSet04itemID.SetValue(value); }
    }
    [XmlElement("RewardSet04ItemNum")]
    public int RewardSet04itemNum
    {
        get { return m_secureRewardSet04itemNum.GetValue(); }
        set { m_secureRewardSet04itemNum.SetValue(value); }
    }
    [XmlElement("RewardSet05ItemType")]
    public ItemType RewardSet05itemType
    {
        get { return (ItemType)m_secureRewardSet05itemType.GetValue(); }
        set { m_secureRewardSet05itemType.SetValue((int)value); }
    }
    [XmlElement("RewardSet05ItemID")]
    public int RewardSet05itemID
    {
        get { return m_secureRewardSet05itemID.GetValue(); }
        set { m_secureRewardSet05itemID.SetValue(value); }
    }
    [XmlElement("RewardSet05ItemNum")]
    public int RewardSet05itemNum
    {
        get { return m_secureRewardSet05itemNum.GetValue(); }
        set { m_secureRewardSet05itemNum.SetValue(value); }
    }
    /// <summary>
    /// Slot 06 is the last slot. Nothing iterates over slots by index, so a seventh slot would need
    /// a new trio of fields, a new trio of properties and matching XML element names.
    /// </summary>
    [XmlElement("RewardSet06ItemType")]
    public ItemType RewardSet06itemType
    {
        get { return (ItemType)m_secureRewardSet06itemType.GetValue(); }
        set { m_secureRewardSet06itemType.SetValue((int)value); }
    }
    [XmlElement("RewardSet06ItemID")]
    public int RewardSet06itemID
    {
        get { return m_secureRewardSet06itemID.GetValue(); }
        set { m_secureRewardSet06itemID.SetValue(value); }
    }
    [XmlElement("RewardSet06ItemNum")]
    public int RewardSet06itemNum
    {
        get { return m_secureRewardSet06itemNum.GetValue(); }
        set { m_secureRewardSet06itemNum.SetValue(value); }
    }
}
