/*
 * Holds one event mission record read from XML: an ID, title and content text IDs, a condition
 * made of an ID and two integers, two reward slots of type, ID and count, a move ID and a season
 * event type. Each value lives in a private wrapper field that Unity serializes, while the
 * XmlSerializer reads and writes it only through the matching public property under its element
 * name.
 */
using UnityEngine;
using System;

using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
public class EventMissionData
{
    /// <summary>
    /// The ID is held as an int inside the wrapper: the setter casts the enum to int and the getter
    /// casts it back, so an int with no named enum member still comes back as that cast value.
    /// </summary>
    [XmlIgnore, SerializeField]
    private SecureEventMissionID m_secureID = new SecureEventMissionID();
    /// <summary>
    /// In the XML the ID is read from the element Symbol, not ID, so data files must use that tag.
    /// </summary>
    [XmlElement("Symbol")]
    public EventMissionID ID{
        get { return (EventMissionID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureStringID m_secureTitleTextID = new SecureStringID();
    /// <summary>
    /// Title and content are stored as StringID values, not as the text itself.
    /// </summary>
    [XmlElement("TitleTextID")]
    public StringID TitleTextID{
        get { return (StringID)m_secureTitleTextID.GetValue(); }
        set { m_secureTitleTextID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureStringID m_secureContentTextID = new SecureStringID();
    [XmlElement("ContentTextID")]
    public StringID ContentTextID{
        get { return (StringID)m_secureContentTextID.GetValue(); }
        set { m_secureContentTextID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureMissionConditionID m_secureConditionID = new SecureMissionConditionID();
    /// <summary>
    /// The condition is split across ConditionID, ConditionParam and ConditionValue; nothing here
    /// checks that the two integers suit the chosen condition, so they are kept exactly as written.
    /// </summary>
    [XmlElement("ConditionID")]
    public MissionConditionID ConditionID{
        get { return (MissionConditionID)m_secureConditionID.GetValue(); }
        set { m_secureConditionID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureConditionParam = new SecureInteger(SecureID.GameData);
    [XmlElement("ConditionParam")]
    public int ConditionParam{
        get { return m_secureConditionParam.GetValue(); }
        set { m_secureConditionParam.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureConditionValue = new SecureInteger(SecureID.GameData);
    [XmlElement("ConditionValue")]
    public int ConditionValue{
        get { return m_secureConditionValue.GetValue(); }
        set { m_secureConditionValue.SetValue(value); }
    }

    //Reward
    [XmlIgnore, SerializeField]
    private SecureItemType m_secureRewardType01 = new SecureItemType();
    /// <summary>
    /// Rewards come in two parallel slots, 01 and 02, each a type, an ID and a count, and every
    /// element name must match its slot number.
    /// </summary>
    [XmlElement("RewardType01")]
    public ItemType RewardType01 {
        get { return (ItemType)m_secureRewardType01.GetValue(); }
        set { m_secureRewardType01.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardId01 = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The XML tag is RewardID01 with a capital D while the property is RewardId01; the tag, not
    /// the property name, is what data files must match.
    /// </summary>
    [XmlElement("RewardID01")]
    public int RewardId01 {
        get { return m_secureRewardId01.GetValue(); }
        set { m_secureRewardId01.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardNum01 = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardNum01")]
    public int RewardNum01 {
        get { return m_secureRewardNum01.GetValue(); }
        set { m_secureRewardNum01.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureItemType m_secureRewardType02 = new SecureItemType();
    [XmlElement("RewardType02")]
    public ItemType RewardType02 {
        get { return (ItemType)m_secureRewardType02.GetValue(); }
        set { m_secureRewardType02.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardId02 = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardID02")]
    public int RewardId02 {
        get { return m_secureRewardId02.GetValue(); }
        set { m_secureRewardId02.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardNum02 = new SecureInteger(SecureID.GameData);
    [XmlElement("RewardNum02")]
    public int RewardNum02 {
        get { return m_secureRewardNum02.GetValue(); }
        set { m_secureRewardNum02.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureMissionMoveID m_secureEventMissionMoveID = new SecureMissionMoveID();
    /// <summary>
    /// Serialized under EventMissionMoveID although the enum type is MissionMoveID.
    /// </summary>
    [XmlElement("EventMissionMoveID")]
    public MissionMoveID EventMissionMoveID{
        get { return (MissionMoveID)m_secureEventMissionMoveID.GetValue(); }
        set { m_secureEventMissionMoveID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureSeasonEventType = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// Kept as a plain int rather than an enum, so no cast is applied on read or write.
    /// </summary>
    [XmlElement("SeasonEventType")]
    public int SeasonEventType{
        get { return m_secureSeasonEventType.GetValue(); }
        set { m_secureSeasonEventType.SetValue(value); }
    }
}
