/*
 * Loads equipment definitions from XML and indexes them by EquipmentID for lookup at run time.
 * XmlSerializer fills ArrayDatas from EquipmentData elements, CreateData builds the Datas
 * dictionary while logging repeated IDs, and GetData reads that dictionary, so CreateData has to
 * run first. Each EquipmentData row holds name, rank, type, rarity, set, slot, a basic attribute
 * with its enchant values, four optional attribute pairs and a price, all but the icon kept in
 * wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("EquipmentDatas")]
public class EquipmentDatas : GameDataBase
{
    /// <summary>
    /// Null until CreateData runs; after that it holds one row per distinct EquipmentID.
    /// </summary>
    [XmlIgnore]
    public Dictionary<EquipmentID, EquipmentData> Datas;

    [XmlElement("EquipmentData")]
    public EquipmentData[] ArrayDatas;

    public EquipmentDatas()
    {
    }

    public override void CheckValidityInTool()
    {
        // Exists only for the duplicate report; the local map is discarded and Datas is not
        // touched.
        Dictionary<EquipmentID, EquipmentData> tempCacheDatas = new Dictionary<EquipmentID, EquipmentData>();

        foreach (EquipmentData data in ArrayDatas)
        {
            if(tempCacheDatas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                tempCacheDatas.Add(data.ID, data);
        }
    }

    public override void CreateData()
    {
        // Replaced on each call, so reloading ArrayDatas and calling CreateData again yields an
        // index of just the new rows.
        Datas = new Dictionary<EquipmentID, EquipmentData>();

        foreach (EquipmentData data in ArrayDatas)
        {
            // Among rows sharing an EquipmentID, the earliest in ArrayDatas is indexed, and each
            // later one is logged with the ID and dropped.
            if (Datas.ContainsKey(data.ID))
                Debug.LogError(" is duplicated : " + data.ID.ToString());
            else
                Datas.Add(data.ID, data);
        }
    }

    public EquipmentData GetData(EquipmentID id)
    {
        EquipmentData result;
        // Unknown IDs give null, so callers that dereference the result need to check it.
        if (Datas.TryGetValue(id, out result))
            return result;

        return null;
    }
}

[System.Serializable]
public class EquipmentData
{
    /// <summary>
    /// Unlike the other members this is a plain public string, so XML and Unity both serialize it
    /// directly; if the Icon element is absent it stays null.
    /// </summary>
    [XmlElement("Icon")]
    public string Icon;

    /// <summary>
    /// Enum-typed values such as ID, EquipType, Rarity, SetItemID and the attribute types are
    /// stored as ints in their wrappers and cast back on read, so any integer is accepted.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureEquipmentID m_secureID = new SecureEquipmentID();

    [XmlIgnore][SerializeField]
    private SecureStringID m_secureName = new SecureStringID();

    [XmlIgnore][SerializeField]
    private SecureInteger m_secureRank = new SecureInteger(SecureID.GameData);

    [XmlIgnore][SerializeField]
    private SecureEquipType m_secureEquipType = new SecureEquipType();

    [XmlIgnore][SerializeField]
    private SecureRarityType m_secureRarity = new SecureRarityType();

    /// <summary>
    /// Bool wrapper; the IsUnique property exposes it to XML as a boolean element.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureBool m_secureIsUnique = new SecureBool(SecureID.GameData);

    [XmlIgnore][SerializeField]
    private SecureSetItemID m_secureSetItemID = new SecureSetItemID();

    [XmlIgnore][SerializeField]
    private SecureInteger m_secureSlotNumber = new SecureInteger(SecureID.GameData);

    [XmlIgnore][SerializeField]
    private SecureAttributeType m_secureBasicAttributeType = new SecureAttributeType();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureBasicAttributeValue = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The only float wrapper in the row: EnchantPerAddValue is read and written as a float, while
    /// MaxEnchantAddValue next to it is an int.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureFloat m_secureEnchantPerAddValue = new SecureFloat(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureMaxEnchantAddValue = new SecureInteger(SecureID.GameData);

    /// <summary>
    /// Four optional slots, each a type wrapper paired with an int value wrapper. The pairs are
    /// independent, and nothing here requires a type when a value is set.
    /// </summary>
    [XmlIgnore][SerializeField]
    private SecureAttributeType m_secureOptionalAttributeType1 = new SecureAttributeType();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureOptionalAttributeValue1 = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureAttributeType m_secureOptionalAttributeType2 = new SecureAttributeType();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureOptionalAttributeValue2 = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureAttributeType m_secureOptionalAttributeType3 = new SecureAttributeType();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureOptionalAttributeValue3 = new SecureInteger(SecureID.GameData);
    [XmlIgnore][SerializeField]
    private SecureAttributeType m_secureOptionalAttributeType4 = new SecureAttributeType();
    [XmlIgnore][SerializeField]
    private SecureInteger m_secureOptionalAttributeValue4 = new SecureInteger(SecureID.GameData);

    [XmlIgnore][SerializeField]
    private SecureInteger m_securePrice = new SecureInteger(SecureID.GameData);

    /// <summary>
    /// The XML calls this element Symbol; EquipmentDatas uses it as the key for indexing and for
    /// detecting duplicates.
    /// </summary>
    [XmlElement("Symbol")]
    public EquipmentID ID
    {
        get { return (EquipmentID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlElement("Name")]
    public StringID Name
    {
        get { return (StringID)m_secureName.GetValue(); }
        set { m_secureName.SetValue((int)value); }
    }

    [XmlElement("Rank")]
    public int Rank
    {
        get { return m_secureRank.GetValue(); }
        set { m_secureRank.SetValue(value); }
    }

    [XmlElement("EquipType")]
    public EquipType EquipType
    {
        get { return (EquipType)m_secureEquipType.GetValue(); }
        set { m_secureEquipType.SetValue((int)value); }
    }

    [XmlElement("Rarity")]
    public RarityType Rarity
    {
        get { return (RarityType)m_secureRarity.GetValue(); }
        set { m_secureRarity.SetValue((int)value); }
    }

    /// <summary>
    /// XmlSerializer reads this as an xs:boolean, so the element text must be true, false, 1 or 0.
    /// </summary>
    [XmlElement("IsUnique")]
    public bool IsUnique
    {
        get { return m_secureIsUnique.GetValue(); }
        set { m_secureIsUnique.SetValue(value); }
    }

    [XmlElement("SetItemID")]
    public SetItemID SetItemID
    {
        get { return (SetItemID)m_secureSetItemID.GetValue(); }
        set { m_secureSetItemID.SetValue((int)value); }
    }

    [XmlElement("SlotNumber")]
    public int SlotNumber
    {
        get { return m_secureSlotNumber.GetValue(); }
        set { m_secureSlotNumber.SetValue(value); }
    }

    [XmlElement("BasicAttributeType")]
    public AttributeType BasicAttributeType
    {
        get { return (AttributeType)m_secureBasicAttributeType.GetValue(); }
        set { m_secureBasicAttributeType.SetValue((int)value); }
    }

    [XmlElement("BasicAttributeValue")]
    public int BasicAttributeValue
    {
        get { return m_secureBasicAttributeValue.GetValue(); }
        set { m_secureBasicAttributeValue.SetValue(value); }
    }

    [XmlElement("EnchantPerAddValue")]
    public float EnchantPerAddValue
    {
        get { return m_secureEnchantPerAddValue.GetValue(); }
        set { m_secureEnchantPerAddValue.SetValue(value); }
    }

    [XmlElement("MaxEnchantAddValue")]
    public int MaxEnchantAddValue
    {
        get { return m_secureMaxEnchantAddValue.GetValue(); }
        set { m_secureMaxEnchantAddValue.SetValue(value); }
    }

    /// <summary>
    /// Slot 1 of 4; slots 2 to 4 below follow the same Type/Value element naming, with the slot
    /// number as suffix.
    /// </summary>
    [XmlElement("OptionalAttributeType1")]
    public AttributeType OptionalAttributeType1
    {
        get { return (AttributeType)m_secureOptionalAttributeType1.GetValue(); }
        set { m_secureOptionalAttributeType1.SetValue((int)value); }
    }

    [XmlElement("OptionalAttributeValue1")]
    public int OptionalAttributeValue1
    {
        get { return m_secureOptionalAttributeValue1.GetValue(); }
        set { m_secureOptionalAttributeValue1.SetValue(value); }
    }

    [XmlElement("OptionalAttributeType2")]
    public AttributeType OptionalAttributeType2
    {
        get { return (AttributeType)m_secureOptionalAttributeType2.GetValue(); }
        set { m_secureOptionalAttributeType2.SetValue((int)value); }
    }

    [XmlElement("OptionalAttributeValue2")]
    public int OptionalAttributeValue2
    {
        get { return m_secureOptionalAttributeValue2.GetValue(); }
        set { m_secureOptionalAttributeValue2.SetValue(value); }
    }
    [XmlElement("OptionalAttributeType3")]
    public AttributeType OptionalAttributeType3
    {
        get { return (AttributeType)m_secureOptionalAttributeType3.GetValue(); }
        set { m_secureOptionalAttributeType3.SetValue((int)value); }
    }

    [XmlElement("OptionalAttributeValue3")]
    public int OptionalAttributeValue3
    {
        get { return m_secureOptionalAttributeValue3.GetValue(); }
        set { m_secureOptionalAttributeValue3.SetValue(value); }
    }
    [XmlElement("OptionalAttributeType4")]
    public AttributeType OptionalAttributeType4
    {
        get { return (AttributeType)m_secureOptionalAttributeType4.GetValue(); }
        set { m_secureOptionalAttributeType4.SetValue((int)value); }
    }

    [XmlElement("OptionalAttributeValue4")]
    public int OptionalAttributeValue4
    {
        get { return m_secureOptionalAttributeValue4.GetValue(); }
        set { m_secureOptionalAttributeValue4.SetValue(value); }
    }

    /// <summary>
    /// Integer price; like every wrapped field, it keeps the wrapper's initial value when its
    /// element is missing.
    /// </summary>
    [XmlElement("Price")]
    public int Price
    {
        get { return m_securePrice.GetValue(); }
        set { m_securePrice.SetValue(value); }
    }
}
