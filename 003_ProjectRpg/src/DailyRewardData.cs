/*
 * Loads daily reward entries from a DailyRewardDatas XML root into ArrayDatas. CreateData then
 * indexes them by DailyRewardDataType into Datas, so GetData can return one entry or null.
 * CheckValidityInTool repeats the duplicate scan on a scratch dictionary and only logs. Each
 * DailyRewardData carries three parallel reward groups, Normal, New and Return, each made of an
 * item type, an id, a count and an icon name. The icon names are plain strings, while the other
 * values sit in [XmlIgnore][SerializeField] wrapper fields behind [XmlElement] properties.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot("DailyRewardDatas")]
public class DailyRewardDatas : GameDataBase
{
    ///<summary>key : DailyRewardData.ID</summary>
    [XmlIgnore]
    public Dictionary<DailyRewardDataType,DailyRewardData> Datas;
    [XmlElement("DailyRewardData")]
    public DailyRewardData[] ArrayDatas;

    #region GameDataBase

    /// <summary>
    /// Checks only for repeated IDs and discards its dictionary afterwards. For IDs [X, X] it logs
    /// once and changes no state.
    /// </summary>
    public override void CheckValidityInTool()
    {
        var dic = new Dictionary<DailyRewardDataType,DailyRewardData>();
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
        // Built fresh on each call, so no entries from an earlier run survive.
        Datas = new Dictionary<DailyRewardDataType,DailyRewardData>();
        foreach(var data in ArrayDatas)
        {
            // On a repeated type the first entry stays, and the later one is logged and skipped.
            if(Datas.ContainsKey(data.ID))
            {
                Debug.LogError( " is duplicated : " + data.ID );
                continue;
            }
            Datas.Add( data.ID, data );
        }
    }
    #endregion

    public DailyRewardData GetData( DailyRewardDataType id )
    {
        DailyRewardData data;
        // Null means the type has no entry. Calling this before CreateData throws, because Datas
        // is still null.
        if( Datas.TryGetValue( id, out data ) ) return data;
        return null;
    }
}

[System.Serializable]
public class DailyRewardData
{
    [XmlElement("Symbol")]
    public DailyRewardDataType ID
    {
        get { return (DailyRewardDataType)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDailyRewardDataType m_secureID = new SecureDailyRewardDataType();

    [XmlElement("NormalDailyRewardType")]
    public ItemType NormalDailyRewardType
    {
        get { return (ItemType)m_secureNormalDailyRewardType.GetValue(); }
        set { m_secureNormalDailyRewardType.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureItemType m_secureNormalDailyRewardType = new SecureItemType();

    [XmlElement("NormalDailyRewardID")]
    public int NormalDailyRewardID
    {
        get { return m_secureNormalDailyRewardID.GetValue(); }
        set { m_secureNormalDailyRewardID.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureNormalDailyRewardID = new SecureInteger(SecureID.GameData);

    [XmlElement("NormalDailyRewardNum")]
    public int NormalDailyRewardNum
    {
        get { return m_secureNormalDailyRewardNum.GetValue(); }
        set { m_secureNormalDailyRewardNum.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureNormalDailyRewardNum = new SecureInteger(SecureID.GameData);

    [XmlElement("NormalDailyRewardIcon")]
    public string NormalDailyRewardIcon;

    [XmlElement("NewDailyRewardType")]
    public ItemType NewDailyRewardType
    {
        get { return (ItemType)m_secureNewDailyRewardType.GetValue(); }
        set { m_secureNewDailyRewardType.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureItemType m_secureNewDailyRewardType = new SecureItemType();

    [XmlElement("NewDailyRewardID")]
    public int NewDailyRewardID
    {
        get { return m_secureNewDailyRewardID.GetValue(); }
        set { m_secureNewDailyRewardID.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureNewDailyRewardID = new SecureInteger(SecureID.GameData);

    [XmlElement("NewDailyRewardNum")]
    public int NewDailyRewardNum
    {
        get { return m_secureNewDailyRewardNum.GetValue(); }
        set { m_secureNewDailyRewardNum.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureNewDailyRewardNum = new SecureInteger(SecureID.GameData);

    [XmlElement("NewDailyRewardIcon")]
    public string NewDailyRewardIcon;

    [XmlElement("ReturnDailyRewardType")]
    public ItemType ReturnDailyRewardType
    {
        get { return (ItemType)m_secureReturnDailyRewardType.GetValue(); }
        set { m_secureReturnDailyRewardType.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureItemType m_secureReturnDailyRewardType = new SecureItemType();

    [XmlElement("ReturnDailyRewardID")]
    public int ReturnDailyRewardID
    {
        get { return m_secureReturnDailyRewardID.GetValue(); }
        set { m_secureReturnDailyRewardID.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureReturnDailyRewardID = new SecureInteger(SecureID.GameData);

    [XmlElement("ReturnDailyRewardNum")]
    public int ReturnDailyRewardNum
    {
        get { return m_secureReturnDailyRewardNum.GetValue(); }
        set { m_secureReturnDailyRewardNum.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureReturnDailyRewardNum = new SecureInteger(SecureID.GameData);

    [XmlElement("ReturnDailyRewardIcon")]
    public string ReturnDailyRewardIcon;

}
