/*
 * Loads dungeon definitions from a DungeonDatas XML root. XmlSerializer fills ArrayDatas,
 * CreateData indexes it by DungeonID into Datas keeping the first entry per ID, and GetData
 * returns an entry or null. CheckValidityInTool repeats the duplicate scan on a scratch dictionary
 * and only logs errors. Each DungeonData links to other tables through typed keys, such as a
 * DeckType matching DeckDatas, a WorldID and up to five DungeonRewardDataID values. These sit next
 * to numeric costs and yields and plain string resource names.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot("DungeonDatas")]
public class DungeonDatas : GameDataBase
{
    ///<summary>key : DungeonData.ID</summary>
    [XmlIgnore]
    public Dictionary<DungeonID,DungeonData> Datas;
    [XmlElement("DungeonData")]
    public DungeonData[] ArrayDatas;

    #region GameDataBase

    /// <summary>
    /// For IDs [A, B, B, B] the scan logs two errors and keeps nothing; CreateData is what builds
    /// the lookup.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var dic = new Dictionary<DungeonID,DungeonData>();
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
        Datas = new Dictionary<DungeonID,DungeonData>();
        // Checking ContainsKey before Add keeps a duplicate from throwing ArgumentException; the
        // duplicate is reported and dropped instead.
        foreach(var data in ArrayDatas)
        {
            if(Datas.ContainsKey(data.ID))
            {
                Debug.LogError( " is duplicated : " + data.ID );
                continue;
            }
            Datas.Add( data.ID, data );
        }
    }
    #endregion

    public DungeonData GetData( DungeonID id )
    {
        DungeonData data;
        // Needs CreateData to have run. An unknown ID gives null, so callers must check the result
        // before use.
        if( Datas.TryGetValue( id, out data ) ) return data;
        return null;
    }
}

[System.Serializable]
public class DungeonData
{
    [XmlElement("Symbol")]
    public DungeonID ID
    {
        get { return (DungeonID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonID m_secureID = new SecureDungeonID();

    [XmlElement("Name")]
    public StringID Name
    {
        get { return (StringID)m_secureName.GetValue(); }
        set { m_secureName.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureStringID m_secureName = new SecureStringID();

    [XmlElement("WorldID")]
    public WorldID WorldID
    {
        get { return (WorldID)m_secureWorldID.GetValue(); }
        set { m_secureWorldID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureWorldID m_secureWorldID = new SecureWorldID();

    [XmlElement("Level")]
    public int Level
    {
        get { return m_secureLevel.GetValue(); }
        set { m_secureLevel.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureLevel = new SecureInteger(SecureID.GameData);

    [XmlElement("ResourceName")]
    public string ResourceName;

    [XmlElement("BattleInfoPrefabName")]
    public string BattleInfoPrefabName;

    [XmlElement("DeckType")]
    public DeckType DeckType
    {
        get { return (DeckType)m_secureDeckType.GetValue(); }
        set { m_secureDeckType.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDeckType m_secureDeckType = new SecureDeckType();

    [XmlElement("NeedActionPoint")]
    public int NeedActionPoint
    {
        get { return m_secureNeedActionPoint.GetValue(); }
        set { m_secureNeedActionPoint.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureNeedActionPoint = new SecureInteger(SecureID.GameData);

    [XmlElement("ClearUserExp")]
    public int ClearUserExp
    {
        get { return m_secureClearUserExp.GetValue(); }
        set { m_secureClearUserExp.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureClearUserExp = new SecureInteger(SecureID.GameData);

    [XmlElement("ClearCharacterExp")]
    public int ClearCharacterExp
    {
        get { return m_secureClearCharacterExp.GetValue(); }
        set { m_secureClearCharacterExp.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureClearCharacterExp = new SecureInteger(SecureID.GameData);

    [XmlElement("DropMoney")]
    public int DropMoney
    {
        get { return m_secureDropMoney.GetValue(); }
        set { m_secureDropMoney.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureDropMoney = new SecureInteger(SecureID.GameData);

    [XmlElement("ApDropMax")]
    public int ApDropMax
    {
        get { return m_secureApDropMax.GetValue(); }
        set { m_secureApDropMax.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureApDropMax = new SecureInteger(SecureID.GameData);

    [XmlElement("CashDropMax")]
    public int CashDropMax
    {
        get { return m_secureCashDropMax.GetValue(); }
        set { m_secureCashDropMax.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureCashDropMax = new SecureInteger(SecureID.GameData);

    [XmlElement("RewardDataID1")]
    public DungeonRewardDataID RewardDataId1
    {
        get { return (DungeonRewardDataID)m_secureRewardDataId1.GetValue(); }
        set { m_secureRewardDataId1.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonRewardDataID m_secureRewardDataId1 = new SecureDungeonRewardDataID();

    [XmlElement("RewardDataID2")]
    public DungeonRewardDataID RewardDataId2
    {
        get { return (DungeonRewardDataID)m_secureRewardDataId2.GetValue(); }
        set { m_secureRewardDataId2.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonRewardDataID m_secureRewardDataId2 = new SecureDungeonRewardDataID();

    [XmlElement("RewardDataID3")]
    public DungeonRewardDataID RewardDataId3
    {
        get { return (DungeonRewardDataID)m_secureRewardDataId3.GetValue(); }
        set { m_secureRewardDataId3.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonRewardDataID m_secureRewardDataId3 = new SecureDungeonRewardDataID();

    [XmlElement("RewardDataID4")]
    public DungeonRewardDataID RewardDataId4
    {
        get { return (DungeonRewardDataID)m_secureRewardDataId4.GetValue(); }
        set { m_secureRewardDataId4.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonRewardDataID m_secureRewardDataId4 = new SecureDungeonRewardDataID();

    [XmlElement("RewardDataID5")]
    public DungeonRewardDataID RewardDataId5
    {
        get { return (DungeonRewardDataID)m_secureRewardDataId5.GetValue(); }
        set { m_secureRewardDataId5.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDungeonRewardDataID m_secureRewardDataId5 = new SecureDungeonRewardDataID();

    [XmlElement("BossResourceName")]
    public string BossResourceName;

    [XmlElement("BossBattleInfoPrefabName")]
    public string BossBattleInfoPrefabName;

    [XmlElement("ActivationDay")]
    public int ActivationDay
    {
        get { return m_secureActivationDay.GetValue(); }
        set { m_secureActivationDay.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureActivationDay = new SecureInteger(SecureID.GameData);

    [XmlElement("RewardSummonedCreature")]
    public SummonedCreatureID RewardSummonedCreature
    {
        get { return (SummonedCreatureID)m_secureRewardSummonedCreature.GetValue(); }
        set { m_secureRewardSummonedCreature.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureSummonedCreatureID m_secureRewardSummonedCreature = new SecureSummonedCreatureID();

    [XmlElement("IsGoVillage")]
    public bool IsGoVillage
    {
        get { return m_secureIsGoVillage.GetValue(); }
        set { m_secureIsGoVillage.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureBool m_secureIsGoVillage = new SecureBool(SecureID.GameData);

}
