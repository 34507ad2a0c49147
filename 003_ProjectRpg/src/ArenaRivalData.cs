/*
 * Defines one rival record deserialized from XML, built like the other data records. Each value
 * except the RivalPortrait string lives in a private wrapper field that Unity serializes. A public
 * property converts each value to and from int through GetValue and SetValue, under the XML
 * element name in its attribute. The values fall into fixed numbered groups: four deck slots, each
 * a ChrID paired with an int, and two reward slots, each an ItemType, an int ID and an int count.
 * ArenaRivalDatas collects these records and indexes them by ID.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class ArenaRivalData
{
    /// <summary>
    /// Created at field initialization, so the ID setter has a wrapper to write into when
    /// XmlSerializer builds the object. The property below reads its value from the Symbol element.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureArenaRivalID m_secureID = new SecureArenaRivalID();
    [XmlElement("Symbol")]
    public ArenaRivalID ID
    {
        get { return (ArenaRivalID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlElement("RivalPortrait")]
    public string RivalPortrait;

    [SerializeField]
    [XmlIgnore]
    private SecureStringID m_secureRivalName = new SecureStringID();
    [XmlElement("RivalName")]
    public StringID RivalName
    {
        get { return (StringID)m_secureRivalName.GetValue(); }
        set { m_secureRivalName.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRivalLv = new SecureInteger(SecureID.GameData);
    [XmlElement("RivalLv")]
    public int RivalLv
    {
        get { return m_secureRivalLv.GetValue(); }
        set { m_secureRivalLv.SetValue(value); }
    }

    /// <summary>
    /// RivalChrID uses its own wrapper type and enum, separate from the ChrID values used for the
    /// deck slots further down.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureArenaRivalChrID m_secureRivalChrID = new SecureArenaRivalChrID();
    [XmlElement("RivalChrID")]
    public ArenaRivalChrID RivalChrID
    {
        get { return (ArenaRivalChrID)m_secureRivalChrID.GetValue(); }
        set { m_secureRivalChrID.SetValue((int)value); }
    }

    /// <summary>
    /// OpenLv and ResetTime are plain ints in SecureInteger wrappers. This class only stores them
    /// and applies no range check, so any int in the XML is accepted.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureOpenLv = new SecureInteger(SecureID.GameData);
    [XmlElement("OpenLv")]
    public int OpenLv
    {
        get { return m_secureOpenLv.GetValue(); }
        set { m_secureOpenLv.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureResetTime = new SecureInteger(SecureID.GameData);
    [XmlElement("ResetTime")]
    public int ResetTime
    {
        get { return m_secureResetTime.GetValue(); }
        set { m_secureResetTime.SetValue(value); }
    }

    /// <summary>
    /// Deck slots come in pairs, such as DeckCharacter01 with DeckCharacter01lv. The XML element
    /// names in the attributes end in Lv while the properties end in lv, and only the attribute
    /// string decides which element binds.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureDeckCharacter01 = new SecureChrID();
    [XmlElement("DeckCharacter01")]
    public ChrID DeckCharacter01
    {
        get { return (ChrID)m_secureDeckCharacter01.GetValue(); }
        set { m_secureDeckCharacter01.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureDeckCharacter01lv = new SecureInteger(SecureID.GameData);
    [XmlElement("DeckCharacter01Lv")]
    public int DeckCharacter01lv
    {
        get { return m_secureDeckCharacter01lv.GetValue(); }
        set { m_secureDeckCharacter01lv.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureDeckCharacter02 = new SecureChrID();
    [XmlElement("DeckCharacter02")]
    public ChrID DeckCharacter02
    {
        get { return (ChrID)m_secureDeckCharacter02.GetValue(); }
        set { m_secureDeckCharacter02.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureDeckCharacter02lv = new SecureInteger(SecureID.GameData);
    [XmlElement("DeckCharacter02Lv")]
    public int DeckCharacter02lv
    {
        get { return m_secureDeckCharacter02lv.GetValue(); }
        set { m_secureDeckCharacter02lv.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureDeckCharacter03 = new SecureChrID();
    [XmlElement("DeckCharacter03")]
    public ChrID DeckCharacter03
    {
        get { return (ChrID)m_secureDeckCharacter03.GetValue(); }
        set { m_secureDeckCharacter03.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureDeckCharacter03lv = new SecureInteger(SecureID.GameData);
    [XmlElement("DeckCharacter03Lv")]
    public int DeckCharacter03lv
    {
        get { return m_secureDeckCharacter03lv.GetValue(); }
        set { m_secureDeckCharacter03lv.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureChrID m_secureDeckCharacter04 = new SecureChrID();
    [XmlElement("DeckCharacter04")]
    public ChrID DeckCharacter04
    {
        get { return (ChrID)m_secureDeckCharacter04.GetValue(); }
        set { m_secureDeckCharacter04.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureDeckCharacter04lv = new SecureInteger(SecureID.GameData);
    [XmlElement("DeckCharacter04Lv")]
    public int DeckCharacter04lv
    {
        get { return m_secureDeckCharacter04lv.GetValue(); }
        set { m_secureDeckCharacter04lv.SetValue(value); }
    }

    /// <summary>
    /// Each reward slot is a triple: RewardItemType01 plus RewardItemId01 and RewardItemNum01. The
    /// ID and count are plain ints, so nothing in this class ties an ID to the item type stored
    /// beside it.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureItemType m_secureRewardItemType01 = new SecureItemType();
    [XmlElement("RewardItemType01")]
    public ItemType RewardItemType01
    {
        get { return (ItemType)m_secureRewardItemType01.GetValue(); }
        set { m_secureRewardItemType01.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRewardItemId01 = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The XML element is RewardItemID01 with a capital ID, while the property is RewardItemId01.
    /// The attribute string, not the property name, is what must match the data files.
    /// </summary>
    [XmlElement("RewardItemID01")]
    public int RewardItemId01
    {
        get { return m_secureRewardItemId01.GetValue(); }
        set { m_secureRewardItemId01.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRewardItemNum01 = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardItemNum01")]
    public int RewardItemNum01
    {
        get { return m_secureRewardItemNum01.GetValue(); }
        set { m_secureRewardItemNum01.SetValue(value); }
    }

    /// <summary>
    /// The second reward slot is laid out exactly like the first, and its XML elements use the 02
    /// suffix.
    /// </summary>
    [SerializeField]
    [XmlIgnore]
    private SecureItemType m_secureRewardItemType02 = new SecureItemType();
    [XmlElement("RewardItemType02")]
    public ItemType RewardItemType02
    {
        get { return (ItemType)m_secureRewardItemType02.GetValue(); }
        set { m_secureRewardItemType02.SetValue((int)value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRewardItemId02 = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardItemID02")]
    public int RewardItemId02
    {
        get { return m_secureRewardItemId02.GetValue(); }
        set { m_secureRewardItemId02.SetValue(value); }
    }

    [SerializeField]
    [XmlIgnore]
    private SecureInteger m_secureRewardItemNum02 = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardItemNum02")]
    public int RewardItemNum02
    {
        get { return m_secureRewardItemNum02.GetValue(); }
        set { m_secureRewardItemNum02.SetValue(value); }
    }

}
