/*
 * Loads achievement definitions from XML and serves them by AchievementID. The XML serializer
 * fills ArrayDatas from repeated AchievementData elements. CreateData then copies those entries
 * into the Datas dictionary that GetData reads, so GetData works only after CreateData has run.
 * CheckValidityInTool runs the same duplicate check but keeps no result. Each AchievementData
 * keeps its values inside Secure* wrapper objects and exposes them through properties, and those
 * properties are what the XML serializer reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("AchievementDatas")]
public class AchievementDatas : GameDataBase
{
    /// <summary>
    /// Runtime lookup built by CreateData. The XML serializer skips it, so it stays null until
    /// CreateData runs.
    /// </summary>
    [XmlIgnore]
    public Dictionary<AchievementID, AchievementData> Datas;
    /// <summary>
    /// Raw entries in file order, one per AchievementData element. It is the only source for both
    /// Datas and the validity check.
    /// </summary>
    [XmlElement("AchievementData")]
    public AchievementData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        // Local dictionary used only to spot repeats. It is dropped when the method returns, so
        // this check changes no state.
        var dataDict = new Dictionary<AchievementID, AchievementData>();
        foreach (AchievementData data in ArrayDatas) {
            // With IDs A, B, A in the file, the second A is logged and skipped, so only the first
            // entry of each ID counts.
            if (dataDict.ContainsKey(data.ID))
                Debug.LogError($" is duplicated : {data.ID}");
            else
                dataDict.Add(data.ID, data);
        }
    }

    public override void CreateData()
    {
        // A fresh dictionary replaces any earlier one, so calling CreateData again rebuilds from
        // ArrayDatas instead of adding to old entries.
        Datas = new Dictionary<AchievementID, AchievementData>();
        foreach (AchievementData data in ArrayDatas) {
            // First occurrence wins. A later entry with the same ID is reported and left out of
            // Datas, although it stays in ArrayDatas.
            if (Datas.ContainsKey(data.ID))
                Debug.LogError($" is duplicated : {data.ID}");
            else
                Datas.Add(data.ID, data);
        }
    }

    public AchievementData GetData(AchievementID id)
    {
        AchievementData achievementData;
        // Returns null for an unknown ID instead of throwing, so callers must null-check the
        // result. Datas itself must already have been built by CreateData.
        return Datas.TryGetValue(id, out achievementData) ? achievementData : null;
    }
}

[Serializable]
public class AchievementData
{
    /// <summary>
    /// The XML element Symbol maps here. The setter casts the enum to int and stores it in
    /// m_secureID, and the getter casts it back; every enum property below follows the same
    /// pattern.
    /// </summary>
    [XmlElement("Symbol")]
    public AchievementID ID
    {
        get { return (AchievementID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    /// <summary>
    /// Read from XML, but GoogleAchievementID below returns the Live value, not this one.
    /// </summary>
    [XmlElement("TestGoogleAchievementID")]
    public string TestGoogleAchievementID;
    [XmlElement("LiveGoogleAchievementID")]
    public string LiveGoogleAchievementID;
    [XmlElement("LiveAppleAchievementID")]
    public string LiveAppleAchievementID;
    [XmlElement("TitleTextID")]
    public StringID TitleTextID
    {
        get { return (StringID)m_secureTitleTextID.GetValue(); }
        set { m_secureTitleTextID.SetValue((int)value); }
    }
    [XmlElement("ContentTextID")]
    public StringID ContentTextID
    {
        get { return (StringID)m_secureContentTextID.GetValue(); }
        set { m_secureContentTextID.SetValue((int)value); }
    }
    [XmlElement("ConditionID")]
    public MissionConditionID ConditionID
    {
        get { return (MissionConditionID)m_secureConditionID.GetValue(); }
        set { m_secureConditionID.SetValue((int)value); }
    }
    [XmlElement("ConditionParam")]
    public int ConditionParam
    {
        get { return m_secureConditionParam.GetValue(); }
        set { m_secureConditionParam.SetValue(value); }
    }
    [XmlElement("ConditionValue")]
    public int ConditionValue
    {
        get { return m_secureConditionValue.GetValue(); }
        set { m_secureConditionValue.SetValue(value); }
    }
    /// <summary>
    /// Rewards come in two numbered sets, 01 and 02, and each set is a type, an ID and a count.
    /// </summary>
    [XmlElement("RewardType01")]
    public ItemType RewardType01
    {
        get { return (ItemType)m_secureRewardType01.GetValue(); }
        set { m_secureRewardType01.SetValue((int)value); }
    }
    [XmlElement("RewardID01")]
    public int RewardId01
    {
        get { return m_secureRewardId01.GetValue(); }
        set { m_secureRewardId01.SetValue(value); }
    }
    [XmlElement("RewardNum01")]
    public int RewardNum01
    {
        get { return m_secureRewardNum01.GetValue(); }
        set { m_secureRewardNum01.SetValue(value); }
    }
    [XmlElement("RewardType02")]
    public ItemType RewardType02
    {
        get { return (ItemType)m_secureRewardType02.GetValue(); }
        set { m_secureRewardType02.SetValue((int)value); }
    }
    [XmlElement("RewardID02")]
    public int RewardId02
    {
        get { return m_secureRewardId02.GetValue(); }
        set { m_secureRewardId02.SetValue(value); }
    }
    [XmlElement("RewardNum02")]
    public int RewardNum02
    {
        get { return m_secureRewardNum02.GetValue(); }
        set { m_secureRewardNum02.SetValue(value); }
    }
    [XmlElement("AchievementMoveID")]
    public MissionMoveID AchievementMoveID
    {
        get { return (MissionMoveID)m_secureAchievementMoveID.GetValue(); }
        set { m_secureAchievementMoveID.SetValue((int)value); }
    }
    [XmlElement("AchievementGroupID")]
    public int AchievementGroupID
    {
        get { return m_secureAchievementGroupID.GetValue(); }
        set { m_secureAchievementGroupID.SetValue(value); }
    }
    [XmlElement("AchievementOpenID")]
    public DungeonID AchievementOpenID
    {
        get { return (DungeonID)m_secureAchievementOpenID.GetValue(); }
        set { m_secureAchievementOpenID.SetValue((int)value); }
    }

    /// <summary>
    /// These are get-only, so XmlSerializer does not write them. Both return the Live store IDs.
    /// </summary>
    public string GoogleAchievementID { get { return LiveGoogleAchievementID; } }
    public string AppleAchievementID { get { return LiveAppleAchievementID; } }

    /// <summary>
    /// The wrappers are XmlIgnore, so XML data passes through the properties above, while
    /// SerializeField keeps them in Unity serialization. They are created in their initializers so
    /// a property setter never meets a null wrapper during deserialization.
    /// </summary>
    [XmlIgnore, SerializeField]
    private SecureAchievementID m_secureID = new SecureAchievementID();
    [XmlIgnore, SerializeField]
    private SecureStringID m_secureTitleTextID = new SecureStringID();
    [XmlIgnore, SerializeField]
    private SecureStringID m_secureContentTextID = new SecureStringID();
    [XmlIgnore, SerializeField]
    private SecureMissionConditionID m_secureConditionID = new SecureMissionConditionID();
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureConditionParam = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureConditionValue = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureItemType m_secureRewardType01 = new SecureItemType();
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardId01 = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardNum01 = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureItemType m_secureRewardType02 = new SecureItemType();
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardId02 = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRewardNum02 = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureMissionMoveID m_secureAchievementMoveID = new SecureMissionMoveID();
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureAchievementGroupID = new SecureInteger(SecureID.GameData);
    [XmlIgnore, SerializeField]
    private SecureDungeonID m_secureAchievementOpenID = new SecureDungeonID();
}
