/*
 * Loads deck rules from a DeckDatas XML root and indexes them by DeckType. CreateData fills Datas
 * from ArrayDatas, keeping the first entry per type and logging later repeats, and GetData returns
 * the entry or null. CheckValidityInTool only logs duplicates and keeps nothing. Each DeckData
 * holds a slot count and a flag, read through wrapper-backed properties.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot("DeckDatas")]
public class DeckDatas : GameDataBase
{
    ///<summary>key : DeckData.ID</summary>
    [XmlIgnore]
    public Dictionary<DeckType,DeckData> Datas;
    [XmlElement("DeckData")]
    public DeckData[] ArrayDatas;

    #region GameDataBase

    public override void CheckValidityInTool()
    {
        var dic = new Dictionary<DeckType,DeckData>();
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
        Datas = new Dictionary<DeckType,DeckData>();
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

    public DeckData GetData( DeckType id )
    {
        DeckData data;
        if( Datas.TryGetValue( id, out data ) ) return data;
        return null;
    }
}

[System.Serializable]
public class DeckData
{
    [XmlElement("Symbol")]
    public DeckType ID
    {
        get { return (DeckType)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }
    [XmlIgnore][SerializeField]  SecureDeckType m_secureID = new SecureDeckType();

    [XmlElement("Slot_Num")]
    public int SlotNum
    {
        get { return m_secureSlotNum.GetValue(); }
        set { m_secureSlotNum.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureInteger m_secureSlotNum = new SecureInteger(SecureID.GameData);

    [XmlElement("IsAllowSameHero")]
    public bool IsAllowSameHero
    {
        get { return m_secureIsAllowSameHero.GetValue(); }
        set { m_secureIsAllowSameHero.SetValue(value); }
    }
    [XmlIgnore][SerializeField]  SecureBool m_secureIsAllowSameHero = new SecureBool(SecureID.GameData);

}
