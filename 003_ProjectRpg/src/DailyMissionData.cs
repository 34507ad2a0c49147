/*
 * Loads daily mission definitions from a DailyMissionDatas XML root whose repeated
 * DailyMissionData elements fill ArrayDatas. CreateData then indexes that array into the Datas
 * dictionary by ID, and GetData reads from that dictionary, so CreateData must run before any
 * lookup. CheckValidityInTool runs the same duplicate scan on a scratch dictionary and only logs,
 * leaving Datas untouched. Each DailyMissionData keeps its values in [XmlIgnore][SerializeField]
 * wrapper fields behind [XmlElement] properties, so XmlSerializer goes through the properties.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot("DailyMissionDatas")]
public class DailyMissionDatas : GameDataBase
{
    ///<summary>key : DailyMissionData.ID</summary>
    [XmlIgnore]
    public Dictionary<DailyMissionID,DailyMissionData> Datas;
    [XmlElement("DailyMissionData")]
    public DailyMissionData[] ArrayDatas;

    #region GameDataBase

    /// <summary>
    /// Builds a throwaway dictionary only to find repeated IDs. The first entry with an ID is kept
    /// and each later one logs an error, so IDs [A, B, A] log one error for the third entry.
    /// ArrayDatas must be non-null, or the foreach throws.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var dic = new Dictionary<DailyMissionID,DailyMissionData>();
        foreach(var data in ArrayDatas)
        {
            if(dic.ContainsKey(data.ID))
            {
                Debug.LogError( " is duplicated : " + data.ID );
                continue;
            }
            dic.Add( data.ID, data );
        }
    }

    public override void CreateData()
    {
        // Replaced on every call, so running CreateData again after ArrayDatas changes drops the
        // old entries.
        Datas = new Dictionary<DailyMissionID,DailyMissionData>();
        foreach(var data in ArrayDatas)
        {
            // First entry wins: a later entry whose ID is already present is logged and skipped,
            // so Dictionary.Add never throws on a duplicate key.
            if(Datas.ContainsKey(data.ID))
            {
                Debug.LogError( " is duplicated : " + data.ID );
                continue;
            }
            Datas.Add( data.ID, data );
        }
    }
    #endregion

    public DailyMissionData GetData( DailyMissionID id )
    {
        DailyMissionData data;
        // Returns null for an ID missing from Datas. Before CreateData, Datas itself is null and
        // TryGetValue on it throws NullReferenceException.
        if( Datas.TryGetValue( id, out data ) ) return data;
        return null;
    }
}

[System.Serializable]
public class DailyMissionData
{
    [XmlElement("Symbol")]
    public DailyMissionID ID
    {
        get { return (DailyMissionID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDailyMissionID m_secureID = new SecureDailyMissionID();

    [XmlElement("TitleTextID")]
    public StringID TitleTextID
    {
        get { return (StringID)m_secureTitleTextID.GetValue(); }
        set { m_secureTitleTextID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureStringID m_secureTitleTextID = new SecureStringID();

    [XmlElement("ContentTextID")]
    public StringID ContentTextID
    {
        get { return (StringID)m_secureContentTextID.GetValue(); }
        set { m_secureContentTextID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureStringID m_secureContentTextID = new SecureStringID();

    [XmlElement("ConditionID")]
    public MissionConditionID ConditionID
    {
        get { return (MissionConditionID)m_secureConditionID.GetValue(); }
        set { m_secureConditionID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureMissionConditionID m_secureConditionID = new SecureMissionConditionID();

    [XmlElement("ConditionParam")]
    public int ConditionParam
    {
        get { return m_secureConditionParam.GetValue(); }
        set { m_secureConditionParam.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureConditionParam = new SecureInteger(SecureID.GameData);

    [XmlElement("ConditionValue")]
    public int ConditionValue
    {
        get { return m_secureConditionValue.GetValue(); }
        set { m_secureConditionValue.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureConditionValue = new SecureInteger(SecureID.GameData);

    /// <summary>
    /// Rewards come in two slots, 01 and 02, each made of a type, an id and a count kept in
    /// separate wrappers.
    /// </summary>
    [XmlElement("RewardType01")]
    public ItemType RewardType01
    {
        get { return (ItemType)m_secureRewardType01.GetValue(); }
        set { m_secureRewardType01.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureItemType m_secureRewardType01 = new SecureItemType();

    [XmlElement("RewardID01")]
    public int RewardId01
    {
        get { return m_secureRewardId01.GetValue(); }
        set { m_secureRewardId01.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureRewardId01 = new SecureInteger(SecureID.GameData);

    [XmlElement("RewardNum01")]
    public int RewardNum01
    {
        get { return m_secureRewardNum01.GetValue(); }
        set { m_secureRewardNum01.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureRewardNum01 = new SecureInteger(SecureID.GameData);

    [XmlElement("RewardType02")]
    public ItemType RewardType02
    {
        get { return (ItemType)m_secureRewardType02.GetValue(); }
        set { m_secureRewardType02.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureItemType m_secureRewardType02 = new SecureItemType();

    [XmlElement("RewardID02")]
    public int RewardId02
    {
        get { return m_secureRewardId02.GetValue(); }
        set { m_secureRewardId02.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureRewardId02 = new SecureInteger(SecureID.GameData);

    [XmlElement("RewardNum02")]
    public int RewardNum02
    {
        get { return m_secureRewardNum02.GetValue(); }
        set { m_secureRewardNum02.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureRewardNum02 = new SecureInteger(SecureID.GameData);

    [XmlElement("ActivationDay")]
    public int ActivationDay
    {
        get { return m_secureActivationDay.GetValue(); }
        set { m_secureActivationDay.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureActivationDay = new SecureInteger(SecureID.GameData);

    [XmlElement("DailyMissionMoveID")]
    public MissionMoveID DailyMissionMoveID
    {
        get { return (MissionMoveID)m_secureDailyMissionMoveID.GetValue(); }
        set { m_secureDailyMissionMoveID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureMissionMoveID m_secureDailyMissionMoveID = new SecureMissionMoveID();

}
